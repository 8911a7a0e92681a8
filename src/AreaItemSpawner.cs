/*
 * Spawns field items and present boxes under this object through the injected factory and tracks
 * them until they are collected. Save first clears the condition's old item list, then writes only
 * the items flagged to stay on the field, each with its current world position. Load recreates
 * those items from the condition and flags them to stay again. A tracked item leaves the list the
 * first time its IsGot stream reports true.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Kogane;
using Cysharp.Threading.Tasks;
using System.Linq;
using UniRx;

namespace Gardador.SBW
{
	public class AreaItemSpawner : MonoBehaviour, IAreaConditionSave
	{
		[Inject] IFieldItemFactory itemFactory;

		List<IFieldItemObject> itemObjList = new List<IFieldItemObject>(32);
		public IReadOnlyList<IFieldItemObject> ItemObjList => itemObjList;

		#region IAreaConditionSave
		public void Save(AreaCondition areaCondition)
		{
			areaCondition.ClearItemCondition();

            foreach (var itemObj in itemObjList)
            {
                if (itemObj.IsStayOnField)
                {
                    var condition = new FieldItemCondition(itemObj.Container);
                    condition.SetPosition(itemObj.gameObject.transform.position);
					areaCondition.AddItemCondition(condition);
                }
            }
		}

		public void Load(AreaCondition areaCondition)
		{

			foreach (var itemConition in areaCondition.ItemContionList)
			{
				var itemObj = itemFactory.Create(itemConition.Container, transform);
                itemObj.gameObject.transform.position = itemConition.Position;
                itemObj.SetIsStayOnField(true);
				Add(itemObj);
            }
		}
		#endregion

		/// <summary>
		/// フィールドにアイテムを生成する
		/// </summary>
		public IFieldItemObject SpawnItem(ItemID itemID)
		{
			var item = itemFactory.CreateItem(itemID, transform);
			Add(item);
			return item;
		}

		/// <summary>
		/// フィールドにプレゼント箱を生成する
		/// </summary>
		public IFieldItemObject SpawnPresentBox(IEnumerable<ItemID> itemIDs, bool isGold)
		{
			var presentBox = itemFactory.CreatePresentBox(itemIDs, transform, isGold :isGold);
			Add(presentBox);
			return presentBox;
		}

		private void Add(IFieldItemObject itemObject)
		{
			// A null item is ignored, so SpawnItem and SpawnPresentBox return it without tracking
			// it.
			if (itemObject == null)
			{
				return;
			}

			itemObjList.Add(itemObject);

			// The subscription ends when this spawner is destroyed, and DistinctUntilChanged with
			// the filter removes the item on its first change to true.
			itemObject.IsGot.TakeUntilDestroy(this)
						 .DistinctUntilChanged()
						 .Where(isGot => isGot)
						 .Subscribe(_ =>
						 {
							 itemObjList.Remove(itemObject);
						 });
		}
	}
}
