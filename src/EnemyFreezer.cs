/*
 * Wraps a serialized FreezeProcessor for one enemy. Incoming freeze is scaled by a resistance that
 * Start derives from the base resistance and the current difficulty. AddFreezeAmount and
 * SetFreezeAmount sample IsFrozen before the change, and TryFireFreezeEvent compares it with the
 * state after, raising OnFreeze or OnUnfreeze on a transition. An addition that leaves the enemy
 * unfrozen also raises OnAddFreezeAmount. All three subjects are disposed in OnDestroy.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;


namespace Gardador.SBW
{
    /// <summary>
    ///     敵の凍結を管理するクラスです。
    /// </summary>
    public class EnemyFreezer : MonoBehaviour, IEnemyFreezeProcessor, IEnemyFreezable
    {
        // 凍結機能オブジェクト
        [SerializeField] private FreezeProcessor freezeProcessor = default;

        // 凍結耐性難易度補正
        [SerializeField] private EnemyDifficultyFreezeResistRatio difficultyFreezeResistRatio = default;

        // 凍結耐性
        [SerializeField] private int freezeResistance = 4;

        // ゲーム設定
        [Inject] private ISystemOptionSettings systemOptionSettings;


        private readonly Subject<Unit> onFreeze = new Subject<Unit>();
        private readonly Subject<Unit> onUnfreeze = new Subject<Unit>();
        private readonly Subject<Unit> onAddFreezeAmount = new Subject<Unit>();

        /// <summary>
        ///     計算済み凍結耐性
        /// </summary>
        private float calculatedFreezeResistance;


        public bool IsFrozen => freezeProcessor.IsFrozen;

        IObservable<Unit> IEnemyFreezable.OnFreeze() => onFreeze;
        IObservable<Unit> IEnemyFreezable.OnUnfreeze() => onUnfreeze;
        IObservable<Unit> IEnemyFreezable.OnAddFreezeAmount() => onAddFreezeAmount;

        public bool Freezable
        {
            get => freezeProcessor.Freezable;
            set => freezeProcessor.Freezable = value;
        }

        /// <summary>
        /// This is zero until Start has computed it, so freeze added before Start is passed to
        /// CalculateFreezeAmount with zero resistance.
        /// </summary>
        public float FreezeResistance => calculatedFreezeResistance;

        #region IEnemyFreezeProcessor 実装

        public void AddFreezeAmount(float freezeAmount)
        {
            // This is the state before the change, which TryFireFreezeEvent compares with the
            // state after it.
            bool wasFrozen = ((IEnemyFreezeProcessor)this).IsFrozen;

            // 凍結値の増加
            float resistFreezeAmount = SnowBallFreezer.CalculateFreezeAmount(freezeAmount, ((IEnemyFreezeProcessor)this).FreezeResistance);
            // Only the resisted amount reaches the processor. SetFreezeAmount below skips
            // resistance and passes the raw value.
            freezeProcessor.AddFreezeAmount(resistFreezeAmount);
            TryFireFreezeEvent(wasFrozen);

            // The hit that freezes the enemy raises only OnFreeze. Any addition that leaves it
            // unfrozen raises OnAddFreezeAmount, after whatever TryFireFreezeEvent has already
            // sent.
            if (((IEnemyFreezeProcessor)this).IsFrozen == false)
            {
                onAddFreezeAmount.OnNext(Unit.Default);
            }
        }

        public void SetFreezeAmount(float freezeAmount)
        {
            bool wasFrozen = ((IEnemyFreezeProcessor)this).IsFrozen;

            freezeProcessor.SetFreezeAmount(freezeAmount);
            TryFireFreezeEvent(wasFrozen);
        }
        #endregion IEnemyFreezeProcessor 実装

        /// <summary>
        /// Nothing is emitted when the state is unchanged. For example, adding freeze to an already
        /// frozen enemy raises no event here.
        /// </summary>
        private void TryFireFreezeEvent(bool wasFrozen)
        {
            bool isFrozen = ((IEnemyFreezeProcessor)this).IsFrozen;

            // 何かしらの凍結状態が変わった時
            if (wasFrozen != isFrozen)
            {
                if (isFrozen)
                {
                    // 凍結完了
                    onFreeze.OnNext(Unit.Default);
                }
                else
                {
                    // 凍結解除
                    onUnfreeze.OnNext(Unit.Default);
                }
            }
        }

        private void Start()
        {
            // 難易度によって凍結耐性を変化させる
            var difficultyType = systemOptionSettings.Difficulty.Value;
            // Difficulty is read once at Start, so changing it later does not update the
            // resistance of an enemy that already exists.
            calculatedFreezeResistance = difficultyFreezeResistRatio.CalculateFreezeResist(freezeResistance, difficultyType);
        }

        private void OnDestroy()
        {
            onFreeze.Dispose();
            onUnfreeze.Dispose();
            onAddFreezeAmount.Dispose();
        }
    }
}
