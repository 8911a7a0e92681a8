/*
 * Plays a footstep sound each time a child animation event receiver sends the text "FootSteps".
 * Update polls until that receiver exists and then subscribes once, and OnDestroy disposes the
 * subscription.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
	public class PlayerFootstepsPlayer : MonoBehaviour
	{
		#region Serialized Field
		[SerializeField]
		private SoundEffectUnit soundUnit;
		#endregion

		#region Field
		AnimationEventReciever eventReciever;

		readonly CompositeDisposable disposables = new CompositeDisposable();
		#endregion

		#region Method
		private void Update()
		{
			// Once a receiver is found, this returns early, so the subscription is made only once.
			if (eventReciever != null)
			{ return; }

			eventReciever = GetComponentInChildren<AnimationEventReciever>();
			if (eventReciever == null)
			{ return; }

			disposables.Clear();
			eventReciever.OnTextRecieved
				.Where(id => id == "FootSteps")
				.Subscribe(_ => soundUnit.PlaySoundAndForget())
				.AddTo(disposables);
		}

		private void OnDestroy()
		{
			disposables.Dispose();
		}
		#endregion
	}
}
