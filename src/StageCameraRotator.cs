/*
 * Turns a look input into camera rotation for any number of Cinemachine virtual cameras, each
 * moved relative to the pose it had when it was added. Update flips the input according to the
 * inversion settings and passes it to every TargetCondition. Each TargetCondition rotates its
 * default follow offset and local angles by the input scaled to the look range, and eases toward
 * that target each frame. Dispose releases the settings and the camera references.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

namespace Gardador.SBW
{
	public class StageCameraRotator : IDisposable
	{
		public class TargetCondition : IDisposable
		{
			public CinemachineVirtualCamera Target { get; private set; }
			public CinemachineCustomFramingTransposer Transposer { get; private set; }

			public Vector3 DefaultFixedCameraFollowOffset { get; private set; }
			public Vector3 DefaultFixedCameraLocalEuler { get; private set; }

			public Vector3 CurrentCamereaFollowOffset { get; private set; }
			public float CurrentHorizontalDegree { get; private set; }
			public float CurrentVerticalDegree { get; private set; }

			StageCameraLookAreaSettings settins;

			public TargetCondition(CinemachineVirtualCamera target, StageCameraLookAreaSettings settings)
			{
				this.Target = target;
				// The camera must carry a CinemachineCustomFramingTransposer, because its tracked
				// offset is read here and written on each update.
				this.Transposer = target.GetCinemachineComponent<CinemachineCustomFramingTransposer>();
				DefaultFixedCameraFollowOffset = Transposer.m_TrackedObjectOffset;
				DefaultFixedCameraLocalEuler = target.transform.localRotation.eulerAngles;
				CurrentCamereaFollowOffset = DefaultFixedCameraFollowOffset;
				this.settins = settings;
			}			

			public void UpdateCondition(Vector2 input, float deltaTime)
			{
				// Example: a look range of 30 and an input x of 0.5 give a target of 15 degrees
				// around the world up axis.
				var horizontalInputDegree = settins.HorizontalCameraLookRange * input.x;
				var verticalInputDegree = settins.VerticalCameraLookRange * input.y;

				var horizontalDiffOfsetPos = (Quaternion.AngleAxis(horizontalInputDegree, Vector3.up) * DefaultFixedCameraFollowOffset) - DefaultFixedCameraFollowOffset;
				var verticalDiffOffsetPos = (Quaternion.AngleAxis(verticalInputDegree, Vector3.right) * DefaultFixedCameraFollowOffset) - DefaultFixedCameraFollowOffset;

				// The two rotated offsets are combined by adding their differences from the
				// default, so zero input gives back the default offset.
				var lookOffsetPos = DefaultFixedCameraFollowOffset + horizontalDiffOfsetPos + verticalDiffOffsetPos;

				// The blend factor 1 - exp(-smooth * Time.deltaTime) eases at a pace independent
				// of frame rate; with smooth 10 and a frame of 0.016 it covers about 0.15 of the
				// remaining gap.
				CurrentCamereaFollowOffset = Vector3.Lerp(CurrentCamereaFollowOffset, lookOffsetPos, 1 - Mathf.Exp(-settins.LookRotationSmooth * Time.deltaTime));
				Transposer.m_TrackedObjectOffset = CurrentCamereaFollowOffset;

				CurrentHorizontalDegree = Mathf.Lerp(CurrentHorizontalDegree, horizontalInputDegree, 1 - Mathf.Exp(-settins.LookRotationSmooth * Time.deltaTime));
				CurrentVerticalDegree = Mathf.Lerp(CurrentVerticalDegree, verticalInputDegree, 1 - Mathf.Exp(-settins.LookRotationSmooth * Time.deltaTime));

				var targetEuler = Target.transform.localRotation.eulerAngles;
				// Pitch and yaw are written as offsets from the starting local angles, and roll is
				// kept from the current rotation.
				targetEuler.x = CurrentVerticalDegree + DefaultFixedCameraLocalEuler.x;
				targetEuler.y = CurrentHorizontalDegree + DefaultFixedCameraLocalEuler.y;
				Target.transform.localRotation = Quaternion.Euler(targetEuler);
			}

			public void Dispose()
			{
				Target = null;
				Transposer = null;
			}
		}

		StageCameraLookAreaSettings settings;
		List<TargetCondition> conditions;

		public StageCameraRotator(StageCameraLookAreaSettings settings)
		{
			this.settings = settings;
			conditions = new List<TargetCondition>();
		}

		public void Add(CinemachineVirtualCamera camera)
		{
			conditions.Add(new TargetCondition(camera, settings));
		}

		public void Update(Vector2 inputValue, float deltaTime)
		{
			var input = new Vector2(inputValue.x * settings.HorizontalInputSign,
									inputValue.y * settings.VerticalInputSign);
			foreach (var condition in conditions)
			{
				condition.UpdateCondition(input, deltaTime);
			}
		}

		public void Dispose()
		{
			settings = null;
			foreach (var condition in conditions)
			{
				condition.Dispose();
			}
			conditions.Clear();
		}
	}
}
