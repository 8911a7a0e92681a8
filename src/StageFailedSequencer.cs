/*
 * Plays the stage-failed presentation and then announces game over. Each time the state becomes
 * Playing it resubscribes to every player's death, so it knows who died last. When the failed
 * event arrives, Play points a camera at that player, slows time, waits in real time, plays a
 * sound, restores the camera and raises NotifyGameOver.
 */
using System;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージ失敗した時の演出
    /// </summary>
    public class StageFailedSequencer : MonoBehaviour
    {
        [SerializeField] CinemachineVirtualCamera failedCamera;
        
        [SerializeField] float slowMotionDuration = 0.5f;
        [SerializeField] float slowMotionScale = 0.15f;
        
        [Inject] ISlowMotionEffector slowMotionEffector;
        [Inject] IStageFailedEventTrigger stageFailedEvent;
        [Inject] IPlayerList playerList;
        [Inject] IGameState gameState;
        [Inject] IPlayerCamera playerCamera;

        readonly CompositeDisposable disposables = new ();

        IPlayer lastDeadPlayer;
        
        void Awake()
        {
            failedCamera.gameObject.SetActive(false);
        }

        void Start()
        {
            // DistinctUntilChanged makes the reset run only on entering Playing, not on repeated
            // Playing values.
            gameState.Current
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(state => state == GameState.Playing)
                .Subscribe(_ =>
                {
                    lastDeadPlayer = null;
                    // Clear disposes the previous round's death subscriptions, so players from an
                    // earlier run cannot overwrite lastDeadPlayer.
                    disposables.Clear();
                    // 全プレイヤーの死亡フラグと登録し、最後に死んだプレイヤーのみ演出を行いたいため
                    var players = playerList.Players;
                    for (int i = 0; i < players.Count; i++)
                    {
                        var player = players[i];
                        player.Condition.OnDead
                            .Subscribe(_ =>
                            {
                                // Each death overwrites the field, so it ends up holding whoever
                                // died last.
                                lastDeadPlayer = player;
                            })
                            .AddTo(disposables);
                    }
                });

            stageFailedEvent
                .OnFailedRecieved
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    Play().Forget();
                });
        }

        void OnDestroy()
        {
            disposables.Dispose();
        }

        async UniTask Play()
        {
            var playerTransform = lastDeadPlayer.Transform;
            failedCamera.m_Follow = playerTransform;
            failedCamera.gameObject.SetActive(true);

            // The brain must ignore the time scale so that the camera keeps moving at full speed
            // during slow motion.
            playerCamera.CinemachineBrainSetting.IgnoreTimeScale();
            BGMPlayer.Instance.Stop();
            slowMotionEffector.Execute(slowMotionDuration, slowMotionScale);
            
            // The second argument ignores the time scale, so the wait is slowMotionDuration
            // seconds of real time, 0.5 by default, however far time is slowed.
            await UniTask.Delay(TimeSpan.FromSeconds(slowMotionDuration), true);
            MasterAudio.PlaySoundAndForget("JIN_Player_Dead_01");
            
            playerCamera.CinemachineBrainSetting.Reset();
            failedCamera.gameObject.SetActive(false);

            stageFailedEvent.NotifyGameOver();
        }
    }
}
