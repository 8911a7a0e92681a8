/*
 * Runs dribbling as a three-state machine. Pressing dribble moves Wait to Ready; each frame, Ready
 * tries to grab a holdable object once the action is allowed, and success moves to Dribble and
 * raises OnDribbleStarted. Releasing the button, an invalid hold or a broken connection all go
 * through Cancel, which unholds only when dribbling and returns to Wait.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;
namespace Gardador.SBW
{
    public class PlayerDribbleAction : MonoBehaviour
    {
        [SerializeField]
        private PlayerCharacterController controller;

        [SerializeField]
        private PlayerHolder holder;

        [SerializeField]
        private BoxCollider dribbleArea;

        [SerializeField]
        private Transform dribblePoint;

        [Inject] private IPlayerGamingInput input;
        [Inject] private IPlayerActionBehaviour actionBehaviour;

        private Vector3 prevPosition;

        private readonly CompositeDisposable breakDisposables = new CompositeDisposable();

        private readonly Subject<Unit> onDribbleStarted = new Subject<Unit>();

        public bool IsOnDribble => state == State.Dribble;
        public IObservable<Unit> OnDribbleStarted => onDribbleStarted;

        private State state;
        private enum State
        {
            Wait, Ready, Dribble
        }

        public void Cancel()
        {
            if (IsOnDribble)
            {
                holder.Unhold();
            }
            state = State.Wait;
        }

        private void Start()
        {
            input.Dribble
                .TakeUntilDestroy(this)
                .Where(value => value)
                .Where(_ => state == State.Wait)
                .Subscribe(_ =>
                {
                    // Ready only records the press. The grab is retried in Update, so a press made
                    // while the action is blocked still takes effect once the action becomes
                    // allowed.
                    state = State.Ready;
                });

            input.Dribble
                .TakeUntilDestroy(this)
                .Where(value => !value)
                .Subscribe(_ => Cancel());

            onDribbleStarted
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    prevPosition = transform.position;
                });
        }

        private void Update()
        {
            UpdateOnReadyState();

            // The hold is checked every frame. If the object is no longer valid, the dribble is
            // cancelled before prevPosition is updated.
            if (!holder.IsHolding) return;

            if (!holder.ValidateHoldObject())
            {
                Cancel();
                return;
            }

            prevPosition = transform.position;
        }

        private void UpdateOnReadyState()
        {
            if (state != State.Ready) return;
            if (!CanDribble()) return;

            TryDribble();
        }

        private bool CanDribble()
        {
            return actionBehaviour.CanAction(PlayerActions.Dribble);
        }

        private void TryDribble()
        {
            if (!holder.TryGetHoldableObject(dribblePoint, dribbleArea, out var holdable))
            {
                return;
            }

            Vector3 rotateForce = holdable.FieldObject.transform.position - controller.transform.position;
            rotateForce.y = 0;
            // The player turns toward the object on the horizontal plane before holding it.
            controller.SetRotation(Quaternion.LookRotation(rotateForce));

            holder.Hold(holdable, dribblePoint);

            // Only the latest object's break subscription is kept. Clear drops the previous one,
            // so an old object cannot cancel a new dribble.
            breakDisposables.Clear();
            holdable.OnConnectionBroken
                .TakeUntilDestroy(this)
                .Subscribe(_ => Cancel())
                .AddTo(breakDisposables);

            state = State.Dribble;
            onDribbleStarted.OnNext(Unit.Default);
        }

        private void OnDestroy()
        {
            breakDisposables.Dispose();
        }
    }
}
