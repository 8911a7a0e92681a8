/*
 * Extension methods that find every component of type T on the colliders overlapping a box, sphere
 * or capsule collider's current world shape. Each shape has an allocating version and a NonAlloc
 * version that fills a caller-supplied buffer. Both build the shape's world centre and size from
 * the transform's position, rotation and lossy scale, then run the matching Physics overlap query.
 * They map each hit to GetComponent<T> and drop the misses. The results are lazy LINQ sequences.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gardador.SBW
{
	public static class ColliderExtension
	{
		public static IEnumerable<T> GetAreaComponents<T>( this BoxCollider boxCollider, LayerMask mask, QueryTriggerInteraction query )
		{
			// TransformVector applies the transform's rotation and scale to the local centre
			// offset, so a scaled or rotated object still queries at the collider's real centre.
			var center	= boxCollider.transform.position + boxCollider.transform.TransformVector( boxCollider.center );
			// The size is scaled per axis and halved. For example, size (1,2,1) with lossy scale
			// (2,1,1) gives half extents (1,1,0.5).
			var harfExtents	= Vector3.Scale( boxCollider.size, boxCollider.transform.lossyScale ) / 2.0f;
			var rotation = boxCollider.transform.rotation;

			var colliders = Physics.OverlapBox( center, harfExtents, rotation, mask, query );
			return colliders
				.Select( x => x.GetComponent<T>() )
				.Where( x => x != null );
		}

		public static IEnumerable<T> GetAreaComponentsNonAlloc<T>( this BoxCollider boxCollider, in Collider[] colliders, LayerMask mask, QueryTriggerInteraction query )
		{
			var center			= boxCollider.transform.position + boxCollider.transform.TransformVector( boxCollider.center );
			var harfExtents		= Vector3.Scale( boxCollider.size, boxCollider.transform.lossyScale ) / 2.0f;
			var rotation		= boxCollider.transform.rotation;

			// The return value is capped by the buffer length, so a small buffer silently drops
			// extra overlaps.
			var hitCount = Physics.OverlapBoxNonAlloc( center, harfExtents, colliders, rotation, mask, query );

			// Entries past hitCount can hold colliders left from earlier queries, so only the
			// first hitCount are used. The query is deferred, so consume the result before the
			// buffer is reused.
			return colliders
					.Where		( ( x, index ) => index < hitCount )
					.Select		( x => x.GetComponent<T>() )
					.Where		( x => x != null );
		}

		public static IEnumerable<T> GetAreaComponents<T>( this SphereCollider sphereCollider, LayerMask mask, QueryTriggerInteraction query )
		{
			var center = sphereCollider.transform.position + sphereCollider.transform.TransformVector( sphereCollider.center );
			// Only the x component of the lossy scale is applied. For example, radius 0.5 with
			// scale (2,4,1) queries a radius of 1.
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
			// GetWorldCapsule is shared with the NonAlloc version so both query the same capsule.
			GetWorldCapsule( capsuleCollider, out var point0, out var point1, out var radius );

			var colliders = Physics.OverlapCapsule( point0, point1, radius, mask, query );
			return colliders
				.Select( x => x.GetComponent<T>() )
				.Where( x => x != null );
		}

		public static IEnumerable<T> GetAreaComponentsNonAlloc<T>( this CapsuleCollider capsuleCollider, in Collider[] colliders, LayerMask mask, QueryTriggerInteraction query )
		{
			GetWorldCapsule( capsuleCollider, out var point0, out var point1, out var radius );

			var hitCount = Physics.OverlapCapsuleNonAlloc( point0, point1, radius, colliders, mask, query );

			return colliders
					.Where		( ( x, index ) => index < hitCount )
					.Select		( x => x.GetComponent<T>() )
					.Where		( x => x != null );
		}

		// The end points are the world centres of the cap spheres along the collider's direction,
		// with the centre offset transformed by the collider's scale and rotation like the box and
		// sphere versions; the radius is scaled by the largest of the other two axes.
		private static void GetWorldCapsule( CapsuleCollider capsuleCollider, out Vector3 point0, out Vector3 point1, out float radius )
		{
			var center		= capsuleCollider.transform.position + capsuleCollider.transform.TransformVector( capsuleCollider.center );
			var axis		= capsuleCollider.direction == 0 ? Vector3.right : capsuleCollider.direction == 2 ? Vector3.forward : Vector3.up;
			var scale		= capsuleCollider.transform.lossyScale;
			// Absolute values keep a mirrored (negative) scale from shrinking or flipping the
			// radius and length.
			var absScale	= new Vector3( Mathf.Abs( scale.x ), Mathf.Abs( scale.y ), Mathf.Abs( scale.z ) );
			var radial		= Vector3.Scale( Vector3.one - axis, absScale );
			// With direction 1 (Y), radius 0.5 and scale (2,3,1), radial is (2,0,1), so the radius
			// becomes 0.5 × 2 = 1.
			radius		= capsuleCollider.radius * Mathf.Max( radial.x, radial.y, radial.z );
			// Continuing that example with height 2, the half length is 2 × 3 / 2 − 1 = 2. It is
			// clamped at zero when the caps would overlap, which makes the capsule a sphere.
			var halfLength	= Mathf.Max( capsuleCollider.height * Vector3.Dot( axis, absScale ) / 2.0f - radius, 0.0f );
			var offset		= capsuleCollider.transform.rotation * axis * halfLength;
			point0	= center + offset;
			point1	= center - offset;
		}
	}
}
