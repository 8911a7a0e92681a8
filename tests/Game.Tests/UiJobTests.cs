/*
 * Checks that LocalizeString fills a TextMeshProUGUI with a string-table entry and its named
 * arguments, and redraws it when the selected locale changes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using Xunit;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Menu jobs: localized text.
    /// </summary>
    public class UiJobTests : EngineTest
    {
        [Fact]
        public void ALocalizeStringShowsItsEntryWithItsArgumentsInTheSelectedLocaleAndFollowsLocaleChangesWhileEnabled()
        {
            var strings = LocalizationSettings.StringDatabase;
            // The same UI key gets a ja text and an en text, each with a {coin} placeholder for
            // the argument.
            strings.StandInAdd("ja", "UI", "Result_Coin", "{coin}枚獲得");
            strings.StandInAdd("en", "UI", "Result_Coin", "Got {coin} coins");
            var locales = LocalizationSettings.Instance.GetAvailableLocales();
            var text = new GameObject("Coin", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            var localizeString = text.gameObject.AddComponent<LocalizeString>();

            localizeString.SetTable("UI");
            // The dictionary fills {coin} with 12. The ja result shows that ja is the selected
            // locale when the test starts.
            localizeString.SetEntry("Result_Coin", new Dictionary<string, object> { ["coin"] = 12 });
            Assert.Equal("12枚獲得", text.text);
            LocalizationSettings.SelectedLocale = locales.GetLocale("en");
            // Selecting en redraws the text at once while the component is enabled.
            Assert.Equal("Got 12 coins", text.text);
            // Switched off it keeps its text; switched on again it shows the locale selected meanwhile.
            localizeString.enabled = false;
            LocalizationSettings.SelectedLocale = locales.GetLocale("ja");
            Assert.Equal("Got 12 coins", text.text);
            localizeString.enabled = true;
            Assert.Equal("12枚獲得", text.text);
        }
    }
}
