/*
 * Drives a RichAI agent by hand for testing. Automatic movement is turned off at Start. The GUI
 * can request a search to the target, assign a path built directly, toggle isStopped, or toggle
 * stepping the movement each physics step. The GUI also shows the agent's path and movement state
 * plus a downward ground raycast result. Gizmos draw the remaining path and the nearest graph
 * node. The endpoint of a directly built path is stored when the path completes.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Gardador.SBW
{
	public class RichAIAgentTester : MonoBehaviour
	{
		[SerializeField]
		Transform	target;
		[SerializeField]
		LayerMask	layerMask;

		string		hitName				= "";
		RichAI		ai;
		bool		aiMove;
		bool		isGrounded;

		NNConstraint nnConstraint = new NNConstraint();

		Vector3 lastPosition;

		List<Vector3> remainingPath = new List<Vector3>( 20 );

		void Start()
		{
			ai = GetComponent<RichAI>();
			var seeker = GetComponent<Seeker>();
			// The nearest-node query copies the seeker's tags and graph mask. distanceXZ measures
			// closeness in the horizontal plane only.
			nnConstraint.tags = seeker.traversableTags;
			nnConstraint.graphMask = seeker.graphMask;
			nnConstraint.distanceXZ = true;

			// 経路更新しない。（移動も当然しない）
			ai.canMove = false;
		}

		Vector3 GetNearestGround( Vector3 position )
		{
			var nearestNode = AstarPath.active.GetNearest( position, nnConstraint );
			return nearestNode.position;
		}

		void Update()
		{
		}
		
		
		void FixedUpdate()
		{
			if( aiMove )
			{
				// Movement runs only when aiMove is on. MovementUpdate computes the next pose and
				// FinalizeMovement applies it.
				ai.MovementUpdate( Time.fixedDeltaTime, out var nextPosition, out var nextRotation );
				ai.FinalizeMovement( nextPosition, nextRotation );
			}
			isGrounded = RaycastGrounded();
		}

		void OnGUI()
		{
			GUILayout.Label( "hitName " + hitName );
			GUILayout.Label( $"canMove {ai.canMove}" );
			GUILayout.Label( $"canSearch {ai.canSearch}" );
			GUILayout.Label( $"hasPath {ai.hasPath}" );
			GUILayout.Label( $"isStopped {ai.isStopped}" );
			GUILayout.Label( $"pathPending {ai.pathPending}" );
			GUILayout.Label( $"destination {ai.destination}" );
			GUILayout.Label( $"approachingPartEndpoint {ai.approachingPartEndpoint}" );
			GUILayout.Label( $"reachedDestination {ai.reachedDestination}" );
			GUILayout.Label( $"desiredVelocity {ai.desiredVelocity}" );
			GUILayout.Label( $"velocity {ai.velocity}" );
			GUILayout.Label( $"isGrounded {isGrounded}" );

			if( GUILayout.Button( "Start" ) )
			{
				ai.destination = target.position;
				ai.canSearch = true;
				// Enabling canSearch before SearchPath lets the agent pathfind to the destination
				// that was just set.
				ai.SearchPath();
			}

			if( GUILayout.Button( $"Toggle Move {aiMove}" ) )
			{
				aiMove = !aiMove;
			}

			if( GUILayout.Button( $"Toggle isStopped {ai.isStopped}" ) )
			{
				ai.isStopped = !ai.isStopped;
			}

			if( GUILayout.Button( "SetPath" ) )
			{
				// canSearch is turned off so automatic searches do not replace this path.
				// OnPathComplete stores its last point.
				var path = ABPath.Construct( ai.position, target.position, OnPathComplete );
				ai.canSearch = false;
				ai.SetPath( path );
			}
		}

		void OnDrawGizmos()
		{
			if( target == null )
			{
				return;
			}

			if( ai == null )
			{
				return;
			}

			// Each segment is raised one unit so the lines stay visible above the ground. The
			// stale flag is not used.
			ai.GetRemainingPath( remainingPath, out bool stale );
			for( int i = 0; i < remainingPath.Count - 1; i++ )
			{
				var start	= remainingPath[ i ];
				var end		= remainingPath[ i + 1 ];
				start	+= new Vector3( 0.0f, 1.0f, 0.0f );
				end		+= new Vector3( 0.0f, 1.0f, 0.0f );
				Debug.DrawLine( start, end, Color.red );
			}

			var nearestPosition = GetNearestGround( transform.position );
			Gizmos.color = Color.green;
			Gizmos.DrawSphere( nearestPosition, 0.1f );
		}

		void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere( lastPosition, 0.2f );
		}

		void OnPathComplete( Path p )
		{
			var lookPos = p.vectorPath[ p.vectorPath.Count - 1 ];
			lastPosition = lookPos;
		}

		bool RaycastGrounded()
		{
			// The ray starts 0.8 × 0.1 = 0.08 above the pivot and is 0.8 long, so it detects
			// ground up to 0.72 below the pivot on ai.groundMask, ignoring triggers.
			return Physics.Raycast( new Ray(transform.position + Vector3.up * 0.8f * 0.1f, -Vector3.up), out RaycastHit hit, 0.8f, ai.groundMask, QueryTriggerInteraction.Ignore );
		}
	}
}
