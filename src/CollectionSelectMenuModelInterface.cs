/*
 * Describes the collection select menu model. The read side exposes purchase and category-input
 * flags, container keys, category button data, a reactive coin count, UI input actions, show and
 * hide streams, dialog pushing and the current user. The setter side changes those flags and the
 * player input, raises the show and hide notifications, and saves.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface ICollectionModel
    {
        bool IsPlayerPurchasable { get; }
        bool IsInputChangeCategory { get; }
        string MainPageContainerKey { get; }
        string MainModalContainerKey { get; }
        string CollectionSelectMenuContainerKey { get; }

        ICollectionCategoryButtonsData CollectionCategoryButtonsData { get; }

        IReadOnlyReactiveProperty<int> SushiCoinCount { get; }
        InputImposter.InputActions.UIActions UIActions { get; }

        System.IObservable<Unit> OnShowContents { get; }
        System.IObservable<Unit> OnHideContents { get; }

        /// <summary>
        /// Takes the content plus two callbacks, onYes and onComplete, so the caller supplies both
        /// the confirm reaction and the completion step instead of awaiting a result.
        /// </summary>
        void PushDialog(CollectionListItemContent content, System.Action onYes, System.Action onComplete);
        bool IsShowDialog();

        (int PlayerIndex, string UserName) GetUser();
        bool IsActiveControlPlayerPanel();
    }

    public interface ICollectionModelSetter : ICollectionModel
    {
        /// <summary>
        /// Same signature as ICollectionCategoryButtonsData.FindKey, mapping a category type to a
        /// string key.
        /// </summary>
        string FindKey(CollectionCategoryType type);

        void SetPlayerInput(UnityEngine.InputSystem.PlayerInput playerInput);
        void SetIsPlayerPurchasable(bool isPurchasable);
        void SetInputChangeCategory(bool isInput);

        void NotifyShowContents();
        void NotifyHideContents();
        void Save();
    }
}
