/*
 * Holds one locale's text presentation settings, filled in through the Unity inspector and read
 * through ILocalizeTextSetting. LocalizeTextSettingData keeps a list of these and picks one by its
 * Locale.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    /// <summary>
    /// ロケールごとのフォントや設定を格納する
    /// </summary>
    [Serializable]
    public class LocalizeTextSetting : ILocalizeTextSetting
    {
        /// <summary>
        /// LocalizeTextSettingData.Find compares this against the requested locale, and the
        /// remaining fields apply only to that locale.
        /// </summary>
        [SerializeField] private Locale locale;
        [SerializeField] Material fontMaterial;
        [SerializeField] float fontMinSize;
        [SerializeField] float fontMaxSize;
        [SerializeField] float lineSpacing;
        [SerializeField] float characterSpacing;

        public Locale Locale => locale;
        public Material FontMaterial => fontMaterial;
        public float FontMinSize => fontMinSize;
        public float FontMaxSize => fontMaxSize;
        public float LineSpacing => lineSpacing;
        public float CharacterSpacing => characterSpacing;
    }
}
