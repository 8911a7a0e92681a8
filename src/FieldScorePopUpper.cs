/*
 * Shows a score number in the world by renting a pop-up text from the spawner, giving it the score
 * and the player's score colour, and playing it at a world position.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// フィールド上に表示するスコア用ポップアップ
    /// </summary>
    public class FieldScorePopUpper : MonoBehaviour, IFieldScorePopUpper
    {
        [Inject] private IPlayerUIColorData playerUIColorData;
        [Inject] private IIngamePopUpTextSpawner popUpTextSpawner;

        public void PopUp(Vector3 worldPosition, int score, int playerID)
        {
            var popUpObject = popUpTextSpawner.Rent();
            // Hands the object back to the pool when its animation finishes. TakeUntilDisable ends
            // this subscription once the pooled object is deactivated, so a rented object never
            // holds stale return handlers.
            popUpObject.OnFinished.TakeUntilDisable(popUpObject.gameObject).Subscribe(_ =>
            {
                popUpTextSpawner.Return(popUpObject);
            });
            popUpObject.SetText($"{score}");
            popUpObject.SetColor(playerUIColorData.GetScoreColor(playerID));
            popUpObject.PopUp(worldPosition);
        }
    }
}
