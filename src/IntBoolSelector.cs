/*
 * Calculator that picks one of two integer inputs using a bool, like a ternary. With values 5 and
 * 9, a true condition gives 5 and a false one gives 9.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("Int/Int.BoolSelector")]
	[BehaviourTitle("Int.BoolSelector")]
	public class IntBoolSelector : Calculator
	{
		[SerializeField]
		FlexibleBool	condition	= new FlexibleBool();

		[SerializeField]
		FlexibleInt		valueTrue	= new FlexibleInt();

		[SerializeField]
		FlexibleInt		valueFalse	= new FlexibleInt();
		
		[SerializeField]
		OutputSlotInt	output		= new OutputSlotInt();

		
		public override void OnCalculate()
		{
			output.SetValue( condition.value ? valueTrue.value : valueFalse.value );
		}
	}
}
