/*
 * Abstract MonoBehaviour whose subclasses implement ShowAsync as one awaitable display sequence.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gardador.SBW
{
	public abstract class SplashScreen : MonoBehaviour
	{
		public abstract UniTask ShowAsync();
	}
}
