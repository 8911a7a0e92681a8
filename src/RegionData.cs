using System;
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "RegionData", menuName = "Gardador/SBW/RegionData")]
    public class RegionData : ScriptableObject
    {
        [SerializeField] private AssetReferenceScene logoSplashScene;
        [SerializeField] private string copyrightText;

        public AssetReferenceScene LogoSplashScene => logoSplashScene;
        public string CopyrightText => copyrightText;

        /// <summary>
        /// データを上書きして、元に戻す処理を返す(限定的な機能)
        /// </summary>
        /// <returns>上書きしたデータを元に戻す処理</returns>
        public System.Action SettingsOverride(RegionData data)
        {
            // The current values are captured before being overwritten so the returned delegate
            // can restore them. If overrides are stacked, undo them in reverse order: calling the
            // first override's undo before the second's leaves the first override's values in
            // place.
            var logoSplashScenePrev = logoSplashScene;
            var copyrightTextPrev = copyrightText;

            logoSplashScene = data.LogoSplashScene;
            copyrightText = data.CopyrightText;

            return () =>
            {
                logoSplashScene = logoSplashScenePrev;
                copyrightText = copyrightTextPrev;
            };
        }
    }
}
