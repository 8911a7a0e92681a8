using UnityEngine;
using Arbor;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
	public class SoundGroupPlayNode : Arbor.BehaviourTree.Service
	{	
		[SerializeField]
		FlexibleString soundGroupName;
		[SerializeField]
		FlexibleBool   stopOnEnd = new FlexibleBool(true);

		
		PlaySoundResult playSoundResult;

		protected override void OnStart()
		{
			var name = soundGroupName.value;
			playSoundResult = MasterAudio.PlaySound3DAtTransform(name, transform);
		}

		/// <summary>
		/// Stops the variation that was playing if stopOnEnd is set, and drops the result, so a second end does nothing.
		/// </summary>
		protected override void OnEnd()
		{
			if (playSoundResult != null)
			{
				var variation = playSoundResult.ActingVariation;
				if (variation != null && stopOnEnd.value)
				{
					variation.Stop();
				}

				playSoundResult = null;
			}
			
			base.OnEnd();
		}
	}
}
