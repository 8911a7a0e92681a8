using Arbor;
using Arbor.Blackboards;
using Cinemachine;
using DG.Tweening;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Drives the stage's two Cinemachine virtual cameras, a fixed one and a zoom one, and exposes
    /// camera data to players. When the leader changes, both cameras follow and look at the new
    /// leader's follow point. On each area start, both get the area's confiner volume, and only the
    /// camera the area asks for is enabled. Each frame the leader's look input feeds a rotator that
    /// holds both cameras. IsPlayerInViewport checks a player's body extents against the main
    /// camera's viewport.
    /// </summary>
    public class StageCameraSwitcher : MonoBehaviour, IPlayerCamera
    {
        // Interface
        public UnityEngine.Camera Camera => this.mainCamera;
        /// <summary>
        /// Valid only after the first leader change sets Follow. Both cameras share that target, so
        /// it also holds while the zoom camera is active.
        /// </summary>
        public Vector3 TargetPoint => this.fixedCamera.Follow.position;
        public CinemachineBrainSetting CinemachineBrainSetting { get; private set; }

        // Components
        [SerializeField] private CinemachineBrain cinemachineBrain = default;
        [SerializeField] private Camera mainCamera = default;
        [SerializeField] private CinemachineVirtualCamera fixedCamera = default;
        [SerializeField] private CinemachineConfiner fixedCameraConfiner = default;
        [SerializeField] private CinemachineVirtualCamera zoomCamera = default;
        [SerializeField] private CinemachineConfiner zoomcameraConfiner = default;

        // Setting
        [SerializeField] private StageCameraLookAreaSettings cameraLookAreaSettings = default;

        // Inject
        [Inject] private IPlayerList playerList;
        [Inject] private ICurrentAreaObject currentAreaObj;
        [Inject] private IAreaSequenceEvent areaSequenceEvent;
        [Inject] private IPlayerLeaderUpdater playerLeaderUpdater;

        // Logics
        private StageCameraRotator stageCameraRotator = default;


        public bool IsPlayerInViewport(IPlayer player)
        {
            var position = player.Position;
            var playerRadius = player.Radius;
            var playerHeight = player.Height;
            // Width is tested at points one Radius to each side of the position; height is tested
            // at the position and one Height below it.
            var right = this.Camera.WorldToViewportPoint(position + Vector3.right * playerRadius);
            var left = this.Camera.WorldToViewportPoint(position + Vector3.left * playerRadius);
            var bottom = this.Camera.WorldToViewportPoint(position + Vector3.down * playerHeight);
            var root = this.Camera.WorldToViewportPoint(position);
            // Any overlap counts: right.x 0.02 with left.x -0.03 is still in view horizontally.
            var isHorizontalInViewport = 0f <= right.x && left.x <= 1f;
            var isVerticalInViewport = 0f <= root.y && bottom.y <= 1f;
            return isHorizontalInViewport && isVerticalInViewport;
        }


        /// <summary>
        /// The rotator and brain setting are built in Awake, so they exist before Start hands the
        /// cameras to the rotator and before Update runs.
        /// </summary>
        private void Awake()
        {
            this.stageCameraRotator = new StageCameraRotator(this.cameraLookAreaSettings);
            this.CinemachineBrainSetting = new CinemachineBrainSetting(this.cinemachineBrain);
        }
        private void Start()
        {
            // Both cameras are given to the rotator, which Update drives with the leader's look
            // input.
            this.stageCameraRotator.Add(this.fixedCamera);
            this.stageCameraRotator.Add(this.zoomCamera);

            // プレイヤーが切り替わったとき、カメラの追従先と見る先も切り替える
            this.playerLeaderUpdater.OnLeaderChanged
                .TakeUntilDestroy(this)
                .Subscribe(player =>
                {
                    // Follow and LookAt change on both cameras, so switching cameras keeps the
                    // same target.
                    var target = player.FollowPoint;
                    this.fixedCamera.Follow = target;
                    this.fixedCamera.LookAt = target;
                    this.zoomCamera.Follow = target;
                    this.zoomCamera.LookAt = target;
                });

            // 各エリア開始時にカメラを切り替える
            areaSequenceEvent.OnAreaStarted
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Both calls read the current area object, which must be non-null when an area
                    // starts.
                    this.SetConfinerVolume();
                    this.SetAreaCamera();
                });
        }
        private void Update()
        {
            // Without a leader there is no look input, so the rotator is not updated that frame.
            var player = this.playerList.GetLeader();
            if (player == null)
            {
                return;
            }

            var lookDirection = player.GamingInput.LookDirection.Value;
            this.stageCameraRotator.Update(lookDirection, Time.deltaTime);
        }
        private void SetConfinerVolume()
        {
            var volume = this.currentAreaObj.Current.ConfinerVolume;
            this.fixedCameraConfiner.m_BoundingVolume = volume;
            this.zoomcameraConfiner.m_BoundingVolume = volume;
        }
        private void SetAreaCamera()
        {
            var useZoom = this.currentAreaObj.Current.UseZoomCamera;
            // After this call exactly one of the two virtual cameras is active.
            this.zoomCamera.gameObject.SetActive(useZoom);
            this.fixedCamera.gameObject.SetActive(!useZoom);
        }

        private void OnDestroy()
        {
            // The rotator is disposed and the references are dropped; the Rx subscriptions end
            // through TakeUntilDestroy.
            this.stageCameraRotator.Dispose();
            this.stageCameraRotator = null;

            this.playerList = null;
            this.currentAreaObj = null;
            this.areaSequenceEvent = null;
            this.playerLeaderUpdater = null;

            this.CinemachineBrainSetting = null;
        }
    }
}
