/*
 * Switches the snowball's rigidbody and sphere collider between three physical modes (resting,
 * blown off and player-controlled) by setting the object's layer, drag, angular drag, friction and
 * bounciness from the injected parameters.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// Snowballの物理設定の操作クラス
	/// </summary>
	public class SnowBallPhysics : MonoBehaviour
	{
		[SerializeField]
		private Rigidbody rigidBody;
		[SerializeField]
		private SphereCollider sphereCollider;
		[Inject]
		private ISnowBallParameters parameters;

		public void SetDefault()
		{
			// Same layer as SetPlayable; only SetBrowOff moves the ball to the other layer.
			gameObject.layer = LayerMask.NameToLayer("SnowBall");

			rigidBody.drag = parameters.DefaultDrag;
			rigidBody.angularDrag = parameters.DefaultAngularDrag;
			// Reading collider.material gives this collider its own material instance, so these
			// writes do not touch other objects sharing the asset.
			sphereCollider.material.staticFriction = parameters.DefaultFriction;
			sphereCollider.material.dynamicFriction = parameters.DefaultFriction;
			sphereCollider.material.frictionCombine = parameters.DefaultFrictionCombine;

			sphereCollider.material.bounciness = 0f;
			sphereCollider.material.bounceCombine = PhysicMaterialCombine.Average; 
		}

		/// <summary>
		/// isTrigger is only ever set here, so the value passed stays in effect after a later
		/// SetDefault or SetPlayable.
		/// </summary>
		public void SetBrowOff(bool isTrigger)
		{
			gameObject.layer = LayerMask.NameToLayer("PenetrationBall");

			rigidBody.drag = parameters.BrowOffDrag;
			rigidBody.angularDrag = parameters.BrowOffAngularDrag;
			sphereCollider.material.staticFriction = parameters.BrowOffFriction;
			sphereCollider.material.dynamicFriction = parameters.BrowOffFriction;
			sphereCollider.material.frictionCombine = parameters.BrowOffFrictionCombine;
			
			sphereCollider.material.bounciness = 0.5f;
			sphereCollider.material.bounceCombine = PhysicMaterialCombine.Average;

			sphereCollider.isTrigger = isTrigger;
		}

		/// <summary>
		/// Leaves the friction and bounce combine modes and isTrigger as the previous mode set
		/// them.
		/// </summary>
		public void SetPlayable()
		{
			gameObject.layer = LayerMask.NameToLayer("SnowBall");

			rigidBody.drag = parameters.PlayableDrag;
			rigidBody.angularDrag = parameters.PlayableAngularDrag;
			sphereCollider.material.staticFriction = parameters.PlayableFriction;
			sphereCollider.material.dynamicFriction = parameters.PlayableFriction;

			sphereCollider.material.bounciness = 0.5f;
		}
	}
}
