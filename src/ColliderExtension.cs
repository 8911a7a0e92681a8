using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gardador.SBW
{
	public static class ColliderExtension
	{
		public static IEnumerable<T> GetAreaComponents<T>( this BoxCollider boxCollider, LayerMask mask, QueryTriggerInteraction query )
		{
			// The centre offset is transformed with the collider's scale and rotation to get the
			// world centre.
			var center	= boxCollider.transform.position + boxCollider.transform.TransformVector( boxCollider.center );
			// Half extents in world units; for size 2 and scale 3 this is 3.
			var harfExtents	= Vector3.Scale( boxCollider.size, boxCollider.transform.lossyScale ) / 2.0f;
			var rotation = boxCollider.transform.rotation;

			var colliders = Physics.OverlapBox( center, harfExtents, rotation, mask, query );
			// Lazy: GetComponent runs at enumeration, and colliders without a T are dropped.
			return colliders
				.Select( x => x.GetComponent<T>() )
				.Where( x => x != null );
		}

		public static IEnumerable<T> GetAreaComponentsNonAlloc<T>( this BoxCollider boxCollider, in Collider[] colliders, LayerMask mask, QueryTriggerInteraction query )
		{
			var center			= boxCollider.transform.position + boxCollider.transform.TransformVector( boxCollider.center );
			var harfExtents		= Vector3.Scale( boxCollider.size, boxCollider.transform.lossyScale ) / 2.0f;
			var rotation		= boxCollider.transform.rotation;

			var hitCount = Physics.OverlapBoxNonAlloc( center, harfExtents, colliders, rotation, mask, query );

			// Only the first hitCount slots are current; the rest still hold results from earlier
			// calls. Hits past the array length are lost.
			return colliders
					.Where		( ( x, index ) => index < hitCount )
					.Select		( x => x.GetComponent<T>() )
					.Where		( x => x != null );
		}

		public static IEnumerable<T> GetAreaComponents<T>( this SphereCollider sphereCollider, LayerMask mask, QueryTriggerInteraction query )
		{
			var center = sphereCollider.transform.position + sphereCollider.transform.TransformVector( sphereCollider.center );
			// The radius is scaled by x only, so for scale (1,2,1) a radius of 1 stays 1.
			var radius = sphereCollider.radius * sphereCollider.transform.lossyScale.x;

			var colliders = Physics.OverlapSphere( center, radius, mask, query );
			return colliders
				.Select( x => x.GetComponent<T>() )
				.Where( x => x != null );
		}

		public static IEnumerable<T> GetAreaComponentsNonAlloc<T>( this SphereCollider sphereCollider, in Collider[] colliders, LayerMask mask, QueryTriggerInteraction query )
		{
			var center = sphereCollider.transform.position + sphereCollider.transform.TransformVector( sphereCollider.center );
			var radius = sphereCollider.radius * sphereCollider.transform.lossyScale.x;

			var hitCount = Physics.OverlapSphereNonAlloc( center, radius, colliders, mask, query );

			return colliders
				.Where( ( x, index ) => index < hitCount )
				.Select( x => x.GetComponent<T>() )
				.Where( x => x != null );
		}

		public static IEnumerable<T> GetAreaComponents<T>( this CapsuleCollider capsuleCollider, LayerMask mask, QueryTriggerInteraction query )
		{
			// The end points are placed from the transform's up axis and ignore the collider's
			// centre and direction; the radius is not scaled.
			var point0	= capsuleCollider.transform.position + capsuleCollider.transform.TransformVector( Vector3.up		* capsuleCollider.height / 2.0f );
			var point1	= capsuleCollider.transform.position + capsuleCollider.transform.TransformVector( Vector3.down	* capsuleCollider.height / 2.0f );

			var colliders = Physics.OverlapCapsule( point0, point1, capsuleCollider.radius, mask, query );
			return colliders
				.Select( x => x.GetComponent<T>() )
				.Where( x => x != null );
		}

		public static IEnumerable<T> GetAreaComponentsNonAlloc<T>( this CapsuleCollider capsuleCollider, in Collider[] colliders, LayerMask mask, QueryTriggerInteraction query )
		{
			// The centre offset is added in world space without rotation or scale, unlike the box
			// and sphere versions.
			var center = capsuleCollider.transform.position + capsuleCollider.center;
			var point0	= center + capsuleCollider.transform.TransformVector( Vector3.up	* capsuleCollider.height / 2.0f );
			var point1	= center + capsuleCollider.transform.TransformVector( Vector3.down	* capsuleCollider.height / 2.0f );

			var hitCount = Physics.OverlapCapsuleNonAlloc( point0, point1, capsuleCollider.radius, colliders, mask, query );

			return colliders
					.Where		( ( x, index ) => index < hitCount )
					.Select		( x => x.GetComponent<T>() )
					.Where		( x => x != null );
		}
	}
}
