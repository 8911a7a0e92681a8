/*
 * Inspector settings for camera look: an inversion flag and a look range for each axis, plus a
 * smoothing rate, all read by StageCameraRotator.
 */
using UnityEngine;

namespace Gardador.SBW
{
	[System.Serializable]
	public class StageCameraLookAreaSettings
	{
		public bool IsInverseHorizontalCameraLook => isInverseHorizontalCameraLook;
		public bool IsInverseVerticalCameraLook => isInverseVerticalCameraLook;

		/// <summary>
		/// Look ranges are in degrees per unit of input, so an input of 1 turns the camera by the
		/// full range.
		/// </summary>
		public float HorizontalCameraLookRange => horizontalCameraLookRange;
		public float VerticalCameraLookRange => verticalCameraLookRange;

		/// <summary>
		/// Rate for exponential smoothing; larger values reach the target offset and angle faster.
		/// </summary>
		public float LookRotationSmooth => lookRotationSmooth;

		///<summary>
		/// 入力の縦横方向のカメラ感度
		///</summary>
		public float HorizontalInputSign => isInverseHorizontalCameraLook ? -1f : 1f;
		///<summary>
		/// 入力の縦横方向のカメラ感度
		///</summary>
		public float VerticalInputSign => isInverseVerticalCameraLook ? -1f : 1f;

		[SerializeField] bool isInverseHorizontalCameraLook;
		[SerializeField] float horizontalCameraLookRange;
		[SerializeField] bool isInverseVerticalCameraLook;
		[SerializeField] float verticalCameraLookRange;

		[SerializeField] float lookRotationSmooth;
	}
}
