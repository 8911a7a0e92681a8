using System.Collections;

using TMPro;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
	public class TitleLogoPageView : Page
	{
		[SerializeField]
		private UIButton pressButton = default;

		[SerializeField]
		private TMP_Text copyrightText = default;

		[SerializeField]
		private RegionData regionData = default;

		[SerializeField]
		private GameObject pressButtonPureParent = default;

		[SerializeField]
		private KeyGuide pressButtonPureKeyGuide = default;
		public IUIButtonSetter PressButton => pressButton;
		public GameObject PressButtonPureParent => pressButtonPureParent;
		public KeyGuide PressButtonPureKeyGuide => pressButtonPureKeyGuide;

		public override IEnumerator Initialize()
		{
			copyrightText.SetText(regionData.CopyrightText);

			yield break;
		}
	}
}
