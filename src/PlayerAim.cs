/*
 * Handles holding a snowball and aiming it. While the aim input is held and aiming is allowed,
 * TryAim picks the first holdable IAimable inside a box area and turns the player toward it. It
 * then holds the ball and sends OnAimStarted. Each FixedUpdate during aiming recomputes the impact
 * point from the move input and turns the player toward that point. Releasing the input, an
 * invalid held object or a broken connection calls Cancel, which releases the ball. The kick force
 * methods read the current aim state, so they only work while a ball is held.
 */
using System;
using DarkTonic.MasterAudio;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class PlayerAim : MonoBehaviour
    {
        [SerializeField]
        [SoundGroup]
        private string cursorShowSE = "";

        [SerializeField]
        [SoundGroup]
        private string cursorHideSE = "";


        [SerializeField]
        private PlayerCharacterController controller;

        [SerializeField]
        private PlayerRotator rotator;

        [SerializeField]
        private PlayerHolder holder;

        [SerializeField]
        private Transform holdAimPoint;

        [SerializeField]
        private BoxCollider holdAimArea;


        [Inject]
        private IPlayerGamingInput input;

        [Inject]
        private IPlayerParameters parameters;

        [Inject]
        private IPlayerActionBehaviour actionBehaviour;



        private PlayerAimPointCalculator aimPointCalculator;

        private readonly CompositeDisposable breakDisposables = new CompositeDisposable();

        /// <summary>
        /// Player listens to this and sends a forced OnAim state event.
        /// </summary>
        private readonly Subject<Unit> onAimStarted = new Subject<Unit>();

        private readonly ReactiveProperty<bool> isOnAim = new ReactiveProperty<bool>(default);

        /// <summary>
        /// 正面エイムの場合true
        /// </summary>
        public bool IsForwardAim { get; private set; }

        /// <summary>
        /// エイムに利用している雪玉
        /// </summary>
        public IAimable AimableObj { get; private set; }

        /// <summary>
        /// エイム中かどうか
        /// </summary>
        public IReadOnlyReactiveProperty<bool> IsOnAim { get => isOnAim; }

        /// <summary>
        /// 射出角度
        /// </summary>
        public float LaunchAngle
        {
            get
            {
                // This is a fixed launch angle in degrees, and CalculateVelocity uses it as the
                // elevation of the throw.
                return 60.00f;
            }
        }

        /// <summary>
        /// エイムを開始した時に発火するイベント
        /// </summary>
        public IObservable<Unit> OnAimStarted { get => onAimStarted; }

        public Vector3 ImpactPoint
        {
            get
            {
                return aimPointCalculator.ImpactPoint;
            }
        }



        public void Cancel()
        {
            //エイム中の場合のみ実行される
            if (isOnAim.Value)
            {
                // This drops the connection-broken subscription of the ball being released, so a
                // later break cannot cancel a new aim.
                breakDisposables.Clear();

                holder.Unhold();

                AimableObj = null;

                //Record
                MasterAudio.PlaySoundAndForget(cursorHideSE);

                isOnAim.Value = false;
            }
        }

        /// <summary>
        /// 前方へのエイムの場合の射出力を計算する
        /// </summary>
        public Vector3 GetHorizontalAimKickForce()
        {
            // The force points along the player's flat facing, scaled by KickForce, and does not
            // depend on the impact point.
            return controller.transform.forward * parameters.KickForce;
        }

        /// <summary>
        /// 前方以外へのエイムの場合の射出力を計算する
        /// </summary>
        public Vector3 GetVerticalAimKickForce()
        {
            // This reads the held object and AimableObj, so it needs an active aim. After Cancel,
            // AimableObj is null.
            var start = holder.HoldObj.FieldObject.transform.position;
            var end = ImpactPoint;
            var gravity = AimableObj.Gravity.y;

            return CalculateVelocity(start, end, gravity, LaunchAngle);
        }

    #region private method

        private void Start()
        {
            InitAimMode();

            aimPointCalculator = new PlayerAimPointCalculator(parameters, controller, rotator);

            input.Aim.TakeUntilDestroy(this)
                  .Where(value => value)//押した時
                  .Where(_ => CanAim())
                  .Subscribe(_ =>
                  {
                      TryAim();
                  });

            // Releasing the aim button cancels the aim, but only if an aim is actually in
            // progress.
            input.Aim.TakeUntilDestroy(this)
                  .Where(_ => IsOnAim.Value)//エイム中かつ
                  .Where(value => !value)//押すのをやめた時
                  .Subscribe(_ =>
                  {
                      Cancel();
                  });

            // DistinctUntilChanged together with the true filter toggles the mode once per press,
            // not once per frame while the button is held.
            input.SwitchAim.DistinctUntilChanged()//値に変化が合った場合
                  .TakeUntilDestroy(this)
                  .Where(_ => CanSwitchAimMode())
                  .Where(_ => IsOnAim.Value)
                  .Where(value => value)
                  .Subscribe(_ =>
                  {
                      IsForwardAim = !IsForwardAim;
                  });


            this.FixedUpdateAsObservable()//エイム中の場合
                       .TakeUntilDestroy(this)
                       .Where(_ => IsOnAim.Value)
                       .Subscribe(_ =>
                       {
                           // The impact point follows the move input each physics step, and the
                           // player is turned to face it.
                           var point = aimPointCalculator.CalculateImpactPoint(input.MoveDirection.Value);

                            //プレイヤーの回転を補正する
                            var direction = point - controller.transform.position;
                           // The height is flattened so the player only turns around the vertical
                           // axis.
                           direction.y = default;

                           controller.SetRotation(Quaternion.LookRotation(direction));
                           aimPointCalculator.SetImpactPoint(point);
                       });

        }

        private void Update()
        {
            // This runs every frame, and Cancel does nothing unless an aim is active, so an
            // invalid hold only ends a real aim.
            if(!holder.ValidateHoldObject())
            {
                Cancel();
            }
        }


        /// <summary>
        /// エイムを行う事を試みる
        /// </summary>
        private void TryAim()
        {
            var layerMask = LayerMask.GetMask("SnowBall");

            //まずは範囲内からエイム対象を探す
            foreach (var aimable in holdAimArea.GetAreaComponents<IAimable>(layerMask,QueryTriggerInteraction.Ignore))
            {
                if (aimable.CanHold())
                {
                    AimableObj = aimable;
                    break;
                }
            }

            //それでも見つからなかったら
            if (AimableObj == null)
            {
                return;
            }

            //プレイヤーの回転を補正する
            var direction = AimableObj.FieldObject.transform.position - controller.transform.position;
            // The height is flattened so facing the snowball never tilts the player.
            direction.y = default;

            controller.SetRotation(Quaternion.LookRotation(direction));

            //着弾点を補正する
            aimPointCalculator.ResetOffset();

            holder.Hold(AimableObj, holdAimPoint);

            // Clearing first keeps only the current snowball's break subscription alive.
            breakDisposables.Clear();

            AimableObj.OnConnectionBroken.TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    Cancel();
                }).AddTo(breakDisposables);

            //Record
            MasterAudio.PlaySoundAndForget(cursorShowSE);

            isOnAim.Value = true;
            // isOnAim is set before OnAimStarted is sent, so listeners already see the aim as
            // active.
            onAimStarted.OnNext(Unit.Default);
        }


        /// <summary>
        /// エイムモードを初期化する
        /// </summary>
        private void InitAimMode()
        {
            //デフォルトは上にエイムを投げる感じになっている
            IsForwardAim = false;

            //エイム方法を切り替えられるならデフォルトのまま
            if (CanSwitchAimMode())
            {
                return;
            }

            //前方エイム機能が開いているならデフォルトを前方にする
            IsForwardAim = parameters.CanAimKick;
        }


        /// <summary>
        /// エイムのモードを切り替えられるかどうか
        /// </summary>
        private bool CanSwitchAimMode()
        {
            //前方キックとアッパーキックの機能が開いていたら切り替え可能
            return parameters.CanAimKick && parameters.CanUpperKick;
        }


        /// <summary>
        /// エイムを行えるかどうか
        /// </summary>
        private bool CanAim()
        {
            // The ability has to be unlocked in the parameters and also allowed by the action
            // behaviour, which in turn requires the game to be Playing.
            return parameters.CanAim && actionBehaviour.CanAction(PlayerActions.Aim);
        }


        /// <summary>
        /// 任意の地点に投射するための力を計算する
        /// </summary>
        private Vector3 CalculateVelocity(Vector3 pointA, Vector3 pointB, float gravity, float angle)
        {
            //角度をラジアン角に直す
            float angleRad = angle * Mathf.PI / 180;

            //水平距離と高低差を求める
            float x = Vector2.Distance(new Vector2(pointA.x, pointA.z), new Vector2(pointB.x, pointB.z));
            // y is start height minus target height, so a target lower than the ball gives a
            // positive y.
            float y = pointA.y - pointB.y;

            //理論から割り出した初速度を割り出す計算式から初速度を求める
            float v = Mathf.Sqrt(-gravity * Mathf.Pow(x, 2) / (2 * Mathf.Pow(Mathf.Cos(angleRad), 2) * (x * Mathf.Tan(angleRad) + y)));

            if (float.IsNaN(v))
            {
                // An unreachable target gives zero force instead of NaN components.
                return Vector3.zero;
            }

            // 最終的に飛ばしたい方向へのベクトルを求める;
            return new Vector3(pointB.x - pointA.x, x * Mathf.Tan(angleRad), pointB.z - pointA.z).normalized * v;
        }

        private void OnDestroy()
        {
            // Any connection-broken subscription still pending is disposed when the component is
            // destroyed.
            breakDisposables.Dispose();
        }

    #endregion
    }
}
