/*
 * Binds the world symbol model to its view. Show and hide events start the view's fades, and each
 * world ID fills the name sprite, symbol image and number from master data.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class WorldSymbollPresenter : MonoBehaviour
    {
        [SerializeField] private WorldSymbollView view = null;
        [Inject] private IWorldSymbollModelSetter model = null;
        private void Awake()
        {
            model.OnShow
                .TakeUntilDestroy(this)
                .Subscribe(isPlayAnimation =>
                {
                    view.PlayShowAnimation(isPlayAnimation);
                });

            model.OnHide
                .TakeUntilDestroy(this)
                .Subscribe(isPlayAnimation =>
                {
                    view.PlayHideAnimation(isPlayAnimation);
                });

            // The current ID arrives as soon as this subscribes in Awake, so the view is filled
            // before any change. All three subscriptions end when the component is destroyed.
            model.WorldID
                .TakeUntilDestroy(this)
                .Subscribe(id =>
                 {
                     var entryKey = model.WorldMasterData.FindWorldNameSpriteKey(id);
                     view.SetWorldNameEntryKey(entryKey);

                     var sprite = model.WorldMasterData.FindSymbolSprite(id);
                     view.SetSymbolImage(sprite);

                     // IDs are 0-based while the displayed number is 1-based: ID 0 shows 1.
                     view.SetWorldNumberText(id + 1);
                 });
        }
    }
}
