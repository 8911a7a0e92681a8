/*
 * Calculator that maps a Vector2 onto the XZ plane with a separate Y value: input (1, 2) with Y 5
 * gives (1, 5, 2).
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("Vector2/Vector2.ToVector3XZ")]
	[BehaviourTitle("Vector2.ToVector3XZ")]
	public class Vector2ToVector3XZCalculator : Calculator
	{
		[SerializeField]
		FlexibleVector2	_XZ = new FlexibleVector2();

		[SerializeField]
		FlexibleFloat		_Y = new FlexibleFloat();


		[SerializeField]
		OutputSlotVector3	_Vector3 = new OutputSlotVector3();


		public override void OnCalculate()
		{
			var xz = _XZ.value;
			_Vector3.SetValue( new Vector3(
				xz.x,
				_Y.value,
				xz.y
			) );
		}
	}
}
