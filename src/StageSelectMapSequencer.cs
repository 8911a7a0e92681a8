/*
 * Drives the stage select map of one world from load to play. On start it hides players and the
 * boss, waits for map setup to end and for camera blends to settle, then shows the world name, the
 * players and newly reached panels in turn, moving the shared map state through Standby,
 * ShowPlayers, PanelOpen and Playing. Only after that sequence does it subscribe to progress and
 * menu events, so panels refresh and the state follows menus opening and closing. One cancellation
 * source tied to the component's lifetime stops pending delays and fades when it is destroyed.
 */
using System;
using System.Threading;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class StageSelectMapSequencer : MonoBehaviour
    {
        /// <summary>
        /// Cancelled and disposed in OnDestroy; its token is passed to the start sequence's delays,
        /// fades and the setup-exit wait.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// World key used with the stage number for panel, stage-list and condition lookups, and
        /// compared against progress and the last played world.
        /// </summary>
        [SerializeField] private int worldNumber;
        [SerializeField] private StageSelectPanel[] stageSelectPanels;
        [SerializeField] private StageSelectMapPlayableDirector playableDirector;
        [SerializeField] private StageSelectMapBossObject bossEnemyObject;

        [Inject] private IStageSelectMapSettingData stageSelectMapSettingData;
        [Inject] private IStageConditionRepository stageConditionRepository;
        [Inject] private IStageSelectMapUnlockConditionRepository unlockConditionRepository;
        [Inject] private IGameProgressHolder gameProgressHolder;
        [Inject] private ISaveLoadEventSetter saveLoadEvent;
        [Inject] private IStageListSettings stageListSettings;
        [Inject] private IStageSelectMapStateSetter stageMapState;
        [Inject] private ISelectedStageModel selectedStageModel;
        [Inject] private IStageSelectMapMenuModel stageSelectMapMenuModel;
        [Inject] private IStatusModel statusModel;
        [Inject] private IWorldMapMenuModel worldMapMenuModel;
        [Inject] private IWorldSymbollModelSetter worldSymbollModel;
        [Inject] private IStageSelectMapPlayerList stageSelectMapPlayerList;
        [Inject] private BGMStarter bgmStarter;
        [Inject] private IScreenService screenService;
        [Inject] private ISaveDataHolder saveDataHolder;

        /// <summary>
        /// Starts the async setup without awaiting it, so Start returns at once.
        /// </summary>
        private void Start() => Setup(cancellationTokenSource.Token).Forget();

        private async UniTask Setup(CancellationToken token)
        {
            // The subscriptions below exist only after the start sequence completes, so progress
            // or menu events raised during it are not handled here; each ends when this object is
            // destroyed.
            await MapStartSequence(token);
            gameProgressHolder.OnProgressChanged
                .TakeUntilDestroy(this)
                .Subscribe(_ => UpdateStageSelectPanels());
            statusModel.OnPushEnterStatusMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ => stageMapState.SetState(StageSelectMapState.StatusMenu));
            statusModel.OnCloseStatusMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ => stageMapState.SetState(StageSelectMapState.Playing));
            worldMapMenuModel.OnPushEnterWorldMapMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ => stageMapState.SetState(StageSelectMapState.WorldMapMenu));
            worldMapMenuModel.OnCloseWorldMapMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ => stageMapState.SetState(StageSelectMapState.Playing));
            stageSelectMapMenuModel.OnSubmit
                .TakeUntilDestroy(this)
                .Subscribe(_ => stageMapState.SetState(StageSelectMapState.StageStart));
        }

        private async UniTask MapStartSequence(CancellationToken token)
        {
            stageMapState.SetState(StageSelectMapState.Standby);
            bossEnemyObject.SetActive(false);
            foreach (IStageSelectMapPlayerSetter player in stageSelectMapPlayerList.Players) player.Hide();
            worldSymbollModel.Hide(false);
            // ToUniTask(true) completes on the first value of the setup-exit event; the token
            // cancels the wait if the object is destroyed first.
            await stageMapState.OnExitSetupStageSelectMap.ToUniTask(true, token);
            UpdateStageSelectPanels();
            // If the main camera has no CinemachineBrain, the blend wait is skipped.
            CinemachineBrain brain = Camera.main.GetComponent<CinemachineBrain>();
            if (brain != null)
            {
                // Waits for any running blend to end, then one more default blend time; a 2 s
                // default blend adds a 2 s pause even when no blend was running.
                await UniTask.WaitWhile(() => brain.IsBlending);
                await UniTask.Delay(
                    TimeSpan.FromSeconds(brain.m_DefaultBlend.BlendTime),
                    cancellationToken: token
                );
            }

            bgmStarter.Play();
            // True only when the world name is shown: on entering a world other than the last
            // played one, or when forced. Returning to the same world just fades in and shows
            // players without animation.
            bool isShowPlayerAnimation = false;
            if (selectedStageModel.LastPlayedWorld != worldNumber || selectedStageModel.IsForciblyShowWorldName)
            {
                isShowPlayerAnimation = true;
                // A world's first visit plays the intro timeline and then records it, so later
                // visits use the regular symbol animation.
                if (!unlockConditionRepository.IsIntroductionDone(worldNumber))
                {
                    await ShowFirstWorldName(token);
                    unlockConditionRepository.SetIsIntroductionDone(worldNumber, true);
                }
                else
                    await ShowWorldName(stageSelectMapSettingData.WorldSymbolAnimationSetting, token);
            }
            else
                FadeIn(token);

            // State changes bracket each phase so listeners know which one is running; panels, for
            // example, wait for Playing before reacting to contact.
            stageMapState.SetState(StageSelectMapState.ShowPlayers);
            await ShowPlayers(isShowPlayerAnimation, token);
            stageMapState.SetState(StageSelectMapState.PanelOpen);
            await UnlockPanels(token);
            // The yield and one-frame delay after entering Playing let code waiting on that state,
            // such as panel setup, resume before the remembered stage's panel is selected.
            await UniTask.Yield();
            stageMapState.SetState(StageSelectMapState.Playing);
            await UniTask.DelayFrame(1, cancellationToken: token);
            // No panel for the remembered stage means nothing is selected; Select itself ignores
            // locked panels.
            GetPanel(selectedStageModel.Stage)?.Select();
        }

        /// <summary>
        /// Plays the intro timeline while the world symbol animation and fade-in run unawaited
        /// beside it. Once the director reports finished, it fades out, stops the director, waits
        /// the configured pause and fades back in, so the director stops while the screen is faded
        /// out.
        /// </summary>
        private async UniTask ShowFirstWorldName(CancellationToken token)
        {
            playableDirector.Play();
            IWorldSymbolAnimationSetting setting = stageSelectMapSettingData.FirstWorldSymbolAnimationSetting;
            ShowWorldName(setting, token).Forget();
            FadeIn(token);
            await UniTask.WaitWhile(() => !playableDirector.IsFinish);
            await screenService.Fade.FadeOutAsync(token);
            playableDirector.Stop();
            await UniTask.Delay(
                TimeSpan.FromSeconds(stageSelectMapSettingData.FirstWorldSymbolAnimationFadeInWaitTimeSeconds),
                cancellationToken: token
            );
            await screenService.Fade.FadeInAsync(token);
        }

        /// <summary>
        /// Shows the symbol for the world menu's current world, keeps it up for show-wait plus
        /// shown time, hides it, then waits the hide time; with 0.5, 2 and 1 seconds the call takes
        /// 3.5 s.
        /// </summary>
        private async UniTask ShowWorldName(IWorldSymbolAnimationSetting setting, CancellationToken token)
        {
            // ManuModelが1始まりで就いているため-1する
            worldSymbollModel.SetWorldID(worldMapMenuModel.CurrentWorld - 1);
            FadeIn(token);
            worldSymbollModel.Show(true);
            await UniTask.Delay(
                TimeSpan.FromSeconds(setting.ShowWaitTimeSeconds + setting.SymbolShowedTimeSeconds),
                cancellationToken: token
            );
            worldSymbollModel.Hide(true);
            await UniTask.Delay(TimeSpan.FromSeconds(setting.HideWaitTimeSeconds), cancellationToken: token);
        }

        /// <summary>
        /// Hides the loading screen and, only when the fade overlay is active, starts a fade-in
        /// without awaiting it, so callers continue at once.
        /// </summary>
        private void FadeIn(CancellationToken token)
        {
            screenService.Loading.Hide();
            if (screenService.Fade.IsActive)
            {
                screenService.Fade.FadeInAsync(token).Forget();
            }
        }

        /// <summary>
        /// Shows every player, animated or not; only the animated case plays the sound and waits,
        /// so the other path returns without delay.
        /// </summary>
        private async UniTask ShowPlayers(bool isShowPlayerAnimation, CancellationToken token)
        {
            foreach (IStageSelectMapPlayerSetter player in stageSelectMapPlayerList.Players)
                player.Show(isShowPlayerAnimation);

            if (isShowPlayerAnimation)
            {
                MasterAudio.PlaySoundAndForget(stageSelectMapSettingData.PlayerShowAnimationSoundName);
                await UniTask.Delay(
                    TimeSpan.FromSeconds(stageSelectMapSettingData.PlayerShowWaitTimeSeconds),
                    cancellationToken: token
                );
            }
        }

        /// <summary>
        /// Newly unlocks each stage of this world that progress has reached but whose condition is
        /// still locked. Uncleared stages play their unlock animation one after another, with the
        /// boss entry on boss stages; already cleared stages just switch to their clear look. A
        /// save is requested only if at least one animation played.
        /// </summary>
        private async UniTask UnlockPanels(CancellationToken token)
        {
            bool isUnloked = false;
            IGameProgress progress = gameProgressHolder.Progress;
            int lastStage = stageListSettings.GetLastStage(worldNumber);
            for (int stage = 1; stage <= lastStage; stage++)
            {
                // Returns null for a stage the repository did not create, so every stage up to
                // GetLastStage needs an entry there.
                StageSelectMapUnlockCondition unlockCondition = unlockConditionRepository.GetUnlockCondition(worldNumber, stage);
                // Progress in a later world reaches every stage here; progress in this world
                // reaches stages up to its own stage number.
                if ((progress.World > worldNumber
                        || (progress.World == worldNumber && !(progress.Stage < stage)))
                    && !unlockCondition.IsUnlocked)
                {
                    // Marked before the animation runs, so it stays unlocked in memory even if the
                    // animation is cancelled. For world 2 with progress at world 2 stage 3, stages
                    // 1 to 3 are marked here.
                    unlockCondition.SetIsUnlocked(true);
                    StageCondition stageCondition = stageConditionRepository.GetCondition(worldNumber, stage);
                    StageSelectPanel panel = GetPanel(stage);
                    if (!stageCondition.IsSucceeded)
                    {
                        isUnloked = true;
                        IStageSelectMapBossObject boss = stageListSettings.IsBossStage(worldNumber, stage)
                            ? bossEnemyObject : null;

                        await panel.PlayUnlockAnimation(boss, token);
                    }
                    else if (stageCondition.IsSucceededWithWinda)
                        panel.WindaClear();
                    else
                        panel.Clear();
                }
            }
            // Saves once after all animations, not once per stage.
            if (isUnloked) saveLoadEvent.Save(false);
        }

        /// <summary>
        /// Sets each panel's look from stored state without animation: locked, Winda clear, clear
        /// or unlocked. It turns the boss on when any unlocked stage is a boss stage and never
        /// turns it off; it was deactivated earlier in the start sequence.
        /// </summary>
        private void UpdateStageSelectPanels()
        {
            int lastStage = stageListSettings.GetLastStage(worldNumber);
            (int nextWorld, int nextStage) = saveDataHolder.GameSave.GetLastClearedStage();
            // When the save's last cleared stage is world 1 stage 1, world 1 stage 1 is unlocked
            // whatever this map's worldNumber is.
            if (nextWorld == 1 && nextStage == 1)
            {
                StageSelectMapUnlockCondition firstCondition =
                    unlockConditionRepository.GetUnlockCondition(1, 1);
                firstCondition.SetIsUnlocked(true);
            }

            for (int stage = 1; stage <= lastStage; stage++)
            {
                // Every stage up to the last needs a panel here, since the result is used without
                // a null check.
                StageSelectPanel panel = GetPanel(stage);
                if (!unlockConditionRepository.GetUnlockCondition(worldNumber, stage).IsUnlocked)
                {
                    panel.Lock();
                }
                else
                {
                    if (stageListSettings.IsBossStage(worldNumber, stage))
                        bossEnemyObject.SetActive(true);

                    StageCondition stageCondition = stageConditionRepository.GetCondition(worldNumber, stage);
                    if (stageCondition.IsSucceeded)
                    {
                        if (stageCondition.IsSucceededWithWinda)
                            panel.WindaClear();
                        else
                            panel.Clear();
                    }
                    else
                        panel.Unlock();
                }
            }
        }

        /// <summary>
        /// Linear search by the panel's stage number; returns the first match, or null when no
        /// panel has that stage.
        /// </summary>
        private StageSelectPanel GetPanel(int stageNumber)
        {
            foreach (StageSelectPanel panel in stageSelectPanels)
                if (panel.Stage == stageNumber)
                    return panel;
            return null;
        }

        /// <summary>
        /// Cancelling first stops the start sequence's pending delays before the source is
        /// disposed.
        /// </summary>
        private void OnDestroy()
        {
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
        }

        /// <summary>
        /// Collects StageSelectPanel components from this object and its children into the
        /// serialized array.
        /// </summary>
        private void SetUpStageSelectPanels() => stageSelectPanels = GetComponentsInChildren<StageSelectPanel>();
    }
}
