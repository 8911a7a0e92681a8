/*
 * Notifies any object entering the trigger that carries an ITrampolineApplicable component,
 * passing this trampoline so that object can read JumpHeight and JumpDuration. It then replays the
 * spring tween and plays the enter sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UniRx;

namespace Gardador.SBW
{
    public class Trampoline : MonoBehaviour
    {
        [SerializeField]
        float jumpHeight = 5.25f;

        [SerializeField]
        float jumpDuration = 0.2f;

        [SerializeField]
        DOTweenAnimation springAnim = default;

        [SerializeField]
        TriggerEventObserver triggerEvent = default;

        [SerializeField, SoundGroup]
        string enterSE = "";

        public float JumpHeight => jumpHeight;
        public float JumpDuration => jumpDuration;

        // Start is called before the first frame update
        void Start()
        {
            //トリガーの侵入を監視してイベント発行
            triggerEvent.OnEnter
                .TakeUntilDestroy(this)
                .Select(other => other.gameObject)
                .Subscribe(other =>
                {
                    // Objects without the interface get no animation or sound; for each qualifying
                    // entry the tween restarts from its beginning, even while it is still playing.
                    if (other.TryGetComponent(out ITrampolineApplicable applicable))
                    {
                        applicable.OnEnterTrampline(this);
                        springAnim.tween.Restart();

                        MasterAudio.PlaySoundAndForget(enterSE);
                    }
                });
        }
    }
}
