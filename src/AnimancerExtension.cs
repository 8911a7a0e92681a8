/*
 * Extension methods that join Animancer playback and event callbacks to UniRx observables and
 * disposables.
 */
using System;
using Animancer;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
	public static class AnimancerExtension
	{
		public static IObservable<Unit> PlayAsObservable( this AnimancerComponent self, AnimationClip clip )
		{
			// UniRx polls NormalizedTime every frame. The sequence completes on the first frame it
			// reaches 1.0, and Share lets several subscribers use one polling subscription.
			return self.Play( clip )
					   .ObserveEveryValueChanged( x => x.NormalizedTime )
					   .Where( x => x >= 1.0 )
					   .Take( 1 )
					   .AsUnitObservable()
					   .Share();
		}

		public static IDisposable Subscribe( this AnimancerEvent.Sequence self, string eventName, Action handler )
		{
			self.AddCallback( eventName, handler );
			// Disposing the result removes the same callback that was added above.
			return Disposable.Create( () => self.RemoveCallback( eventName, handler ) );
		}
	}
}
