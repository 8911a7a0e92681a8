/*
 * Tracks the single kickable object the player would kick, using its trigger. On each stay contact
 * it adopts a kickable target if none is held or the held one's object is gone; otherwise it
 * switches when the new target is horizontally closer. Leaving the trigger clears the focus only
 * for the focused object. Each frame the focus is also dropped once its object is destroyed or
 * stops being kickable.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Gardador.SBW
{
    public class PlayerKickableFocus : MonoBehaviour
    {
        public IKickable CurrentKickable { get; private set; }

        private void Start()
        {
            this.OnTriggerStayAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    if (!other.gameObject.TryGetComponent<IKickable>(out var target))
                    {
                        return;
                    }

                    if (!target.IsKickable)
                    {
                        return;
                    }

                    if (this.CurrentKickable == null || this.CurrentKickable.FieldObject.IsNull())
                    {
                        this.CurrentKickable = target;
                        return;
                    }

                    var prevDiff = this.CurrentKickable.FieldObject.transform.position - this.transform.position;
                    // Height is ignored, so targets are ranked by ground distance. Example:
                    // offsets (2,3,0) and (0,0,2.5) give 4 and 6.25, so the first wins though it
                    // is farther in 3D.
                    prevDiff.y = 0f;
                    var diff = target.FieldObject.transform.position - this.transform.position;
                    diff.y = 0f;

                    // Strict less-than keeps the current target on a tie.
                    if (diff.sqrMagnitude < prevDiff.sqrMagnitude)
                    {
                        this.CurrentKickable = target;
                    }
                });

            this.OnTriggerExitAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => this.CurrentKickable != null)
                .Where(other => other.gameObject == this.CurrentKickable.FieldObject)
                .Subscribe(other =>
                {
                    this.CurrentKickable = null;
                });

            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => this.CurrentKickable != null)
                .Subscribe(_ =>
                {
                    // This catches a target destroyed or made unkickable while still inside the
                    // trigger, where no exit event would clear it.
                    if (this.CurrentKickable.FieldObject == null || !this.CurrentKickable.IsKickable)
                    {
                        this.CurrentKickable = null;
                    }
                });
        }
    }
}
