/*
 * A ScriptableObject asset, made from the editor's Create menu, that supplies the starting coin
 * count GameSaveData.Reset copies in.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
	/// ゲームのセーブデータの初期値
	/// </summary>
    [CreateAssetMenu(fileName = "GameSaveDataStartSetting", menuName = "Gardador/SBW/GameSaveDataStartSetting")]
    public class GameSaveDataStartSetting : ScriptableObject, IGameSaveDataStartSetting
    {
        [SerializeField] private int sushiCoinCount = 0;
        public int SushiCoinCount => sushiCoinCount;
    }
}
