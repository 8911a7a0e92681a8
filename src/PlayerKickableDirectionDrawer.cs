/*
 * Each frame draws a prediction line from the focused snowball along the player's facing,
 * lineLength units long. It is drawn only while the kick action is allowed and the player is not
 * aiming. Nothing is drawn when the focus target is missing, its field object is gone, or the
 * object is not tagged "SnowBall".
 */
using UnityEngine;
using Zenject;
using UniRx;
using UniRx.Triggers;

namespace Gardador.SBW
{
    public class PlayerKickableDirectionDrawer : MonoBehaviour
    {
        [SerializeField]
        private float lineLength = 10f;

        [SerializeField]
        private PlayerAim aimAction;

        [SerializeField]
        private PlayerKickableFocus kickableFocus;

        [Inject]
        private IDirectionalPredictionLineDrawer lineDrawer;

        [Inject]
        private IPlayerActionBehaviour actionBehaviour;

        /// <summary>
        /// Aiming hides the line, since aim kicks take their forces from the aim instead of the
        /// facing used here.
        /// </summary>
        private bool IsDrawLine =>
            this.actionBehaviour.CanAction(PlayerActions.Kick) &&
            !this.aimAction.IsOnAim.Value;

        private void Start()
        {
            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => this.kickableFocus.CurrentKickable != null)
                .Where(_ => this.kickableFocus.CurrentKickable.FieldObject != null)
                .Where(_ => this.kickableFocus.CurrentKickable.FieldObject.CompareTag("SnowBall"))
                .Where(_ => IsDrawLine)
                .Subscribe(_ =>
                {
                    var origin = this.kickableFocus.CurrentKickable.FieldObject.transform.position;
                    var line = this.transform.forward * this.lineLength;
                    this.lineDrawer.Draw(origin, line, 0.5f);
                });
        }
    }
}
