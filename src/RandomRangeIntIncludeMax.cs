/*
 * Calculator that outputs a random integer from min to includeMax, with both ends included. The +1
 * offsets Random.Range's exclusive integer maximum, so min 1 and includeMax 3 draw 1, 2 or 3.
 */
using System;

using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("Random/Random.RangeIntIncludeMax")]
	[BehaviourTitle("Random.RangeIntIncludeMax")]
	public class RandomRangeIntIncludeMax : Calculator
	{
		[SerializeField]
		FlexibleInt	min	= new FlexibleInt( 0 );
		
		[SerializeField]
		FlexibleInt	includeMax	= new FlexibleInt( 0 );
		
		[SerializeField]
		OutputSlotInt	output		= new OutputSlotInt();

		
		/// <summary>
		/// Reporting dirty every time makes Arbor recalculate on each read, so every consumer gets
		/// a new draw.
		/// </summary>
		public override bool OnCheckDirty()
		{
			return true;
		}
		
		public override void OnCalculate()
		{
			output.SetValue( UnityEngine.Random.Range( min.value, includeMax.value + 1 ) );
		}
	}
}
