/*
 * Calculator that assembles a Vector3 from three separate float inputs, recomputed on each
 * calculation; X 1, Y 2 and Z 3 give (1, 2, 3).
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("Vector3/Vector3.SetXYZ")]
	[BehaviourTitle("Vector3.SetXYZ")]
	public sealed class Vector3SetXYZCalculator : Calculator
	{
		[SerializeField]
		FlexibleFloat		_X = new FlexibleFloat();

		[SerializeField]
		FlexibleFloat		_Y = new FlexibleFloat();

		[SerializeField]
		FlexibleFloat		_Z = new FlexibleFloat();


		[SerializeField]
		OutputSlotVector3	_Vector3 = new OutputSlotVector3();


		public override void OnCalculate()
		{
			_Vector3.SetValue( new Vector3(
				_X.value,
				_Y.value,
				_Z.value
			) );
		}
	}
}
