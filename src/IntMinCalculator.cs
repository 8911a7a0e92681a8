/*
 * Calculator that outputs the smaller of two integer inputs. For example, 3 and -2 give -2, and
 * two equal inputs give that value.
 */
using System.Linq;
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("Int/Int.Min")]
	[BehaviourTitle("Int.Min")]
	public class IntMinCalculator : Calculator
	{
		[SerializeField]
		FlexibleInt	value1	= new FlexibleInt();

		[SerializeField]
		FlexibleInt	value2	= new FlexibleInt();
		
		[SerializeField]
		OutputSlotInt	result	= new OutputSlotInt();

		public override void OnCalculate()
		{
			result.SetValue( Mathf.Min( value1.value, value2.value ) );
		}
	}
}
