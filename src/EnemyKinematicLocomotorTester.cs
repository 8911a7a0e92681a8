/*
 * Debug harness for an EnemyLocomotor. It shows the locomotor's state labels and buttons that
 * start or stop forced movement, freezing, rotation and all locomotion. It can start a behaviour
 * tree that was spawned paused under this object. In the Scene view it draws a downward
 * capsule-cast probe and, in play mode, the nearest ground point to the target.
 */
using Arbor.BehaviourTree;
using UnityEngine;

namespace Gardador.SBW
{
	public class EnemyKinematicLocomotorTester : MonoBehaviour
	{
		[SerializeField]
		EnemyLocomotor locomotor;
		[SerializeField]
		Collider bodyCollider;
		[SerializeField]
		Transform target;
		[SerializeField]
		Transform lookTarget;
		[SerializeField]
		Vector3 force = new Vector3( 10.0f, 10.0f, 0.0f );

		[SerializeField]
		BehaviourTree testBehaviourPrefab;
		BehaviourTree behaviourTree;


		void Start()
		{
			// The tree is spawned paused and only plays when the GUI button is pressed.
			behaviourTree = CreateBehaviourTree( testBehaviourPrefab );
		}

		void OnGUI()
		{
			GUILayout.Label( $"Freezing {locomotor.Freezing} CanMove {locomotor.CanMove}" );
			GUILayout.Label( $"Velocity {locomotor.Velocity}" );
			GUILayout.Label( $"Grounded {locomotor.Grounded}" );
			if( GUILayout.Button( "Start ExternalForce" ) )
			{
				locomotor.RigidbodyForceMoveStart( force, true, true );
			}

			if( GUILayout.Button( "Stop ExternalForce" ) )
			{
				locomotor.RigidbodyForceMoveStop();
			}

			if( GUILayout.Button( "Start Freeze" ) )
			{
				locomotor.StartFreeze();
			}

			if( GUILayout.Button( "Stop Freeze" ) )
			{
				locomotor.StopFreeze();
			}

			if( GUILayout.Button( "Stop Look" ) )
			{
				locomotor.StopRotate();
			}

			if( GUILayout.Button( "StopAllLocomotionBehavior" ) )
			{
				locomotor.StopAllLocomotionBehavior();
			}

			if( GUILayout.Button( "Start BehaviourTree" ) )
			{
				// Play is skipped while already playing, so repeated presses do nothing.
				if( behaviourTree != null && behaviourTree.playState != Arbor.PlayState.Playing )
				{
					behaviourTree.Play();
				}
			}
		}

		void OnDrawGizmos()
		{
			var position = transform.position;
			var capsule = bodyCollider as CapsuleCollider;
			if( capsule != null )
			{
				var radius = capsule.radius;
				// The probe starts one radius above the object's position and casts 0.1 past that
				// radius. A red sphere marks the hit.
				position.y += radius;
				Gizmos.color = Color.green;
				Gizmos.DrawSphere( position, 0.1f );

				if( locomotor.CapsuleCast( position, Vector3.down, out RaycastHit hitInfo, radius + 0.1f ) )
				{
					Gizmos.color = Color.red;
					Gizmos.DrawSphere( hitInfo.point, 0.1f );
				}
			}

			// The nearest-ground lookup runs only in play mode.
			if( !Application.isPlaying )
			{
				return;
			}
			
			var localTargetPosition = locomotor.GetNearestGround( target.position );
			Gizmos.color = Color.red;
			Gizmos.DrawSphere( localTargetPosition, 0.1f );
		}

		public BehaviourTree CreateBehaviourTree( BehaviourTree prefab )
		{
			if( prefab == null )
			{
				return null;
			}

			var instance = Instantiate( prefab, this.transform );
			// Turning off playOnStart keeps the instance idle until Play is called explicitly.
			instance.playOnStart = false;
			return instance;
		}
	}
}
