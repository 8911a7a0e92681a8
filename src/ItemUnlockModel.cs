/*
 * Stores the unlock contents handed in through Set and serves them to the unlock presenter,
 * together with the main page container key, the first assigned player's input and icon sprites
 * looked up by item ID. NotifyFinished pushes one Unit to OnFinished subscribers when the sequence
 * ends.
 */
namespace Gardador.SBW
{
	using System;
	using UniRx;
	using UnityEngine;
	using UnityEngine.InputSystem;
	using Zenject;

	public class ItemUnlockModel : IItemUnlockModelSetter, IItemUnlockModel
	{
		private IPlayerInputAssigner inputAssigner;

		private IItemIconSpriteMasterData iconSpriteMasterData;

		private IMainContainerKeyData mainContainerKeyData;

		[Inject]
		public ItemUnlockModel(
			IPlayerInputAssigner inputAssigner,
			IItemIconSpriteMasterData iconSpriteMasterData,
			IMainContainerKeyData mainContainerKeyData)
		{
			this.inputAssigner = inputAssigner;
			this.iconSpriteMasterData = iconSpriteMasterData;
			this.mainContainerKeyData = mainContainerKeyData;
		}

		public string MainPageContainerKey => this.mainContainerKeyData.MainPageContainerKey;

		/// <summary>
		/// Null when no input is assigned, because of the null-conditional access.
		/// </summary>
		public PlayerInput Input => this.inputAssigner.GetFirstAssignedInput()?.Input;

		private readonly Subject<Unit> onFinished = new();

		public IObservable<Unit> OnFinished => this.onFinished;

		public UnlockItemContents[] Contents { get; private set; }

		/// <summary>
		/// Contents stays null until Set runs, so Set must come before the presenter reads it.
		/// </summary>
		public void Set(UnlockItemContents[] contents)
		{
			this.Contents = contents;
		}

		public void NotifyFinished()
		{
			this.onFinished.OnNext(Unit.Default);
		}

		public Sprite GetSprite(ItemID itemID)
		{
			return this.iconSpriteMasterData.GetIconSprite(itemID);
		}
	}
}
