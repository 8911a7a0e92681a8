/*
 * Plays a video splash. It prepares the clip, fades in, and plays the video and the optional audio
 * until the player stops. It then fades out, hides the screen and stops playback. The raw image is
 * hidden outside this span.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using DG.Tweening;
using System;
using Zenject;

namespace Gardador.SBW
{
	public class VideoSplashScreen : SplashScreen
	{
		[SerializeField] float fadeDuration = 1f;
		[SerializeField] RawImage videoScreen;
		[SerializeField] VideoPlayer videoPlayer;
		[SerializeField] AudioSource audioSource;

		[Inject] private IScreenService screenService;

		public override async UniTask ShowAsync()
		{
			videoScreen.enabled = false;
			videoPlayer.Prepare();
			// The fade-in and playback both wait until the player reports that it is prepared.
			await UniTask.WaitUntil(() => videoPlayer.isPrepared);
			await screenService.Fade.FadeInAsync(fadeDuration);
			videoPlayer.Play();
			if (audioSource != null) { audioSource.Play(); }
			videoScreen.enabled = true;
			// Continues until the video player reports that it is no longer playing.
			await UniTask.WaitWhile(() => videoPlayer.isPlaying);
			await screenService.Fade.FadeOutAsync(fadeDuration);
			videoScreen.enabled = false;
			videoPlayer.Stop();
			// The audio source is optional, so it is started and stopped only when one is
			// assigned.
			if (audioSource != null) { audioSource.Stop(); }
		}

		void Awake()
		{
			videoScreen.enabled = false;
		}
	}
}
