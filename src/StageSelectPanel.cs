/*
 * Controls one stage panel on the map: which model is visible (locked, unlocked, clear, Winda
 * clear), the animated unlock with a camera cut and optional boss entry, and selection when the
 * leading player walks onto it. On start it applies the current look, waits until the shared map
 * state is Playing, then subscribes to trigger enter and exit. Entering selects the panel after a
 * frame delay unless the same player leaves first; exiting clears the selection and tells the menu
 * model.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class StageSelectPanel : MonoBehaviour, IStageSelectPanelSetter, IStageSelectPanel
    {
        /// <summary>
        /// Pairs a panel type with the GameObject shown for that type.
        /// </summary>
        [System.Serializable]
        public class PanelModelData
        {
            [SerializeField] private StageSelectPanelType panelType;
            [SerializeField] private GameObject model;

            public StageSelectPanelType PanelType => panelType;
            public GameObject Model => model;
        }

        [SerializeField] private int world;
        [SerializeField] private int stage;
        // EditorのSetActiveで初期化タイミングの問題で切り替わらないセットができるので制御で管理する
        [SerializeField] private StageSelectPanelType panelType;
        [SerializeField] private List<PanelModelData> panelModelDataList;
        [SerializeField] private CinemachineVirtualCamera virtualCamera;
        [SerializeField] private ParticlePlayer panelActiveEffect;
        [SerializeField] private ParticlePlayer panelOpenEffect;
        [SerializeField] private DOTweenAnimation panelOpenAnimation;
        /// <summary>
        /// Frames the leader must stay inside the trigger before Select runs.
        /// </summary>
        [SerializeField] private int enterDelayFrame;
        [SerializeField] private float unlockAnimationEnterDelaySeconds;
        [SerializeField] private float unlockAnimationExitDelaySeconds;

        [SerializeField, SoundGroup]
        private string selectSE = "";
        [SerializeField, SoundGroup]
        private string unlockSoundName;

        [Inject] private IStageSelectMapMenuModelSetter stageSelectMapMenuModel;
        [Inject] private IStageSelectMapState stageSelectMapState;

        private bool isSelected;

        public int Stage => stage;
        public bool IsSelected => isSelected;

        /// <summary>
        /// Each state setter stores the type and refreshes the models at once.
        /// </summary>
        public void Lock()
        {
            panelType = StageSelectPanelType.Lock;
            UpdatePanelModel();
        }

        public void Unlock()
        {
            panelType = StageSelectPanelType.Unlock;
            UpdatePanelModel();
        }

        public void Clear()
        {
            panelType = StageSelectPanelType.Clear;
            UpdatePanelModel();
        }

        public void WindaClear()
        {
            panelType = StageSelectPanelType.WindaClear;
            UpdatePanelModel();
        }

        /// <summary>
        /// Order: pre-delay, switch to the panel camera and wait for the blend, swap to the
        /// unlocked model, restart the open tween, play effect and sound after its delay, then wait
        /// delay plus duration before turning the camera off, playing any boss entry and waiting
        /// the exit delay. With delay 0.2 and duration 0.5 the tween part takes 0.2 plus 0.7
        /// seconds.
        /// </summary>
        public async UniTask PlayUnlockAnimation(IStageSelectMapBossObject bossEnemyObject = null, CancellationToken token = default)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(unlockAnimationEnterDelaySeconds), cancellationToken: token);
            virtualCamera.gameObject.SetActive(true);
            CinemachineBrain brain = Camera.main.GetComponent<CinemachineBrain>();
            if (brain != null)
            {
                await UniTask.WaitWhile(() => brain.IsBlending, cancellationToken: token);
            }
            Unlock();

            // Kills any running tween, completing it, before creating and restarting it.
            panelOpenAnimation.DOKill(true);
            panelOpenAnimation.CreateTween(false, true);
            panelOpenAnimation.DORestart();
            await UniTask.Delay(TimeSpan.FromSeconds(panelOpenAnimation.delay), cancellationToken: token);
            panelOpenEffect.Play();
            MasterAudio.PlaySoundAndForget(unlockSoundName);
            await UniTask.Delay(TimeSpan.FromSeconds(panelOpenAnimation.delay + panelOpenAnimation.duration), cancellationToken: token);
            if (bossEnemyObject != null)
            {
                virtualCamera.gameObject.SetActive(false);
                // The boss entry is awaited without the token, so cancelling does not stop it.
                await bossEnemyObject.PlayEntryAnimationAsync();
            }
            else
            {
                virtualCamera.gameObject.SetActive(false);
            }

            await UniTask.Delay(TimeSpan.FromSeconds(unlockAnimationExitDelaySeconds), cancellationToken: token);
        }

        /// <summary>
        /// Ignored while locked; otherwise records this world and stage as selected, enters the
        /// panel in the menu model, and plays the effect and sound.
        /// </summary>
        public void Select()
        {
            if (panelType == StageSelectPanelType.Lock) return;
            stageSelectMapMenuModel.SelectedStageModel.SelectedStage(world, stage);
            isSelected = true;
            stageSelectMapMenuModel.EnterStageSelectPanel(transform);
            panelActiveEffect.Play();
            MasterAudio.PlaySoundAndForget(selectSE);
        }

        private async UniTask Setup()
        {
            UpdatePanelModel();
            // Checks each frame until the state is Playing; trigger subscriptions start only after
            // that, so contact during the start sequence selects nothing.
            await UniTask.WaitWhile(() => stageSelectMapState.Current.Value != StageSelectMapState.Playing);
            // Only colliders tagged Player that have a leader player component count. Each entry
            // starts a one-value stream delayed by enterDelayFrame frames and dropped if that same
            // player exits first; with 3 frames, leaving on frame 2 cancels the selection.
            this.OnTriggerEnterAsObservable()
                .Where(hit => hit.tag == "Player")
                .Select(collider => collider.GetComponent<IStageSelectMapPlayer>())
                .Where(player => player != null && player.IsLeader)
                .SelectMany(player => Observable.Return(player)
                    .DelayFrame(enterDelayFrame)
                    .TakeUntil(this.OnTriggerExitAsObservable()
                        .Where(hit => hit.GetComponent<IStageSelectMapPlayer>() == player)))
                .TakeUntilDestroy(this)
                .Subscribe(_ => Select());
            // Reacts to any leader leaving, not only the one that entered, with no frame delay.
            this.OnTriggerExitAsObservable()
                .TakeUntilDestroy(this)
                .Where(hit => hit.tag == "Player")
                .Select(collider => collider.GetComponent<IStageSelectMapPlayer>())
                .Where(player => player != null && player.IsLeader)
                .Subscribe(_ =>
                {
                    isSelected = false;
                    stageSelectMapMenuModel.ExitStageSelectPanel();
                    panelActiveEffect.StopParticle();
                });
        }

        /// <summary>
        /// Activates only the models whose type matches the current one; a type with no entry
        /// leaves every model off.
        /// </summary>
        private void UpdatePanelModel()
        {
            foreach (PanelModelData data in panelModelDataList)
            {
                data.Model.SetActive(data.PanelType == panelType);
            }
        }

        private void Start() => Setup().Forget();

        /// <summary>
        /// Kills the open tween, completing it, so it does not outlive the panel.
        /// </summary>
        private void OnDestroy()
        {
            panelOpenAnimation.DOKill(true);
        }
    }
}
