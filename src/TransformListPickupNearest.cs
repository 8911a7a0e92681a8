/*
 * Calculator that outputs the transform in the list nearest to the given position, comparing
 * squared distances.
 */
using System.Collections.Generic;
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	public class TransformListPickupNearest : Calculator
	{
		[SerializeField]
		FlexibleVector3 position;

		[SerializeField]
		FlexibleField<IList<Transform>> transformList;

		[SerializeField]
		OutputSlot<Transform>	nearestTransform;


		public override void OnCalculate()
		{
			var transformList = this.transformList.value;
			// A null list returns without touching the output slot.
			if ( transformList == null )
			{
				return;
			}

			var pos = this.position.value;

			// Starting at float.MaxValue lets any real entry win. An empty or all-null list
			// outputs null.
			float   sqrDistance = float.MaxValue;
			Transform nearest = null;

			foreach( var t in transformList )
			{
				if ( t == null ) continue;
				var v = t.position - pos;
				var d = v.sqrMagnitude;
				if ( d < sqrDistance )
				{
					nearest = t;
					sqrDistance = d;
				}
			}

			nearestTransform.SetValue( nearest );
		}
	}

}
