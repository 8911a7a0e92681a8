/*
 * Resizes the snowball when objects are wrapped or released. The size grows by a fixed step per
 * wrapped object, is clamped, and then drives the stored condition size, the model scale and the
 * collider radius.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// Snowballの大きさを処理するクラス
	/// </summary>
	public class SnowBallSizeApplyer : MonoBehaviour
	{
		[SerializeField]
		private GameObject model;
		[SerializeField]
		private SphereCollider sphereCollider;
		[SerializeField]
		private SnowBallWrapper wrapper;
		[SerializeField]
		private SnowBallConditionContainer conditionContainer;
		[Inject]
		private ISnowBallParameters parameters;
		private SnowBallCondition Condition => conditionContainer.Condition;

		void Start()
		{
			Observable.Merge(wrapper.OnAdded, wrapper.OnRemoved)
				.TakeUntilDestroy(this)
				.Subscribe(_ =>
				{
					// The first wrapped object adds nothing: default 1, step 0.5 and three objects
					// give 2.
					var sizeTo = parameters.DefaultSize + parameters.AddSizePerWrap * (wrapper.Wrapables.Count - 1);
					ApplySize(sizeTo);
				});

			ApplySize(parameters.DefaultSize);
		}

		private void ApplySize(float sizeTo)
		{
			// 大きさを設定する
			var current = Condition.Size;
			var clampedSize = Mathf.Clamp(sizeTo, parameters.MinSize, parameters.MaxSize);
			Condition.SetSize(clampedSize);
			// Half the size change is added upward, so growing from 1 to 2 lifts the ball by 0.5.
			var offset = Vector3.up * (clampedSize - current) / 2f;
			transform.position += offset;

			// Rotation(0,0,0)にしないとコライダーが浮く
			transform.rotation = Quaternion.identity;

			model.transform.localScale = new Vector3(clampedSize, clampedSize, clampedSize); 
			sphereCollider.radius = Condition.Radius;
		}
	}
}
