/*
 * Title scene entry component that leaves the active scene unchanged on load; its callbacks do
 * nothing.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class TitleScene : MonoBehaviour, ITitleScene
    {
        public bool IsActiveScene => false;

        public void OnLoaded(UnityEngine.SceneManagement.Scene scene)
        {

        }

        public void OnTransitioned()
        {

        }
    }
}
