/*
 * Calculator that outputs whether the injected game state's current value equals the state chosen
 * in the inspector.
 */
using UnityEngine;
using Zenject;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/GameStateCompare")]
	public sealed class GameStateCompare : Calculator
	{
		[SerializeField]
		GameState state;

		[SerializeField]
		OutputSlotBool result;
		
		[Inject]
		IGameState gameState;

		public override void OnCalculate()
		{
			result.SetValue(gameState.Current.Value == state);
		}
	}
}
