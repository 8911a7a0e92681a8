/*
 * Moves a set of cursor graphics onto a target Transform, and hides them when there is no target.
 * It either snaps to the target and follows it each frame, or eases toward it over a configured
 * duration. The per-frame following runs as UniRx update subscriptions held in one
 * CompositeDisposable, which each new target clears first, so only the latest target is tracked. A
 * DOTween sequence is kept alongside and is paused, completed or killed on replacement, disable
 * and destroy.
 */
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace Gardador.SBW
{
    public class Cursor : MonoBehaviour, ICursor
    {
        [SerializeField] private Graphic[] graphics;
        [Inject] ICursorSettingData cursorSettingData;

        private readonly CompositeDisposable disposable = new();

        public void SetPosition(Transform target)
        {
            // A null target hides the graphics and returns below without clearing the current
            // subscription.
            SetEnableGraphics(target != null);
            // When the graphics are hidden and there is a target, the y position is read
            // from target.
            if (target != null && !graphics[0].enabled)
            {
                var position = transform.position;
                position.y = target.position.y;
                transform.position = position;
            }

            if (target == null) { return; }
            disposable.Clear(); //- アニメーションをキルして他に変更する
            // The parent and sibling index are captured before reparenting and restored at the
            // end. This leaves the cursor at the same place in its original hierarchy.
            var index = transform.GetSiblingIndex();
            var defaultParentTransform = transform.parent;
            transform.SetParent(target);

            //- Not Animation
            var animationDuration = cursorSettingData.Duration;
            // With no duration, the cursor copies the target's position every frame while the
            // target exists.
            if (animationDuration <= 0.0f)
            {
                this.UpdateAsObservable()
                    .Where(_ => target != null)
                    .Subscribe(_ => transform.position = target.position)
                    .AddTo(disposable);

                transform.SetParent(defaultParentTransform);
                transform.SetSiblingIndex(index);
                return;
            }

            //- Animation Setup
            var previousSequence = sequence;
            sequence?.Pause();
            sequence = DOTween.Sequence();
            previousSequence?.Kill();

            //- Animation         
            var elapsedTime = 0.0f;
            var rate = 0f;
            var startTime = Time.unscaledTime;
            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    var position = target.position;
                    elapsedTime = Time.unscaledTime - startTime;
                    // Each frame lerps from the current position, so the cursor closes the
                    // fraction rate of the remaining gap. With a 0.2 second duration, at 0.1
                    // seconds rate is 0.5 and the cursor moves halfway. From 0.2 seconds on, rate
                    // is 1, so it sits on the target and keeps following it.
                    rate = Mathf.Clamp01(elapsedTime / animationDuration);

                    if (elapsedTime > animationDuration)
                    { //- 念のため完成を一致させる
                        transform.position = target.position;
                    }

                    transform.position = Vector3.Lerp(transform.position, position, rate);
                })
                .AddTo(disposable);

            //- AnimationのOnDisableを考慮する
            transform.SetParent(defaultParentTransform);
            transform.SetSiblingIndex(index);
        }

        public void Complete()
        {
            SetEnableGraphics(false);
            sequence?.Complete();
        }

        //- Animation
        private Sequence sequence;

        private void AnimationSetup()
        {
            sequence?.Kill(true);
            sequence = DOTween.Sequence();
        }

        private void SetEnableGraphics(bool isEnabled)
        {
            foreach (var graphic in this.graphics)
            {
                graphic.enabled = isEnabled;
            }
        }

        private void Awake()
        {
            // 操作を受け付けた際に、前の位置に見えるのを防ぐ。
            SetEnableGraphics(false);
            var rect = GetComponent<RectTransform>();
            var new_pos = rect.position;
            // Sets local x to minus twice the width, so a cursor 100 wide gets x = -200.
            new_pos.x = -rect.sizeDelta.x * 2;
            rect.localPosition = new_pos;
        }

        private void OnEnable()
        {
            SetEnableGraphics(true);
        }

        private void OnDisable()
        {
            SetEnableGraphics(false);
            sequence?.Complete(true);
        }

        private void OnDestroy()
        {
            SetEnableGraphics(false);
            sequence?.Kill(true);
            disposable.Clear();
        }
    }
}
