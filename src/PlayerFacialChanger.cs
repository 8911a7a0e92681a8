/*
 * Plays facial animations driven by animation events: every object the receiver sends that is an
 * ITransition is played on the facial Animancer component, unless that transition is already
 * playing.
 */
using Animancer;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
	public class PlayerFacialChanger : MonoBehaviour
	{
		#region Serialized Field
		[SerializeField]
		private AnimancerComponent facialAnimator;

		[SerializeField]
		private AnimationEventReciever motionEventReciever;
		#endregion

		#region MonoBehaviour
		private void Start()
		{
			// With either reference unassigned, nothing is subscribed and the component does
			// nothing.
			if (facialAnimator == null || motionEventReciever == null)
			{ return; }

			motionEventReciever.OnObjectRecieved
				.TakeUntilDestroy(this)
				.Where(obj => (obj as ITransition) != null)
				.Select(obj => obj as ITransition)
				.Subscribe(transition =>
				{
					if (facialAnimator.IsPlaying(transition) == false)
					{
						facialAnimator.Play(transition);
					}
				});
		}
		#endregion
	}
}
