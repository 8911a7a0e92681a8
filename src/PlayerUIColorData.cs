/*
 * Holds per-player UI text colours, one setting per player ID covering the name panel and the
 * score. Both public getters go through GetData, which takes the first setting with a matching ID
 * and logs an error when none exists. In that case the getters return default(Color), which is
 * transparent black (all components zero).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーUIのカラー設定
    /// </summary>
    [System.Serializable]
    public class PlayerUIColorSetting
    {
        [SerializeField] int playerID;
        // ネームパネルの文字色
        [SerializeField] Color namePanelColor;
        // スコアの文字色
        [SerializeField] Color scoreColor;

        public int PlayerID => playerID;
        public Color NamePanelColor => namePanelColor;
        public Color ScoreColor => scoreColor;
    }
    
    [CreateAssetMenu(fileName = "PlayerUIColorData", menuName = "Gardador/SBW/PlayerUIColorData")]
    public class PlayerUIColorData : ScriptableObject, IPlayerUIColorData
    {
        [SerializeField] 
        private List<PlayerUIColorSetting> playerUIColorSettings = new();

        public Color GetNamePanelColor(int playerID)
        {
            PlayerUIColorSetting setting = GetData(playerID);
            if (setting is null) return default;
            
            return setting.NamePanelColor;
        }

        public Color GetScoreColor(int playerID)
        {
            PlayerUIColorSetting setting = GetData(playerID);
            if (setting is null) return default;
            
            return setting.ScoreColor;
        }

        /// <summary>
        /// Shared lookup for both colour getters. It logs the missing ID with a "P" suffix, so 2
        /// appears as "2P", and returns null so each caller falls back to the default colour.
        /// </summary>
        private PlayerUIColorSetting GetData(int playerID)
        {
            var data = playerUIColorSettings.Find(x => x.PlayerID == playerID);

            if (data is null)
            {
                Debug.LogError($"{playerID}P用のカラーデータが見つかりませんでした");
                return null;
            }

            return data;
        }
    }
}
