/*
 * Main in-game page. It exposes the ice shooter gauge and the iris-out delay to other code, finds
 * the root canvas during Initialize, and shows or hides the whole page or only the mission area
 * through alpha.
 */
using DG.Tweening;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class InGamePageView : Page
    {
        [SerializeField] private PlayerIceShooterGaugeView playerIceShooterGaugeView;
        [SerializeField] private float irisOutDelaySeconds;
        public Canvas Canvas { get; private set; }
        public IPlayerIceShooterGaugeView PlayerIceShooterGaugeView => playerIceShooterGaugeView;
        public float IrisOutDelaySeconds => irisOutDelaySeconds;

        [SerializeField] private CanvasGroup rootCanvasGroup;
        [SerializeField] private CanvasGroup missionCanvasGroup;

        public override System.Collections.IEnumerator Initialize()
        {
            // Canvas stays null until Initialize has run. rootCanvas returns the top-level canvas
            // even when the nearest one is nested.
            Canvas = GetComponentInParent<Canvas>().rootCanvas;
            yield return null;
        }

        public void SetViewActive(bool isActive)
        {
            float a = isActive ? 1f : 0f;
            // Only alpha changes here; raycast and interactable settings of the group are left as
            // they are.
            rootCanvasGroup.alpha = a;
        }

        public void SetMissionViewActive(bool isActive)
        {
            float a = isActive ? 1f : 0f;
            missionCanvasGroup.alpha = a;
        }
    }
}
