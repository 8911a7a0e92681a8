/*
 * Focuses only the nearest IFocusable touching this trigger on each physics step. FixedUpdate
 * unfocuses and empties the list, and OnTriggerStay refills it during the physics pass. A
 * coroutine that resumes after that pass then focuses the closest candidate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
	public class PlayerFocusObjectTrigger : MonoBehaviour
	{
		#region Method
		private void FixedUpdate()
		{
			foreach (var focusable in focusableList)
			{
				focusable.SetFocus(false);
			}

			focusableList.Clear();
		}

		private void OnTriggerStay(Collider other)
		{
			if (!other.gameObject.TryGetComponent<IFocusable>(out var focusable))
			{ return; }

			// A focusable with several colliders in the trigger can be added more than once; the
			// nearest search is unaffected.
			focusableList.Add(focusable);
		}

		private void OnEnable()
		{
			StartCoroutine(LateFixedUpdate());
		}

		private IEnumerator LateFixedUpdate()
		{
			var waiter = new WaitForFixedUpdate();

			while (true)
			{
				yield return waiter;

				var pos = transform.position;
				// Heights are zeroed on both points, so distance is measured on the horizontal
				// plane only.
				pos.y = 0;

				IFocusable closestFocusable = null;
				float closestSqr = float.MaxValue;
				foreach (var focusable in focusableList)
				{
					var _pos = focusable.FieldObject.transform.position;
					_pos.y = 0;

					var sqr = (_pos - pos).sqrMagnitude;
					if (sqr < closestSqr)
					{
						closestSqr = sqr;
						closestFocusable = focusable;
					}
				}

				// With no candidates this step, nothing is focused, since FixedUpdate already
				// cleared the old focus.
				closestFocusable?.SetFocus(true);
			}
		}
		#endregion

		List<IFocusable> focusableList = new List<IFocusable>();
	}
}
