/*
 * Creates snowballs through the injection container and tracks the living ones; each ball leaves
 * the list when destroyed. When an area finishes, every tracked ball is melted with false, while
 * MeltAll passes true; both then clear the list.
 */
using DG.Tweening;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	public class SnowBallSpawner : MonoBehaviour, ISnowBallSpawner, ISnowBallList
	{
		[SerializeField]
		private SnowBall snowBallPrefab;
		[Inject]
		private IAreaSequenceEvent areaSequenceEvent;
		[Inject]
		private DiContainer container;

		public List<SnowBall> BallList => ballList;

		List<SnowBall> ballList = new List<SnowBall>();

		public SnowBall Spawn(Vector3 pos, Quaternion rotation, float powerOfResistance)
		{
			// Going through the container injects the prefab's dependencies.
			var snowBall = container.InstantiatePrefabForComponent<SnowBall>(snowBallPrefab, pos, rotation, transform);
			snowBall.transform.localScale = Vector3.one * 0.01f;
			// Grows from 1% to full scale in 0.2 s; the link kills the tween along with the ball.
			snowBall.transform.DOScale(Vector3.one, 0.2f).SetLink(snowBall.gameObject);

			snowBall.Condition.SetPowerOfResistance(powerOfResistance);

			ballList.Add(snowBall);

			snowBall.OnDestroyAsObservable()
				.TakeUntilDestroy(this)
				.Subscribe(_ =>
				{
					ballList.Remove(snowBall);
				});

			return snowBall;
		}

		public void MeltAll()
		{
			foreach (var ball in ballList)
			{
				ball?.Breaker?.Melt(true);
			}

			ballList.Clear();
		}

		void Start()
		{
			areaSequenceEvent.OnAreaFinished
				.TakeUntilDestroy(this)
				.Subscribe(_ =>
				{
					DestroyAllSnowBalls();
				});
		}

		void DestroyAllSnowBalls()
		{
			foreach (var ball in ballList)
			{
				ball?.Breaker?.Melt(false);
			}

			ballList.Clear();
		}

		void OnDestroy()
		{
			container = null;
		}
	}
}
