/*
 * Adds freeze amount to the obstacle, scaled by powerOfResistance through SnowBallFreezer. Once
 * the FreezeProcessor reports frozen, it spawns a snowball at this position and hands it to the
 * condition's Freeze. Hits while already frozen are ignored. Whenever IsFrozen becomes false, the
 * accumulated amount is reset to zero.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     <see cref="FreezableObstacle" />の雪だるまにする処理
    /// </summary>
    public class FreezableObstacleFreezer :  MonoBehaviour, IFreezable
    {
        [SerializeField] private FreezeProcessor freezeProcessor;
        [SerializeField] private int powerOfResistance = 4;
        [Inject] private ISnowBallSpawner snowBallSpawner;
        [Inject] private IFreezableObstacleConditionSetter condition;

        public void Freeze(float amount, Vector3 position, IDamageOwner damageOwner)
        {
            if (condition.IsFrozen.Value) return;

            var freezeAmount = SnowBallFreezer.CalculateFreezeAmount(amount, powerOfResistance);
            freezeProcessor.AddFreezeAmount(freezeAmount);

            if (freezeProcessor.IsFrozen)
            {
                var ball = snowBallSpawner.Spawn(transform.position, Quaternion.identity, powerOfResistance);
                condition.Freeze(ball);
            }
        }

        private void Start()
        {
            // IsFrozen replays its current false value on subscribing, so this also zeroes the
            // processor once at Start.
            condition.IsFrozen.TakeUntilDestroy(this)
                .Where(value => value == false)
                .Subscribe(_ => { freezeProcessor.SetFreezeAmount(0); });
        }
    }
}
