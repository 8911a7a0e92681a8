/*
 * Calculator that finds the injected player closest to this node's transform and outputs that
 * player's follow point, not its position.
 */
using UnityEngine;
using UniRx;
using Zenject;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("Enemy/NearestPlayer.Get")]
	[BehaviourTitle("NearestPlayer.Get")]
	public class NearestPlayerGetCalculator : Calculator
	{
		[SerializeField]
		OutputSlotTransform		nearestPlayer;

		[Inject]
		IPlayerList				playerList;


		public override void OnCalculate()
		{
			IPlayer nearestPlayer = null;
			float   minDistanceSqr = 0f;
			
			foreach ( var player in playerList.Players )
			{
				var v = player.Position - transform.position;

				var distanceSqr = v.sqrMagnitude;
				// The null check accepts the first player outright. After that, only a strictly
				// closer player replaces it, so ties keep the earlier one.
				if ( nearestPlayer == null || distanceSqr < minDistanceSqr )
				{
					nearestPlayer = player;
					minDistanceSqr = distanceSqr;
				}
			}

			// When there are no players, the output slot is left unchanged.
			if ( nearestPlayer != null )
			{
				this.nearestPlayer.SetValue( nearestPlayer.FollowPoint );
			}
		}
	}
}
