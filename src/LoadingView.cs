/*
 * Shows the loading screen's world icon: SetWorld enables the Image and swaps in the sprite that
 * screenData holds for the given world number.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Gardador.SBW
{
    /// <summary>
    /// ローディング画面
    /// </summary>
    public class LoadingView : MonoBehaviour, ILoadingScreenSetter
    {
        [SerializeField]
        private Image worldIcon;

        [SerializeField]
        private LoadingScreenData screenData;

		public void SetWorld(int world)
		{
            worldIcon.enabled = true;
            worldIcon.sprite = screenData.GetIconSprite(world);
		}
    }
}
