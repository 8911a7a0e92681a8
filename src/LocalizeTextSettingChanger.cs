/*
 * Keeps a TextMeshPro text's font material, size range and spacing matched to the selected locale.
 * Awake caches the text component. Start applies the current locale's settings once, then
 * reapplies them on each locale change until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using TMPro;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    public class LocalizeTextSettingChanger : MonoBehaviour
    {
        [SerializeField]
        private LocalizeTextSettingData localizeTextSettingData;

        private TMP_Text text;

        private void Awake()
        {
            // Missing references are logged, not thrown, so Awake continues either way.
            if (localizeTextSettingData == null)
                Debug.LogError("LocalizeTextSettingData が未設定です");

            text = GetComponent<TMP_Text>();

            if (text == null)
                Debug.LogError("TMP_Text コンポーネントが見つかりませんでした");
        }

        void Start()
        {
            // The settings are applied here once because the event below fires only on later
            // changes.
            SelectedLocaleChanged(LocalizationSettings.SelectedLocale);

            OnSelectedLocaleChanged()
                .TakeUntilDestroy(this)
                .Subscribe(locale =>
                {
                    SelectedLocaleChanged(locale);
                });

            IObservable<Locale> OnSelectedLocaleChanged()
            {
                // FromEvent adds the handler when subscribed and removes it when the subscription
                // is disposed; TakeUntilDestroy disposes it on destruction.
                return Observable.FromEvent<Locale>(
                    handler => LocalizationSettings.Instance.OnSelectedLocaleChanged += handler,
                    handler => LocalizationSettings.Instance.OnSelectedLocaleChanged -= handler
                );
            }
        }

        void SelectedLocaleChanged(Locale locale)
        {
            var setting = localizeTextSettingData.Find(locale);
            // A locale with no entry leaves the text's current settings untouched.
            if (setting == null)
                return;

            text.fontMaterial = setting.FontMaterial;
            text.fontSizeMin = setting.FontMinSize;
            text.fontSizeMax = setting.FontMaxSize;
            text.lineSpacing = setting.LineSpacing;
            text.characterSpacing = setting.CharacterSpacing;
        }
    }
}
