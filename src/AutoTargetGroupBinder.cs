/*
 * Fills a Cinemachine target group whenever the area becomes playable. Each living player and
 * every enemy is added with the weight and radius from its inspector settings.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
	public class AutoTargetGroupBinder : MonoBehaviour
	{
		[System.Serializable]
		public class TargetGroupSettings
		{
			public float Weight => weight;
			public float Radius => radius;

			[SerializeField] float weight = 1;
			[SerializeField] float radius = 1;
		}

		[SerializeField] TargetGroupSettings playerTargetGroupSettings;
		[SerializeField] TargetGroupSettings enemyTargetGroupSettings;

		[SerializeField] CinemachineTargetGroup targetGroup;

		[Inject] IEnemyList enemyList;

		[Inject] IPlayerList playerList;
		[Inject] IAreaSequenceEvent areaSequenceEvent;

		void Start()
		{
			// The subscription lasts until this object is destroyed, and members are added on
			// every emission of OnAreaPlayable.
			areaSequenceEvent.OnAreaPlayable
				.TakeUntilDestroy(this)
				.Subscribe(_ =>
				{
					foreach (var player in playerList.Players)
					{
						var weight = playerTargetGroupSettings.Weight;
						var radius = playerTargetGroupSettings.Radius;
						// Dead players are left out of the group.
						if (!player.Condition.IsDead)
						{
							targetGroup.AddMember(player.Transform, weight, radius);
						}
					}

					foreach (var enemy in enemyList.List)
					{
						var weight = enemyTargetGroupSettings.Weight;
						var radius = enemyTargetGroupSettings.Radius;
						// An enemy carrying an IBossEnemyCameraTarget component is framed by that
						// component's CameraTarget transform instead of its own transform.
						if (enemy.TryGetComponent(out IBossEnemyCameraTarget bossEnemyTarget))
						{
							targetGroup.AddMember(bossEnemyTarget.CameraTarget, weight, radius);
						}
						else
						{
							targetGroup.AddMember(enemy.gameObject.transform, weight, radius);
						}
					}
				});
		}
	}
}
