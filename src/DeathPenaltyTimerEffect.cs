/*
 * Shows countdown effects as a death-penalty spawn timer runs down, and a spawn warning effect
 * during encounters. Each frame, Update compares the remaining time with each binding's threshold
 * and switches that binding's effect on or off. When a binding is on, its particle width is scaled
 * to the main camera's aspect ratio. Separate subscriptions do three other jobs: they hide the
 * whole effect root on Success and Result, show a tutorial when the highest-threshold binding
 * turns on, and reveal the spawn warning when an encounter starts. Awake must switch every binding
 * off first so that these reactive transitions begin from false.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// デスペナまでの残り時間に応じてカウントダウン中のエフェクトを表示するクラス
    /// </summary>
    public class DeathPenaltyTimerEffect : MonoBehaviour
    {
        // 横長の　16:9比
        private const float DefaultAspect = 16f / 9f;

        //エフェクトの表示する経過時間と表示オプション
        [SerializeField] private DisplayEffectBinding[] bindings;

        /// <summary>
        /// Instantiated lazily through SpawnEffect, so no warning object exists until the first
        /// encounter.
        /// </summary>
        [SerializeField] private GameObject spawnEffectPrefab;
        [SerializeField] private string effectStartTutorialKey;

        [SerializeField] private GameObject effectRoot;

        [Inject] private IDeathPenaltySpawnTimer spawnTimer;
        [Inject] private IGameState gameState;
        [Inject] private IInGameTutorialEventTrigger tutorialEventTrigger;
        [Inject] private IDeathPenaltyEncountCondition encountCondition;

        /// <summary>
        /// スポーン予告エフェクト
        /// </summary>
        private GameObject spawnEffect;

        /// <summary>
        /// Creates the warning effect under this transform on first access. Unity's null check also
        /// treats a destroyed instance as null, so a destroyed instance is created again.
        /// </summary>
        private GameObject SpawnEffect
        {
            get
            {
                if (spawnEffect == null)
                {
                    spawnEffect = Instantiate(spawnEffectPrefab, transform);
                }

                return spawnEffect;
            }
        }

        #region private

        /// <summary>
        /// Starts every binding hidden with IsActive false, so the first time a binding turns on is
        /// a real change for the DistinctUntilChanged subscriptions.
        /// </summary>
        private void Awake()
        {
            foreach (var binding in bindings)
            {
                binding.SetActive(false, DefaultAspect);
            }
        }

        private void Start()
        {
            // As time runs down, the binding with the largest threshold turns on first; with
            // thresholds 30 and 10 it is the 30 binding. With an empty array this is null and no
            // tutorial is hooked up.
            var defaultHorizontalTimerEffect = bindings.OrderByDescending(x => x.RemainingTimeThreshold).FirstOrDefault();
            if (defaultHorizontalTimerEffect != null)
            {
                // Shows the tutorial on every false-to-true change of that binding, not only the
                // first.
                defaultHorizontalTimerEffect.IsActive
                    .DistinctUntilChanged()
                    .TakeUntilDestroy(this)
                    .Where(value => value)
                    .Subscribe(_ => { tutorialEventTrigger.Show(effectStartTutorialKey); });
            }

            // Only Success and Result hide the effect root; every other state shows it.
            gameState.Current
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(state =>
                {
                    // ステージクリア時は表示しない
                    var isActive = state switch
                    {
                        GameState.Success => false,
                        GameState.Result => false,
                        _ => true,
                    };
                    effectRoot.SetActive(isActive);
                });

            // Only turns the warning effect on; nothing in this class turns it off again.
            encountCondition.IsOnEncounting
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(value => value)
                .Subscribe(isActive =>
                {
                    SpawnEffect.SetActive(true);
                });
        }

        private void Update()
        {
            // While the timer is ignored, bindings keep whatever state they last had.
            if (spawnTimer.IsIgnore) return;

            var camera = Camera.main;
            // Falls back to 16:9 when no main camera is tagged, so scaling still has a ratio to
            // use.
            var aspect = camera != null ? camera.aspect : DefaultAspect;

            var remainTime = spawnTimer.RemainTime.Value;
            var isOnEncounting = encountCondition.IsOnEncounting.Value;

            // A binding is on once remainTime is at or below its threshold, and during an
            // encounter only if it allows encounters. Example: with remainTime 8 and thresholds 10
            // and 5, only the 10 binding is on.
            foreach (var binding in bindings)
            {
                //アクティブ条件の表示
                var isActive = remainTime <= binding.RemainingTimeThreshold;
                //チーム戦の衝突時に表示するかしないか
                var isEncountOption = isOnEncounting ? binding.IsActiveOnEncounting : true;
                var encount = isActive && isEncountOption;
                binding.SetActive(encount, aspect);
            }
        }

        #endregion

        [Serializable]
        private class DisplayEffectBinding
        {
            [SerializeField]
            private bool isActiveOnEncounting;
            [SerializeField]
            private float remainTimeThreshold;
            [SerializeField]
            private GameObject deathPenaltyEffect;
            [SerializeField]
            private ParticleSystem deathPenaltyParticleSystem;
            [SerializeField, Tooltip("The Particles 3D Start Size X for 16:9 Aspect Ratio.")]
            private float defaultHorizontalSize;
            
            
            private readonly ReactiveProperty<bool> isActive = new ReactiveProperty<bool>(false);

            public bool IsActiveOnEncounting => isActiveOnEncounting;
            public float RemainingTimeThreshold => remainTimeThreshold;
            public IReadOnlyReactiveProperty<bool> IsActive => isActive;

            /// <summary>
            /// Keeps the GameObject and the IsActive property in step. The particle size is only
            /// recomputed while the binding is on.
            /// </summary>
            public void SetActive(bool value, float aspectRatio = DefaultAspect)
            {
                deathPenaltyEffect.SetActive(value);
                isActive.Value = value;

                if (value)
                {
                    const float minAspect = DefaultAspect;
                    const float maxAspect = DefaultAspect * 2f;
                    // Maps 16:9 to rate 0 and 32:9 to rate 1, giving a start size from
                    // defaultHorizontalSize up to double it. The result is not clamped: a 4:3
                    // screen gives rate -0.25, so the size is 0.75 times the default.
                    var rate = (aspectRatio - minAspect) / (maxAspect - minAspect);
                    var mainModule = deathPenaltyParticleSystem.main;
                    // MinMaxCurve and MainModule are structs, so the edited curve must be assigned
                    // back to startSizeX for the change to reach the particle system.
                    var minMaxCurve = mainModule.startSizeX;
                    minMaxCurve.constant = Mathf.LerpUnclamped(defaultHorizontalSize, defaultHorizontalSize * 2, rate);
                    mainModule.startSizeX = minMaxCurve;
                }
            }
        }
    }
}
