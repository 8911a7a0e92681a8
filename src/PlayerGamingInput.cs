/*
 * Exposes player input as reactive values. Most actions pass straight through from the raw input
 * component. Move and look directions are filtered so that small stick values read as zero. Enable
 * and disable requests are forwarded by key to the raw input.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
	public class PlayerGamingInput : MonoBehaviour, IPlayerGamingInput
	{
		#region SerializeField
		[SerializeField]
		private PlayerGamingInputRaw inputRaw;

		[SerializeField]
		private float sqrtDirectionalInputThreshold = 0.05f;
		#endregion

		#region Field
		/// <summary>
		/// Starts at zero and is written only by the subscription in Start.
		/// </summary>
		ReactiveProperty<Vector2> moveDirection = new ReactiveProperty<Vector2>();
		ReactiveProperty<Vector2> lookDirection = new ReactiveProperty<Vector2>();
		#endregion

		#region Property
		public PlayerInput Input => inputRaw.PlayerInput;

		public IReadOnlyReactiveProperty<Vector2> MoveDirection => moveDirection;

		public IReadOnlyReactiveProperty<Vector2> LookDirection => lookDirection;

		public IReadOnlyReactiveProperty<bool> Jump => inputRaw.Jump;

		public IObservable<Unit> OnKicked => inputRaw.OnKicked;

		public IReadOnlyReactiveProperty<bool> DrillKick => inputRaw.DrillKick;

		public IReadOnlyReactiveProperty<bool> Burst => inputRaw.Burst;

		public IReadOnlyReactiveProperty<bool> Dribble => inputRaw.Dribble;

		public IReadOnlyReactiveProperty<bool> Shot => inputRaw.Shot;

		public IReadOnlyReactiveProperty<bool> StartButton => inputRaw.StartButton;

		public IReadOnlyReactiveProperty<bool> Aim => inputRaw.Aim;

		public IReadOnlyReactiveProperty<bool> SwitchAim => inputRaw.SwitchAim;

		public IReadOnlyReactiveProperty<bool> Charge => inputRaw.Charge;

		public IReadOnlyReactiveProperty<bool> Step => inputRaw.Step;
		public IReadOnlyReactiveProperty<bool> InteractGimmick => inputRaw.InteractGimmick;

		public IReadOnlyReactiveProperty<bool> StageMap => inputRaw.StageMap;

		public IReadOnlyReactiveProperty<bool> Warp => inputRaw.Warp;
		#endregion

		#region Method
		public void EnableAction(string key)
		{
			inputRaw.EnableAction(key);
		}

		public void DisableAction(string key)
		{
			inputRaw.DisableAction(key);
		}
		#endregion

		#region MonoBehaviour
		private void Start()
		{
			// Both subscriptions end when this component is destroyed.
			inputRaw.MoveDirection
				.TakeUntilDestroy(this)
				.Subscribe(value =>
				{
					// The result is either zero or the raw vector unchanged; values above the
					// threshold are not rescaled.
					var direction = value.sqrMagnitude <= sqrtDirectionalInputThreshold ?
						Vector2.zero : value;
					moveDirection.Value = direction;
				});

			// Look uses the same dead zone and threshold as movement.
			inputRaw.LookDirection
				.TakeUntilDestroy(this)
				.Subscribe(value =>
				{
					var direction = value.sqrMagnitude <= sqrtDirectionalInputThreshold ?
						Vector2.zero : value;
					lookDirection.Value = direction;
				});
		}
		#endregion
	}
}
