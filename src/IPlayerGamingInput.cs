/*
 * Gameplay input for one player, which also exposes its PlayerInput. Movement and look are
 * reactive Vector2 values and kick is a Unit event stream. Every other action, from jump through
 * drill kick, burst, dribble, shot, start, aim, switch aim, charge, step, gimmick, stage map and
 * warp, is a reactive bool.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface IPlayerGamingInput
    {
        PlayerInput Input { get; }
        
        IReadOnlyReactiveProperty<Vector2> MoveDirection { get; }
        
        IReadOnlyReactiveProperty<bool> Jump { get; }

        /// <summary>
        /// Kick alone is a stream rather than a reactive property, so subscribers get notifications
        /// instead of a current value to read.
        /// </summary>
        IObservable<Unit> OnKicked { get; }

        IReadOnlyReactiveProperty<bool> DrillKick { get; }
        
        IReadOnlyReactiveProperty<bool> Burst { get; }
        
        IReadOnlyReactiveProperty<bool> Dribble { get; }
        
        IReadOnlyReactiveProperty<bool> Shot { get; }
        
        IReadOnlyReactiveProperty<bool> StartButton { get; }
        
        IReadOnlyReactiveProperty<bool> Aim { get; }
        IReadOnlyReactiveProperty<bool> SwitchAim { get; }
        IReadOnlyReactiveProperty<bool> Charge { get; }
        IReadOnlyReactiveProperty<bool> Step { get; }
        IReadOnlyReactiveProperty<bool> InteractGimmick { get; }
        IReadOnlyReactiveProperty<bool> StageMap { get; }
        IReadOnlyReactiveProperty<bool> Warp { get; }

        IReadOnlyReactiveProperty<Vector2> LookDirection { get; }
    }
}
