/*
 * Handles the player's trigger contact with field items. A living player touching an object tagged
 * "Item" that carries an IFieldItemObject not yet marked as got picks the item up. If popup
 * settings exist for the item ID, a pooled popup text is rented, shown at the player with the
 * configured offset, and returned when it finishes. The item is then told it was picked up, added
 * to the inventory and announced by ID.
 */
using UnityEngine;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
    public class PlayerItemPicker : MonoBehaviour, IItemPickUpper
    {
        [SerializeField]
        private ItemPopUpTextSettings popUpTextSettings;

        [Inject]
        private IFieldItemPickUpEventTrigger fieldItemPickUpEvent;

        [Inject]
        private IPlayerFieldItemInventory inventory;

        [Inject]
        private IPlayerCondition condition;

        [Inject]
        private IIngamePopUpTextSpawner popUpTextSpawner;

        public Transform PickUpper => transform;
        public IPlayerID ID => condition;

        private void OnTriggerEnter(Collider other)
        {
            if (condition.IsDead)
            {
                return;
            }

            if (!other.gameObject.CompareTag("Item"))
            {
                return;
            }

            var itemFieldObject = other.gameObject.GetComponent<IFieldItemObject>();
            if (itemFieldObject == null)
            {
                return;
            }

            // Skips an item already taken, so it is not added to an inventory a second time.
            if (itemFieldObject.IsGot.Value)
            {
                return;
            }

            IngamePopUpText popUpObject;

            //フィールドオブジェクトとしてフィールドに出現しているアイテム
            if (popUpTextSettings.TryGetSettings(itemFieldObject.Container.Item.ID, out var textSetting))
            {
                popUpObject = popUpTextSpawner.Rent();
                // The subscription ends when the popup's GameObject is disabled, which limits each
                // return handler to the rental it was made for.
                popUpObject.OnFinished
                    .TakeUntilDisable(popUpObject.gameObject)
                    .Subscribe(_ => 
                    {
                        popUpTextSpawner.Return(popUpObject);
                    });

                popUpObject.SetText(textSetting.Text);
                popUpObject.SetColor(textSetting.Color);
                popUpObject.PopUp(transform, popUpTextSettings.PopUpTextOffset);
            }

            // The inventory receives the container, not the field object, and the pickup event
            // carries only the item ID.
            itemFieldObject.OnPickedUp(this);
            inventory.Add(itemFieldObject.Container);
            fieldItemPickUpEvent.Notify(itemFieldObject.Container.Item.ID);
        }
    }
}
