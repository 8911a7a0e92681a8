/*
 * Each physics step, the object rotates toward a rotation that keeps only its current yaw. Pitch
 * and roll are levelled out gradually, and the GUI shows the Euler angles. Gizmos draw the current
 * forward direction and the target forward direction.
 */
using UnityEngine;

namespace Gardador.SBW
{
	public class EnemyRotationTest : MonoBehaviour
	{

		Vector3		axis       = new Vector3();
		float		speed      = 10.0f;
		Quaternion	targetRotation;

		void OnGUI()
		{
			var currentRotation	= transform.rotation;
			var currentVector	= currentRotation	* Vector3.forward;
			var euler			= currentRotation.eulerAngles;
			GUILayout.Label( $"angle {euler}" );
		}
		
		void FixedUpdate()
		{
			var currentRotation	= transform.rotation;
			var currentVector	= currentRotation	* Vector3.forward;

			// クオータニオンを角度から求める
			var euler = currentRotation.eulerAngles;
			targetRotation = Quaternion.Euler( 0.0f, euler.y, 0.0f );

			// The step is limited to speed × fixedDeltaTime degrees. For example, 10 × 0.02 allows
			// 0.2° per step.
			transform.rotation = Quaternion.RotateTowards( currentRotation, targetRotation, speed * Time.fixedDeltaTime );
		}

		void OnDrawGizmos()
		{
			// 現在の向きを表示
			Gizmos.color = Color.green;
			var rotation = transform.rotation;
			Gizmos.DrawLine( transform.position, transform.position + transform.forward );

			// 目標方向を表示
			Vector3 forward = targetRotation * Vector3.forward;
			Gizmos.DrawLine( transform.position, transform.position + forward );
		}
	}
}
