/*
 * Plays the stage-clear presentation when the success event fires. Play waits for any tutorial to
 * finish, enters the event-scene state, moves the clear location to the goal or start point, and
 * lines players up by score with one slot per rank. Every player plays a Dead or Success
 * animation, and the best-scoring living player's Win animation event plays voice and sound,
 * spawns confetti and raises NotifyResult. After all animations end it drops that subscription,
 * leaves the event scene and starts the clear music.
 */
using System.Collections.Generic;
using System.Linq;
using Animancer;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class StageSuccessSequence : MonoBehaviour
    {
        [SerializeField] PlayerStageClearLocations playerLocation;
        [SerializeField] CinemachineVirtualCamera successCamera;
        [SerializeField] GameObject[] confettiEffectPrefabs;
        [SerializeField] BGMStarter bgmStarter;
        /// <summary>
        /// Sound group name of the clear sound effect, played once the tutorial wait is over.
        /// </summary>
        [SerializeField, SoundGroupAttribute] string clearSE = "";

        [Inject] IPlayerList playerList;
        [Inject] IStageSuccessEventTrigger stageSuccessEvent;
        [Inject] ICurrentAreaObject currentAreaObject;
        [Inject] IPortalList portalList;
        [Inject] IStageScore stageScore;
        [Inject] ITutorialModel tutorialModel;
        [Inject] IGameStateSetter gameState;

        /// <summary>
        /// Holds the Win event subscription for the current presentation and is cleared once the
        /// animations end.
        /// </summary>
        readonly CompositeDisposable disposables = new ();

        void Awake()
        {
            successCamera.gameObject.SetActive(false);
        }

        void Start()
        {
            stageSuccessEvent.OnSuccessRecieved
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
            // Play begins its work on the frame after the success event.
            await UniTask.Yield();
            BGMPlayer.Instance.Stop();
            
            // チュートリアルが終了するまで待つ
            if (tutorialModel.IsOnTutorial)
            {
                // Polls every frame until the tutorial ends, so the clear presentation never
                // overlaps it.
                await UniTask.WaitWhile((()=>tutorialModel.IsOnTutorial));
            }

            // クリアイベントのシーンへ入る
            gameState.SetIsOnEventScene(true);

            MasterAudio.PlaySoundAndForget(clearSE);

            // 各プレイヤーのポジション設定
            SetUpLocation();

            // Highest score comes first, and OrderByDescending is stable, so equal scores keep
            // list order; e.g. scores A 300, B 500, C 100 give B rank 1, A rank 2, C rank 3.
            var sortedByScorePlayers = playerList.Players
                .OrderByDescending(x => stageScore.GetScore(x.Condition.ID))
                .ToArray();

            for (int i = 0; i < sortedByScorePlayers.Length; i++)
            {
                var player = sortedByScorePlayers[i];
                var rank = i + 1;
                player.SetPlayable(false);

                if (!player.Condition.IsDead)
                {
                    // Living players turn to face Vector3.back; dead ones keep their current
                    // rotation.
                    player.SetRotation(Quaternion.LookRotation(Vector3.back, Vector3.up));
                }

                // シルエットが付いてるのでビカビカさせない
                player.SetPosition(playerLocation.GetLocation(rank));
                player.Transform.gameObject.SetActive(true);
                // renderer.materials returns per-renderer instances, so the zero-alpha silhouette
                // color changes only this player's copies.
                foreach (var renderer in player.Transform.GetComponentsInChildren<Renderer>())
                {
                    foreach (var mat in renderer.materials)
                    {
                        mat.SetColor("_SilhouetteColor", new(1f, 1f, 1f, 0f));
                    }
                }
            }

            // The top-ranked living player leads the celebration; in the example above, if B is
            // dead, A is chosen.
            var firstRankPlayer = sortedByScorePlayers.First(player => player.Condition.IsDead == false);
            var targetPosition = playerLocation.transform;
            successCamera.m_Follow = targetPosition;
            successCamera.gameObject.SetActive(true);

            var actions = new List<UniTask>();

            for (int i = 0; i < sortedByScorePlayers.Length; i++)
            {
                var player = sortedByScorePlayers[i];

                // The animation choice depends only on whether the player is dead.
                var id = player.Condition.IsDead ? "Dead" : "Success";
                var state = player.PlayAnimation(id);

                if (player == firstRankPlayer)
                {
                    System.Action action = () =>
                    {
                        PlayerCharacterVoice.PlaySoundAndForget(player.Character, "StageClaer");
                        MasterAudio.PlaySoundAndForget("SE_System_Clear_Action_A_01");

                        foreach (var effectPrefab in confettiEffectPrefabs)
                        {
                            var confetti = Instantiate(
                                effectPrefab,
                                transform);

                            // The prefab's own position acts as an offset from the clear location.
                            confetti.transform.position = targetPosition.position + effectPrefab.transform.position;
                        }

                        stageSuccessEvent.NotifyResult();
                    };

                    // The action runs when the leader's animation reaches its Win event.
                    disposables.Add(state.Events.Subscribe("Win", action));
                }

                actions.Add(state.ToUniTask());
            }

            // Waits for every player's animation, so the end of Play follows the slowest one.
            await UniTask.WhenAll(actions);

            disposables.Clear();

            // クリアイベントのシーンから出る
            gameState.SetIsOnEventScene(false);
            bgmStarter.Play();
        }

        /// <summary>
        /// Moves the shared clear location: in boss areas to the start point, otherwise to the
        /// first GoalPortal in the portal list, or to the start point when there is none.
        /// </summary>
        void SetUpLocation()
        {
            var isBossArea = currentAreaObject.Current.IsBossArea;

            var startTransform = currentAreaObject.Current.StartPoint;

            // ボスエリアの場合　or　ゴール地点が存在しない場合　は自分の足元でクリアイベントを行う
            if (isBossArea)
            {
                playerLocation.transform.position = startTransform.position;
                return;
            }

            var portal = portalList.List.Where(x => x is GoalPortal).FirstOrDefault();
            var position = portal?.transform.position;
            var goalPosition = position ?? startTransform.position;

            playerLocation.transform.position = goalPosition;
        }
    }
}
