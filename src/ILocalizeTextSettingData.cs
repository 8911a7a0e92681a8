/*
 * Finds the localized text settings that belong to a given locale.
 */
using UnityEngine.Localization;

namespace Gardador.SBW
{
    public interface ILocalizeTextSettingData
    {
        /// <summary>
        /// 言語で検索をかける
        /// </summary>
        ILocalizeTextSetting Find(Locale locale);
    }
}
