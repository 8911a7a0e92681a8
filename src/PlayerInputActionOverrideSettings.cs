/*
 * Holds the per-controller override settings in an asset and finds the entry for a given
 * controller option type.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/Player/InputActionOverride")]
    public class PlayerInputActionOverrideSettings : ScriptableObject
    {
        [SerializeField]
        private PlayerInputActionOverrideSetting[] settings;

        /// <summary>
        /// 設定済みの情報を取得する
        /// </summary>
        /// <param name="operationType">操作タイプ</param>
        /// <returns>設定済みのデータを返す</returns>
        public PlayerInputActionOverrideSetting GetSetting(ControllerOptionType operationType)
        {
            // This is a linear search in array order. With duplicate types the first entry wins,
            // and null is returned when none matches, so callers must check the result.
            foreach (var setting in settings)
            {
                if (setting.OperationType == operationType)
                {
                    return setting;
                }
            }

            return null;
        }
    }
}
