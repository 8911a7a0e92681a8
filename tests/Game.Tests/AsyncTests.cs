/*
 * Two timing checks on engine components: BGMPlayer holds an intro track until MasterAudio is
 * loaded and then starts the main track after bgmStartWait, and a HiddenSushiCoin destroyed
 * partway through its pickup never turns on its disappear effect. Coin builds each coin with its
 * serialized fields set before the coin first runs.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Gardador.SBW.Tests
{
    public class AsyncTests : EngineTest
    {
        [Fact]
        public void AnIntroBgmWaitsForMasterAudioThenStartsTheTrackAfterItsUnscaledWait()
        {
            var bgm = new GameObject("Bgm").AddComponent<PlaylistController>();
            var intro = new GameObject("Intro").AddComponent<PlaylistController>();
            var player = new GameObject("BGMPlayer").AddComponent<BGMPlayer>();
            Serialized.Set(player, "bgmController", bgm);
            Serialized.Set(player, "introController", intro);
            Serialized.Set(player, "synchronizeSEController", new GameObject("SynchronizeSE").AddComponent<PlaylistController>());
            var entry = new BGMPlayer.IntroBGM();
            Serialized.Set(entry, "intro", "StageIntro");
            Serialized.Set(entry, "bgm", "Stage");
            Serialized.Set(entry, "bgmStartWait", 0.5f);
            Serialized.Set(player, "IntroBGMList", new List<BGMPlayer.IntroBGM> { entry });

            // Play is called before any MasterAudio exists, so five frames later the intro still
            // has no playlist.
            player.Play("Stage");
            Frames(5);
            Assert.Null(intro.CurrentPlaylistName);

            // Loading MasterAudio releases the waiting Play within one frame: the intro starts
            // while the main track stays stopped.
            Scenes.Create("MasterAudio");
            new GameObject("MasterAudioLoader").AddComponent<MasterAudioLoader>();
            Frames(1);
            Assert.Equal("StageIntro", intro.CurrentPlaylistName);
            Assert.Equal(PlaylistController.PlaylistStates.Stopped, bgm.PlaylistState);

            // Halving timeScale must not stretch the 0.5 s bgmStartWait: the track is still
            // stopped after 28 more frames and is playing after 4 more.
            Time.timeScale = 0.5f;
            Frames(28);
            Assert.Equal(PlaylistController.PlaylistStates.Stopped, bgm.PlaylistState);
            Frames(4);
            Assert.Equal(PlaylistController.PlaylistStates.Playing, bgm.PlaylistState);
            Assert.Equal("Stage", bgm.CurrentPlaylistName);
        }

        [Fact]
        public void ACoinDestroyedDuringItsPickupNeverShowsTheDisappearEffect()
        {
            var kept = Coin(out var keptEffect);
            var destroyed = Coin(out var destroyedEffect);
            // One frame lets both coins start before Acquire is called.
            Frames(1);

            kept.Acquire();
            destroyed.Acquire();
            Frames(30);
            // Destroyed 30 frames into its pickup; the kept coin shows its effect by 70 frames,
            // the destroyed one never does.
            Object.Destroy(destroyed.gameObject);
            Frames(40);

            Assert.True(keptEffect.activeSelf);
            Assert.False(destroyedEffect.activeSelf);
        }

        private static HiddenSushiCoin Coin(out GameObject disappearEffect)
        {
            var coinObject = new GameObject("HiddenSushiCoin");
            // The object stays inactive so the coin's Awake waits until every serialized field
            // below is set.
            coinObject.SetActive(false);
            var coin = coinObject.AddComponent<HiddenSushiCoin>();
            var model = new GameObject("CoinModel");
            disappearEffect = new GameObject("DisappearEffect");
            disappearEffect.SetActive(false);
            Serialized.Set(coin, "triggerCollider", coinObject.AddComponent<SphereCollider>());
            Serialized.Set(coin, "sparkleEffect", coinObject.AddComponent<ParticleSystem>());
            Serialized.Set(coin, "coinModel", model);
            Serialized.Set(coin, "coinTweenAnimation", model.AddComponent<DOTweenAnimation>());
            Serialized.Set(coin, "disappearEffect", disappearEffect);
            coinObject.SetActive(true);
            return coin;
        }
    }
}
