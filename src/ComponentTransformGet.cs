/*
 * Calculator that outputs the Transform of the configured component, read again on each
 * calculation.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/ComponentTransformGet")]
	public class ComponentTransformGet : Calculator
	{
		[SerializeField]
		FlexibleComponent	component;

		[SerializeField]
		OutputSlotTransform	outputTransform;


		public override void OnCalculate()
		{
			outputTransform.SetValue( component.value.transform );
		}
	}

}
