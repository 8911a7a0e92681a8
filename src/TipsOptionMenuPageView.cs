/*
 * Page view for the tips menu that creates scroll items from a prefab through the injection
 * container and hands them to the vertical scroll view in Initialize. Items must be created with
 * CreateItem before Initialize runs, because the scroll view receives a copied list of the buttons
 * as they are at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
	public class TipsOptionMenuPageView : Page
	{
		[SerializeField] private List<TipsCategory> categoryList;
		[SerializeField] private VerticalScrollView verticalScrollView;
		[SerializeField] private Cursor cursor;
		[SerializeField] private TipsOptionScrollItem buttonPrefab;
		[SerializeField] private TipsDetailPanel tipsDetailPanel;
		[SerializeField] private Transform contents;

		[Inject] private DiContainer container;

		private readonly List<ITipsOptionScrollItemSetter> buttons = new();

		public IReadOnlyList<TipsCategory> CategoryList => categoryList;
		public ICursor Cursor => cursor;
		public IScrollViewSetter ScrollView => verticalScrollView;
		public TipsDetailPanel TipsDetailPanel => tipsDetailPanel;

		public override IEnumerator Initialize()
		{
			verticalScrollView.Initialize(
				buttonPrefab.gameObject,
				buttons.Select(button => button.Button).ToList()
			);
			yield break;
		}

		public ITipsOptionScrollItemSetter CreateItem()
		{
			// Instantiating through the container injects the new item's dependencies and parents
			// it under contents.
			var item = container.InstantiatePrefabForComponent<ITipsOptionScrollItemSetter>(
				buttonPrefab,
				contents
			);
			buttons.Add(item);			
			return item;
		}
		
		private void Awake()
		{
			// Registers the scroll view for this page's lifecycle callbacks; OnDestroy removes it
			// again.
			verticalScrollView.AddLifecycleEvent(this);
		}

		private void OnDestroy()
		{
			verticalScrollView.RemoveLifecycleEvent(this);
			container = null;
		}
	}
}
