/*
 * Fires pooled ice bullets from a set of launcher transforms while the shot button is held. On
 * each frame the button is down, TryShot checks the action permission, the shot interval timer and
 * the remaining ammo, then spends one bullet per launcher, launches them and plays the throw
 * animation and sound. Ammo is refilled by a recharger whose interval is re-read every frame and
 * switches to a separate parameter while the gauge charger is charging. Bullets come from a pool
 * that injects them from the scene's Zenject container, and they are returned to it when they
 * break.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Animancer;
using DarkTonic.MasterAudio;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 氷の弾を当てて敵を氷漬けにする能力を持ったクラス
    /// </summary>
    public partial class PlayerIceShooter : MonoBehaviour, IPlayerIceShooter
    {
        [SerializeField]
        private AnimancerTransitionHolder transitionHolder = default;
        [SerializeField]
        private PlayerCharacterController controller;
        [SerializeField]
        private IceBullet bulletPrefab = null;
        [SerializeField]
        private Transform defaultLaunchersParent = null;
        [SerializeField]
        private Transform spreadLaunchersParent = null;
        [SerializeField]
        private AvatarMask mask;
        [SerializeField, SoundGroup]
        private string singleShotSE = "";
        [SerializeField, SoundGroup]
        private string multipleShotSE = "";
        [SerializeField, SoundGroup]
        private string powerUpShotSE = "";
        [SerializeField, SoundGroup]
        private string rangeUpShotSE = "";

        [SerializeField]
        private PlayerGaugeCharger charger = null;

        [Inject]
        private IEnemyList enemyList = default;
        [Inject]
        private IPlayerParameters parameters = default;
        [Inject]
        private IPlayerBuffCondition buffCondition = default;
        [Inject]
        private IPlayerCharacterModel playerCharacterModel = default;
        [Inject]
        private IPlayerGamingInput input = default;
        [Inject]
        private IPlayerActionBehaviour actionBehaviour = default;
        [Inject]
        private IDamageOwner damageOwner = default;
        [Inject]
        private IPlayer player = default;
        
        private Subject<Unit> onShot = new Subject<Unit>();

        private DiContainer container = null;
        private InternalTimer shotTimer = null;
        private ITransition throwTransition;
        private PlayerBulletRecharger bulletRecharger = null;
        private PlayerBulletRemaining bulletRemaining = null;
        private IceBulletPool bulletPool;
        private GameObject bulletParent;
        /// <summary>
        /// Launcher children are kept in sibling order. The spread set is used for three-way shots
        /// and the default set otherwise.
        /// </summary>
        private Transform[] defaultLaunchers;
        private Transform[] spreadLaunchers;
        private PlayerIceShooterSound shooterSound;

        #region properties
        /// <summary>
        /// 弾の残弾数管理クラス
        /// </summary>
        public PlayerBulletRemaining BulletRemaining
        {
            get { return bulletRemaining; }
        }

        public IObservable<Unit> OnShot
        {
            get { return onShot; }
        }
        
        public bool IsShooting
        {
            // This is true from the start of a shot until the interval timer ends.
            get { return shotTimer.IsActive; }
        }
        #endregion

        #region Public
        /// <summary>
        /// 氷撃つ状態をリセットする
        /// </summary>
        public void Reset()
        {
            // 最大弾数を設定
            bulletRemaining.SetMaxCount(parameters.IceShotBulletMax);
            // 完全回復
            bulletRemaining.FillMax();
            // 自動回復
            bulletRecharger.SetRechargeInterval(parameters.IceShotRechargeInterval);
            // Refills the ammo to the current parameter maximum and restarts recharging. The
            // null-conditional covers Reset being called before Start has fetched the throw
            // transition.
            bulletRecharger.Start();

            playerCharacterModel.Model.Animator.Stop(throwTransition?.Key);
        }
        #endregion

        #region MonoBehaviour
        private void Awake()
        {
            shotTimer = new InternalTimer(this);
            bulletRemaining = new PlayerBulletRemaining();
            bulletRecharger = new PlayerBulletRecharger(this, bulletRemaining);
            // Bullets are injected from the container of the scene this object is in, which is
            // found through the project-wide SceneContextRegistry.
            container = ProjectContext.Instance.Container
                .Resolve<SceneContextRegistry>()
                .GetContainerForScene(gameObject.scene);
            // The new GameObject is created at the scene root, so bullets do not move with the
            // player, and OnDestroy destroys it explicitly.
            bulletParent = new GameObject("IceBulletParent");
            bulletPool = new IceBulletPool(container, bulletPrefab, bulletParent.transform);
            // PreloadAsync fills the pool with 10 bullets, creating 1 per frame, and the preload
            // stops if this object is destroyed.
            bulletPool.PreloadAsync(10, 1)
                .TakeUntilDestroy(this)
                .Subscribe();
            defaultLaunchers = GetLaunchers(defaultLaunchersParent);
            spreadLaunchers = GetLaunchers(spreadLaunchersParent);
        }

        private void Start()
        {
            throwTransition = transitionHolder.GetTransition("Throw");
            shooterSound = new PlayerIceShooterSound(buffCondition);
            // The base sound is fixed at Start from CanThreeWayShot, and the buff sounds reserved
            // next override it while their buff is active.
            var sound = parameters.CanThreeWayShot ?
                multipleShotSE : singleShotSE;
            shooterSound.Add(sound);
            shooterSound.Reserve(PlayerBuff.ShotPowerUp, powerUpShotSE);
            shooterSound.Reserve(PlayerBuff.ShotRangeUp, rangeUpShotSE);

            // This fires on every frame the Shot input is held, and TryShot's interval and ammo
            // checks turn holding into repeated fire. Lock-on is offered only for non-spread
            // shots, and only when it is enabled.
            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => input.Shot.Value)
                .Subscribe(_ =>
                {
                    var launchers = parameters.CanThreeWayShot ? spreadLaunchers : defaultLaunchers;
                    var canLockOn = !parameters.CanThreeWayShot && parameters.IsEnableIceShotLockOn;
                    TryShot(launchers, canLockOn);
                });
        }

        private void Update()
        {
            // The interval is re-applied every frame, so it switches as soon as charging starts or
            // ends.
            var interval = charger.IsOnCharging ? parameters.IceShotRechargeIntervalOnCharge : parameters.IceShotRechargeInterval;
            bulletRecharger.SetRechargeInterval(interval);
        }
        #endregion

        #region privateメソッド
        /// <summary>
        /// ショット処理
        /// </summary>
        private void LaunchBullet(Transform launcher, bool isLockOn)
        {
            var bullet = bulletPool.Rent();
            // The return subscription ends when the bullet is disabled, so each rent adds exactly
            // one handler and a reused bullet carries no handlers from earlier launches.
            bullet.OnBroken
                .TakeUntilDisable(bullet.gameObject)
                .Subscribe(_ =>
                {
                    bulletPool.Return(bullet);
                });
            bullet.transform.position = launcher.position;
            bullet.transform.rotation = launcher.rotation;
            bullet.SetTrailType(GetIceBulletTrail());
            bullet.SetBulletShape(GetIceBulletShape());
            
            //現在の発射力を実際に投げるときの角度に応じて変化させる。
            //中距離投げは平行、近距離投げは斜め上、遠距離投げは斜め下になるよう計算する
            var force = parameters.IceLaunchForce;
            var intensityMin = parameters.IceShotPowerMin;
            var intensityMax = parameters.IceShotPowerMax;
            var launchAngleMin = parameters.IceShotLaunchAngleMin;
            var launchAngleMax = parameters.IceShotLaunchAngleMax;
            // Pitch example: with powers 10 to 30 and angles 0 to 20, a force.z of 25 gives an
            // intensity of 0.75 and an angle of 15. A force.z outside the range clamps to the end
            // angles.
            var intensity = Mathf.InverseLerp(intensityMin, intensityMax, force.z);
            var angle = Mathf.Lerp(launchAngleMin, launchAngleMax, intensity);
            // Both launcher sets are re-pitched. TransformVector below runs after this, so this
            // bullet's direction uses the new pitch, while its rotation was copied from the
            // launcher before the change.
            SetLaunchersAngle(defaultLaunchers, angle);
            SetLaunchersAngle(spreadLaunchers, angle);

            // TransformVector applies the launcher's rotation and scale to the local force vector.
            var launchDirection = launcher.transform.TransformVector(force);

            Transform lockOnTarget;
            float targetDegree;
            if (isLockOn && TryGetLockOnTarget(out lockOnTarget, out targetDegree))
            {
                // ターゲットがプレイヤーの正面左右どちらにあるかを判定し
                // 角度補正方向を決定
                var direction = transform.InverseTransformPoint(lockOnTarget.position).x <= 0f ? -1 : 1;
                // A target at or left of the player's local X zero rotates the direction by minus
                // targetDegree about world up, and a target on the right rotates it by plus. For
                // example, a target 20 degrees to the right turns the shot 20 degrees right.
                launchDirection = Quaternion.AngleAxis(targetDegree * direction, Vector3.up)*launchDirection;
            }

            bullet.SetFreezeAmount(parameters.BulletFreezeAmount.Value);
            bullet.SetDamageOwner(damageOwner);

            // プレイヤーの移動速度から、Y方向の速度を除いた水平速度の半分を取る
            var velocity = controller.Velocity;
            // Example: a player velocity of (4, 2, 6) becomes (2, 0, 3) before it is added to the
            // launch direction.
            velocity.y = 0f;
            velocity /= 2f;
            // 撃ち出す方向に速度を加算
            launchDirection += velocity;

            bullet.Launch(launchDirection);
        }

        private IceBulletTrail GetIceBulletTrail()
        {
            // The checks run in priority order: the range-up buff, then the curse ability, then
            // the first matching power-up item in the order 01, 02, 03. If none match, there is no
            // trail.
            if (buffCondition.HasFlag(PlayerBuff.ShotRangeUp))
            {
                return IceBulletTrail.Trail04;
            }
            
            // 氷結のカース
            if (player.AbilitySlot.HasAnyAbility(AbilityType.CurseOfAchichi))
            {
                return IceBulletTrail.Curse;
            }

            // 弾アイテム
            if (player.AbilitySlot.HasAnyAbility(AbilityType.IceShotPowerUp))
            {
                // Null slots are filtered out before their IDs are read.
                var ids = Unity.VisualScripting.LinqUtility.NotNull(player.AbilitySlot.Slots).Select(x => x.ID);
                if (ids.Contains(ItemID.Ability_IceShotPowerUp_01))
                {
                    return IceBulletTrail.Trail01;
                }
                if (ids.Contains(ItemID.Ability_IceShotPowerUp_02))
                {
                    return IceBulletTrail.Trail02;
                }
                if (ids.Contains(ItemID.Ability_IceShotPowerUp_03))
                {
                    return IceBulletTrail.Trail03;
                }
            }

            return IceBulletTrail.None;
        }

        private IceBulletShape GetIceBulletShape()
        {
            // Only the power-up buff changes the shape.
            if (buffCondition.HasFlag(PlayerBuff.ShotPowerUp))
            {
                return IceBulletShape.Power;
            }

            return IceBulletShape.Default;
        }
        
        /// <summary>
        /// ロックオン対象を探す処理
        /// 後ろ側にある敵は無視される
        /// </summary>
        /// <param name="target">発見した対象が格納される</param>
        /// <param name="targetDegree">発見した対象との角度が格納される</param>
        /// <returns>発見したかどうか</returns>
        private bool TryGetLockOnTarget(out Transform target, out float targetDegree)
        {
            var degree = parameters.IceShotLockOnDegree;
            var radius = parameters.IceShotLockOnRadius;
            var list = enemyList.List;
            // The value -1 marks that no target has been found yet, so the first enemy that passes
            // both checks becomes the target.
            var minDistSqr = -1f;
            var radiusSqr = radius * radius;

            targetDegree = 0f;
            target = null;

            // ロックオンを探索する処理
            foreach (var enemy in list)
            {
                if (enemy == null)
                {
                    continue;
                }

                var forward = transform.forward;
                var vec = enemy.transform.position - transform.position;
                // Range is checked on the full 3D distance before Y is flattened. With a radius of
                // 5, an enemy at distance 6 gives 36, which is greater than 25, so it is skipped.
                var distSqr = vec.sqrMagnitude;

                // 射程外はスキップ
                if (radiusSqr < distSqr)
                {
                    continue;
                }

                // 敵をY軸込みで捉えるとショット自体が当たりにくくなるため、Y軸は無視する
                vec.y = 0;
                forward.y = 0;

                // ターゲット方向とプレイヤーから前方への角度が指定した値以下かどうか判定
                var to = Vector3.Dot(vec.normalized, forward.normalized);
                // The angle is measured from forward on the horizontal plane and runs from 0 to
                // 180 degrees, so a limit of 30 admits a 60-degree cone. An enemy straight above
                // gives a zero vector and a dot of 0, so it counts as 90 degrees.
                var clampedTo = Mathf.Acos(Mathf.Clamp(to, -1, 1));
                var degreeTo = clampedTo * Mathf.Rad2Deg;

                // 半分の角度内に収まらなかったら探索対象から外す
                if (degree < degreeTo)
                {
                    continue;
                }

                // 最短距離が更新されたら
                if (minDistSqr < 0 || distSqr < minDistSqr)
                {
                    // The nearest qualifying enemy wins, and on equal distance the earlier one in
                    // the list is kept.
                    target = enemy.transform;
                    targetDegree = degreeTo;
                    minDistSqr = distSqr;
                }
            }

            return target != null;
        }

        /// <summary>
        /// Fires from every launcher when a shot is allowed: one bullet per launcher is used up,
        /// the shot interval starts, and the throw plays on the masked action layer.
        /// </summary>
        private void TryShot(Transform[] launchers, bool canLockOn)
        {
            // The launcher count is the ammo needed, so with three spread launchers and two
            // bullets left, nothing fires.
            if (!CanShot(launchers.Length))
            {
                return;
            }

            shotTimer.Start(parameters.IceShotInterval);
            bulletRemaining.AddRemaining(-launchers.Length);
            foreach (var launcher in launchers)
            {
                LaunchBullet(launcher, canLockOn);
            }

            // The throw plays on the action layer, masked so it only affects the parts the avatar
            // mask allows.
            var layer = playerCharacterModel.Model.Animator.Layers[AnimancerLayer.ActionLayer];
            layer.SetMask(mask);
            layer.Play(throwTransition);
            shooterSound.Play();
            onShot.OnNext(Unit.Default);
        }

        /// <summary>
        /// 撃っていいかどうか
        /// </summary>
        /// <returns>撃っていいかどうか</returns>
        private bool CanShot(int shotCount = 1)
        {
            // 行動に制限がかかっていたら false
            if (!actionBehaviour.CanAction(PlayerActions.IceShot))
            {
                return false;
            }

            // Shooting is refused while the interval timer runs or fewer than shotCount bullets
            // remain. A remaining count equal to shotCount is enough.
            return !shotTimer.IsActive && bulletRemaining.Remaining >= shotCount;
        }

        private Transform[] GetLaunchers(Transform launchersParent)
        {
            var launchers = new Transform[launchersParent.childCount];

            for (int i = 0; i < launchers.Length; i++)
            {
                launchers[i] = launchersParent.GetChild(i);
            }

            return launchers;
        }

        private void SetLaunchersAngle(Transform[] launchers, float angle)
        {
            foreach (var launcher in launchers)
            {
                var rot = launcher.localRotation.eulerAngles;
                // Only the pitch is replaced, so each spread launcher keeps its own yaw and roll.
                rot.x = angle;
                launcher.localRotation = Quaternion.Euler(rot);
            }
        }
        #endregion

        private void OnDestroy()
        {
            controller = null;
            transitionHolder = null;
            bulletPrefab = null;
            enemyList = null;
            parameters = null;
            buffCondition = null;
            playerCharacterModel = null;
            input = null;
            actionBehaviour = null;
            damageOwner = null;

            container = null;
            shotTimer = null;
            throwTransition = null;
            bulletRecharger.Dispose();
            bulletRecharger = null;
            bulletRemaining = null;
            onShot.Dispose();

            // The pool is cleared before it is disposed. bulletParent is destroyed separately
            // because it sits outside this object's hierarchy.
            bulletPool.Clear();
            bulletPool.Dispose();
            bulletPool = null;

            if (bulletParent != null)
            {
                Destroy(bulletParent);
                bulletParent = null;
            }

            shooterSound.Dispose();
            shooterSound = null;
        }
    }
}
