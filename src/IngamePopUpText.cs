/*
 * A pooled on-screen text that pops up at a fixed world point or follows a transform. PopUp
 * chooses the movement strategy, positions it at once and plays the animation. Update keeps moving
 * the text through the chosen strategy. OnFinished fires when the animation completes. Initialize
 * must run first with the canvas, because both movement strategies convert world points through
 * it.
 */
using System;
using Animancer;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class IngamePopUpText : MonoBehaviour
    {
        [SerializeField] private TMPro.TMP_Text scoreText;
        [SerializeField] private AnimancerComponent animancer;
        [SerializeField] private AnimationClip popUpClip;
        [SerializeField] private IngamePopUpTextMovementFixed fixedMovement;
        [SerializeField] private IngamePopUpTextMovementFollow followMovement;

        private readonly Subject<Unit> onFinished = new Subject<Unit>();
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        private IIngamePopUpTextMovement movementUpdater;

        public IObservable<Unit> OnFinished => onFinished;

        public void Initialize(Canvas canvas)
        {
            fixedMovement.Initialize(canvas);
            followMovement.Initialize(canvas);
        }

        public void PopUp(Transform follow, Vector3 offset)
        {
            // Dropping the previous animation subscription stops an earlier pop-up from raising
            // OnFinished for this reuse.
            disposables.Clear();
            followMovement.SetFollowTransform(follow, offset);
            movementUpdater = followMovement;
            // Positioning before the animation starts avoids one frame drawn at the old spot.
            movementUpdater.UpdatePosition();
            PlayPopUpAnimation();
        }

        public void PopUp(Vector3 worldPosition)
        {
            disposables.Clear();
            fixedMovement.SetWorldPosition(worldPosition);
            movementUpdater = fixedMovement;
            movementUpdater.UpdatePosition();
            PlayPopUpAnimation();
        }

        public void SetColor(Color color)
        {
            scoreText.color = color;
        }

        public void SetText(string text)
        {
            scoreText.SetText(text);
        }

        #region private

        private void Update()
        {
            // Null until the first PopUp, so nothing moves before then.
            movementUpdater?.UpdatePosition();
        }

        private void PlayPopUpAnimation()
        {
            // Stopping first makes a reused clip restart from its beginning.
            animancer.Stop(popUpClip);
            animancer.PlayAsObservable(popUpClip)
                .Subscribe(_ =>
                {
                    onFinished.OnNext(Unit.Default);
                })
                .AddTo(disposables);
        }

        private void OnDestroy()
        {
            disposables.Dispose();
        }

        #endregion
    }
}
