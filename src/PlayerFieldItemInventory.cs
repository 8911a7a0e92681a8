/*
 * Holds the player's field items. Containers that still hold contents are kept whole in a list of
 * their own. Any other pickup goes through the item overload. Keys go to the injected shared
 * inventory, and everything else goes to the base inventory. Power-ups are announced through
 * OnConsumed and then removed again at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// プレイヤーが所持するフィールドアイテム
	/// </summary>
	public class PlayerFieldItemInventory : ItemInventory, IPlayerFieldItemInventory
	{
		#region Field
		private readonly List<FieldItemContainer> containerInventory
			= new List<FieldItemContainer>();

		[Inject]
		private ISharedPlayerFieldItemInventory sharedInventory;
		private readonly Subject<FieldItemData> onConsumed
			= new Subject<FieldItemData>();

		[Inject]
		private ITutorialUnlocker tutorialUnlocker;
		#endregion

		#region Property
		public IReadOnlyList<FieldItemContainer> ContainerInventory
			=> containerInventory.AsReadOnly();

		public IObservable<FieldItemData> OnConsumed => onConsumed;
		#endregion

		#region Method
		public void Add(FieldItemContainer container)
		{
			// 中身のあるコンテナはコンテナのまま保持する
			if (container.Container.Any())
			{
				// Only the container is stored; its contents are not added to any item count here.
				containerInventory.Add(container);

				return;
			}
			// それ以外はアイテム本体を取得する処理を呼び出す
			Add(container.Item, 1);
		}

		/// <summary>
		/// 指定したアイテムを取得
		/// </summary>
		public void Add(FieldItemData item, int count)
		{
			// チュートリアル解放
			tutorialUnlocker.Unlock(item.ID);
			// 鍵は共有の在庫に追加する
			if (item.FieldItemType == FieldItemType.Key)
			{
				sharedInventory.Add(item.ID, count);
			}
			else
			{
				base.Add(item.ID, count);
				// パワーアップアイテムの場合は即時使用する
				if (item.FieldItemType == FieldItemType.PowerUp)
				{
					// Subject delivers synchronously, so subscribers run while the power-up is
					// still counted, before Remove takes back the same count.
					onConsumed.OnNext(item);
					Remove(item.ID, count);
				}
			}
		}
		#endregion
	}
}
