/*
 * Turns the Unity Input System actions of the "Gaming" action map into UniRx reactive values that
 * other components can observe. A caller passes a PlayerInput to SetInput, which stores it and
 * subscribes to each action's performed and canceled events. Button-style actions become bool
 * properties that are true from performed until canceled. Move and Look become Vector2 properties
 * that reset to zero on cancel, and Kick is a fire-only stream with no release state. Every
 * subscription ends when this component is destroyed, and EnableAction/DisableAction need SetInput
 * to have run first.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲーム入力
    /// </summary>
    public class PlayerGamingInputRaw : MonoBehaviour
    {
        /// <summary>
        /// Stays null until SetInput is called; EnableAction and DisableAction dereference it, so
        /// they need SetInput to have run first.
        /// </summary>
        public PlayerInput PlayerInput { get; private set; }
         /// <summary>
         /// SubscribeActions looks up the map by this exact, case-sensitive name; if the actions
         /// asset has no such map, First throws InvalidOperationException.
         /// </summary>
         public static readonly string GamingMapName = "Gaming";
        /// <summary>
        /// Action names used with the map's string indexer in SubscribeActions, and by callers of
        /// EnableAction/DisableAction; each must exist in the map, or the indexer throws.
        /// </summary>
        public static readonly string KeyMove = "Move";
        public static readonly string KeyJump = "Jump";
        public static readonly string KeyKick = "Kick";
        public static readonly string KeyDrillKick = "DrillKick";
        public static readonly string KeyBurst = "Burst";
        public static readonly string KeyDribble = "Dribble";
        public static readonly string KeyShot = "Shot";
        public static readonly string KeyStart = "Start";
        public static readonly string KeyAim = "Aim";
        public static readonly string KeySwitchAim = "SwitchAim";
        public static readonly string KeyCharge = "Charge";
        public static readonly string KeyStep = "Step";
        public static readonly string KeyInteractGimmick = "InteractGimmick";
        public static readonly string KeyStageMap = "StageMap";
        public static readonly string KeyWarp = "Warp";
        public static readonly string KeyLook = "Look";

        //内部変数
        private readonly ReactiveProperty<Vector2> moveDirection = new ReactiveProperty<Vector2>(Vector2.zero);
        /// <summary>
        /// ReactiveProperty replays its current value to each new subscriber and only notifies when
        /// the value actually changes, so repeated performed events while held do not re-notify.
        /// </summary>
        private readonly ReactiveProperty<bool> jump = new ReactiveProperty<bool>(false);
        /// <summary>
        /// A Subject instead of a property, because a kick is a single event: there is no held
        /// state, no reset on release, and late subscribers get no replay of earlier kicks.
        /// </summary>
        private readonly Subject<Unit> onKicked = new Subject<Unit>();
        private readonly ReactiveProperty<bool> drillKick = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> burst = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> dribble = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> shot = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> startButton = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> aim = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> switchAim = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> charge = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> step = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> interactGimmick = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> stageMap = new ReactiveProperty<bool>(false);
        private readonly ReactiveProperty<bool> warp = new ReactiveProperty<bool>(false);
        /// <summary>
        /// Written only from the Look action; it resets to zero on cancel the same way
        /// moveDirection does.
        /// </summary>
        private readonly ReactiveProperty<Vector2> lookDirection = new ReactiveProperty<Vector2>(Vector2.zero);

        //外参照変数
        public IReadOnlyReactiveProperty<Vector2> MoveDirection => moveDirection;
        /// <summary>
        /// Read-only views, so observers can subscribe and read Value but only this component's
        /// handlers can change the state.
        /// </summary>
        public IReadOnlyReactiveProperty<bool> Jump => jump;
        /// <summary>
        /// Exposed as a plain IObservable, so callers cannot read a current kick value and only see
        /// kicks that happen after they subscribe.
        /// </summary>
        public IObservable<Unit> OnKicked => onKicked;
        public IReadOnlyReactiveProperty<bool> DrillKick => drillKick;
        public IReadOnlyReactiveProperty<bool> Burst => burst;
        public IReadOnlyReactiveProperty<bool> Dribble => dribble;
        public IReadOnlyReactiveProperty<bool> Shot => shot;
        public IReadOnlyReactiveProperty<bool> StartButton => startButton;
        public IReadOnlyReactiveProperty<bool> Aim => aim;
        public IReadOnlyReactiveProperty<bool> SwitchAim => switchAim;
        public IReadOnlyReactiveProperty<bool> Charge => charge;
        public IReadOnlyReactiveProperty<bool> Step => step;
        public IReadOnlyReactiveProperty<bool> InteractGimmick => interactGimmick;
        public IReadOnlyReactiveProperty<bool> StageMap => stageMap;
        public IReadOnlyReactiveProperty<bool> Warp => warp;
        public IReadOnlyReactiveProperty<Vector2> LookDirection => lookDirection;
        /// <summary>
        /// PlayerInputをセットする。
        /// </summary>
        /// <param name="input"></param>
        public void SetInput(PlayerInput input)
        {
            // Stored before subscribing, so that later EnableAction/DisableAction calls find it
            // set.
            PlayerInput = input;
            // Each call subscribes again; a second SetInput adds another full set of handlers next
            // to the first, and OnKicked would then emit once per set for each kick.
            SubscribeActions();
        }
        /// <summary>
        /// Acts on PlayerInput.currentActionMap, the map that is active right now, which need not
        /// be the "Gaming" map that SubscribeActions bound to.
        /// </summary>
        public void EnableAction(string key)
        {
            PlayerInput.currentActionMap[key].Enable();
        }
        public void DisableAction(string key)
        {
            // Disabling an action that is in progress cancels it, which runs the canceled handlers
            // below and resets its value to false or zero.
            PlayerInput.currentActionMap[key].Disable();
        }
        private void SubscribeActions()
        {
            // Found by name in the whole actions asset rather than through currentActionMap, so
            // the handlers bind to the Gaming map even while another map is active.
            var currentMap = PlayerInput.actions.actionMaps.Where(x => x.name == GamingMapName).First();

            //移動
            var moveaction = currentMap[KeyMove];
            // Each performed event overwrites the direction with the action's current Vector2, so
            // the property follows the stick as it moves.
            moveaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => moveDirection.Value = context.ReadValue<Vector2>()
                );
            // Without this reset, releasing the stick would leave the last non-zero direction in
            // place.
            moveaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => moveDirection.Value = Vector2.zero
                );
            //ジャンプ
            var jumpaction = currentMap[KeyJump];
            // Same held-button pattern as every bool below: performed sets true and canceled sets
            // false, so the value mirrors whether the action is being held.
            jumpaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => jump.Value = true
                );
            // Canceled is the release path; without it the flag would stay true after the button
            // is let go.
            jumpaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => jump.Value = false
                );
            //キック
            currentMap[KeyKick].PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => onKicked.OnNext(Unit.Default)
                );
            //ドリルキック
            var drillkickaction = currentMap[KeyDrillKick];
            // Drill kick is tracked as a held flag, unlike Kick, which has only a performed
            // handler and no false state.
            drillkickaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => drillKick.Value = true
                );
            drillkickaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => drillKick.Value = false
                );
            //バースト
            var burstaction = currentMap[KeyBurst];
            burstaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => burst.Value = true
                );
            burstaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => burst.Value = false
                );
            //ドリブル
            var dribbleaction = currentMap[KeyDribble];
            dribbleaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => dribble.Value = true
                );
            dribbleaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => dribble.Value = false
                );
            //シュート
            var ballshotaction = currentMap[KeyShot];
            // The local is named ballshotaction but reads the KeyShot action and drives the shot
            // property.
            ballshotaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => shot.Value = true
                );
            ballshotaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => shot.Value = false
                );
            //スタートボタン
            var startaction = currentMap[KeyStart];
            // Start is held state like the others, so observers wanting one reaction per press
            // should react to the change to true.
            startaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => startButton.Value = true
                );
            startaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => startButton.Value = false
                );
            //エイム
            var aimaction = currentMap[KeyAim];
            aimaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => aim.Value = true
                );
            aimaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => aim.Value = false
                );
            //エイム切り替え
            var switchaction = currentMap[KeySwitchAim];
            // The local is named switchaction but reads the KeySwitchAim action and drives
            // switchAim.
            switchaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => switchAim.Value = true
                );
            switchaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => switchAim.Value = false
                );
            //チャージ
            var chargeaction = currentMap[KeyCharge];
            // Charge stays true for as long as the action remains performed; any timing of the
            // charge is left to observers.
            chargeaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => charge.Value = true
                );
            chargeaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => charge.Value = false
                );
            //ステップ
            var stepaction = currentMap[KeyStep];
            stepaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => step.Value = true
                );
            stepaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => step.Value = false
                );
            //ギミックインタラクト
            var interactaction = currentMap[KeyInteractGimmick];
            // The local is named interactaction but reads the KeyInteractGimmick action and drives
            // interactGimmick.
            interactaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => interactGimmick.Value = true
                );
            interactaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => interactGimmick.Value = false
                );
            //マップ
            var stagemapaction = currentMap[KeyStageMap];
            stagemapaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => stageMap.Value = true
                );
            stagemapaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => stageMap.Value = false
                );
            //ワープ
            var warpaction = currentMap[KeyWarp];
            // Warp follows the same pattern: true while performed, false after cancel.
            warpaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => warp.Value = true
                );
            warpaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => warp.Value = false
                );
            //注視
            var lookaction = currentMap[KeyLook];
            // Look reads a Vector2 the same way Move does, overwriting the value on each performed
            // event.
            lookaction.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => lookDirection.Value = context.ReadValue<Vector2>()
                );
            // Resets the look direction to zero so that a released input does not keep turning the
            // view.
            lookaction.CanceledAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe((context) => lookDirection.Value = Vector2.zero
                );
        }
    }
}
