/*
 * Spawns one score pop-up text per call and styles it with the player's score color, using a
 * larger font for the top scorer.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;
using UniRx;
using UnityEngine.UI;
using TMPro;

namespace Gardador.SBW
{
    /// <summary>
    /// ResultScorePopUpを生成する
    /// </summary>
    public class ResultScorePopUpper : MonoBehaviour, IResultScorePopUpper
    {
        [SerializeField]
        private ResultScorePopUpText prefab;
        [SerializeField]
        private Transform parent;

        [Inject]
        private IPlayerUIColorData playerUIColorData;
        [Inject]
        private DiContainer container;

        /// <summary>
        /// スコアのポップアップ表示
        /// </summary>
        public void PopUp(Vector3 worldPosition, int score, int playerID, bool isTopScore = false)
        {
            // Creating the instance through the DiContainer fills its injected fields. Each call
            // adds a new instance under parent, and nothing here removes it.
            var instance = container.InstantiatePrefabForComponent<IResultScorePopUpTextSetter>(prefab, parent);

            instance.SetText($"{score}");
            instance.SetColor(playerUIColorData.GetScoreColor(playerID));
            instance.SetFontSize(isTopScore);
            instance.PopUp(worldPosition);
        }
    }
}
