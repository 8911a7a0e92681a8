/*
 * Shows an edge-of-screen marker for each player who is playing but not in the camera view.
 * Player-list events create and destroy one icon per player. Each frame, every icon is shown or
 * hidden, and the player's world position is projected to screen space with this class's own
 * perspective matrix. If the point falls outside a shrunken screen rectangle, it is moved onto
 * that rectangle's edge along the ray from the screen center. The icon's balloon is then rotated
 * to point out from the center toward the player.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;
using System.Collections.Generic;

namespace Gardador.SBW
{
    public class PlayerIndicator : MonoBehaviour
    {
        [SerializeField] PlayerIndicatorIcon indicatorPrefab;
        [Inject] IPlayerList playerList;
        [Inject] IPlayerCamera playerCamera;
        [Inject] IGameState gameState;
        /// <summary>
        /// Owns the mapping from player to icon. Player-list events add and remove entries, and
        /// Update walks all of them each frame.
        /// </summary>
        Dictionary<IPlayer, PlayerIndicatorIcon> dictionary = new Dictionary<IPlayer, PlayerIndicatorIcon>();

        /// <summary>
        /// These near and far distances replace the camera's own clip planes in the projection, so
        /// distant players still give a usable screen point.
        /// </summary>
        static readonly float FarDistance = 10000f;
        static readonly float NearDistance = 0.01f;

        /// <summary>
        /// Fraction of the half-screen that counts as on screen. At 0.9 on a 1920-wide screen, x
        /// must lie strictly between 96 and 1824.
        /// </summary>
        [SerializeField] float bounds = 0.9f;

        void Start()
        {
            playerList.OnPlayerAdded
                .TakeUntilDestroy(this)
                .Subscribe(player =>
                {
                    PlayerIndicatorIcon icon = GameObject.Instantiate(indicatorPrefab, transform);
                    icon.SetPlayerIcon(player.Condition.ID, player.Character);
                    icon.SetPlayerInput(player.GamingInput.Input);
                    // Starts hidden; Update decides visibility from the next frame on.
                    icon.gameObject.SetActive(false);
                    // Dictionary.Add throws if the same player is announced twice.
                    dictionary.Add(player, icon);
                });

            playerList.OnPlayerRemoved
                .TakeUntilDestroy(this)
                .Subscribe(player =>
                {
                    // TryGetValue lets a removal for a player with no icon pass silently.
                    if (dictionary.TryGetValue(player, out PlayerIndicatorIcon icon))
                    {
                        GameObject.Destroy(icon.gameObject);
                        dictionary.Remove(player);
                    }
                });
        }

        void Update()
        {
            Vector2 screenCenter = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            Camera playerCamera = this.playerCamera.Camera;
            // Rebuilt every frame from the camera's current field of view and aspect. It is always
            // a perspective projection, whatever the camera mode.
            Matrix4x4 matrix = GetProjectionMatrix(playerCamera, NearDistance, FarDistance) * playerCamera.worldToCameraMatrix;

            foreach (var kvp in dictionary)
            {
                IPlayer player = kvp.Key;
                PlayerIndicatorIcon indicator = kvp.Value;
                bool isIndicatorActive = IsIndicatorActive(player);

                indicator.gameObject.SetActive(isIndicatorActive);

                if (isIndicatorActive)
                {
                    Vector3 worldPosition = player.Transform.position;
                    Vector3 screenPosition = WorldToScreenPosition(worldPosition, matrix, screenSize);

                    // An off-screen or behind-camera target gets its marker clamped to the bounds
                    // rectangle. On-screen results keep the projected point.
                    if (!CalculateIsTargetVisible(screenPosition, screenSize, bounds))
                    {
                        // The returned Vector2 widens back to a Vector3 with z set to 0.
                        screenPosition = GetOffScreenIndicatorPosition(screenPosition, screenCenter, bounds, playerCamera.orthographic);
                    }

                    indicator.transform.position = screenPosition;

                    // The angle is measured from the screen center, so the balloon points toward
                    // the target's side of the screen.
                    float iconAngle = CalculateIndirectUIAngle(screenPosition, screenSize);
                    indicator.SetRotation(iconAngle);
                }
            }
        }

        /// <summary>
        /// The checks run in order and the first failing rule hides the icon. The camera viewport
        /// test is last, so it is only queried for living, non-leader, non-warping players during
        /// play.
        /// </summary>
        bool IsIndicatorActive(IPlayer player)
        {
            // プレイ中のみ表示させたい
            if (gameState.Current.Value != GameState.Playing)
            {
                return false;
            }

            // リーダーキャラは非表示
            if (player.Condition.IsLeader)
            {
                return false;
            }

            // 死亡中は非表示
            if (player.Condition.IsDead)
            {
                return false;
            }

            // ワープしてるキャラは非表示
            if (player.Warper.IsOnWarp)
            {
                return false;
            }

            // 映っているキャラは非表示
            if (playerCamera.IsPlayerInViewport(player))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 指定したカメラの透視投影行列を取得
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="nearDistance">Nearクリップ平面までの距離</param>
        /// <param name="farDistance">Farクリップ平面までの距離</param>
        /// <returns>指定したカメラの透視投影行列</returns>
        Matrix4x4 GetProjectionMatrix(Camera camera, float nearDistance, float farDistance)
        {
            // Near and far come from the class constants, not from the camera's clip planes.
            return Matrix4x4.Perspective(
                camera.fieldOfView,
                camera.aspect,
                nearDistance,
                farDistance);
        }

        /// <summary>
        /// ワールド座標からスクリーン座標を算出
        /// </summary>
        /// <param name="position">位置</param>
        /// <param name="matrix">透視投影行列</param>
        /// <param name="screenSize">スクリーンのサイズ</param>
        /// <returns>スクリーン座標</returns>
        Vector3 WorldToScreenPosition(Vector3 position, Matrix4x4 matrix, Vector2 screenSize)
        {
            // A homogeneous point with w = 1, so the matrix's translation applies.
            Vector4 point = matrix * new Vector4(position.x, position.y, position.z, 1);
            // x and y go from normalized device coordinates [-1, 1] to pixels, e.g. NDC x 0 gives
            // width / 2. For this matrix, z works out to 1 minus NDC z. It is positive for points
            // between the near and far planes in front of the camera and negative for points
            // behind it.
            return new Vector3(
                (point.x / point.w + 1f) * 0.5f * screenSize.x,
                (point.y / point.w + 1f) * 0.5f * screenSize.y,
                point.z / (-point.w) + 1f);
        }

        /// <summary>
        /// ターゲットが画面内に映っているか計算する
        /// </summary>
        /// <param name="screenPosition">ターゲットのスクリーン座標</param>
        /// <param name="screenSize">スクリーンのサイズ</param>
        /// <param name="bounds">ターゲットが画面内判定する範囲</param>
        /// <returns>ターゲットが画面内の場合、 true が返る</returns>
        bool CalculateIsTargetVisible(Vector3 screenPosition, Vector2 screenSize, float bounds)
        {
            // Each condition becomes 0 or 1 and they are ANDed bitwise, so the result is true only
            // when x, y and z all pass.
            int flag = 1;
            // Margin in pixels on each side, e.g. 1920 * 0.5 * (1 - 0.9) = 96.
            float offsetX = screenSize.x * 0.5f * (1f - bounds);
            float offsetY = screenSize.y * 0.5f * (1f - bounds);
            return (flag
                & (screenPosition.x - offsetX > 0 && screenPosition.x + offsetX < screenSize.x ? 1 : 0)
                & (screenPosition.y - offsetY > 0 && screenPosition.y + offsetY < screenSize.y ? 1 : 0)
                & (screenPosition.z > 0 ? 1 : 0))
                != 0;
        }

        /// <summary>
        /// 画面外に出たインディケータの中央座標を取得してくる
        /// </summary>
        /// <param name="screenPosition">ターゲットのスクリーン座標</param>
        /// <param name="screenCenter">スクリーンの中心座標</param>
        /// <param name="bounds">ターゲットが画面内なのかを判定する範囲</param>
        /// <param name="isOrthographic">直交投影カメラだった場合、 true が入る</param>
        /// <returns>画面外に出たターゲットのスクリーン座標</returns>
        Vector2 GetOffScreenIndicatorPosition(Vector3 screenPosition, Vector2 screenCenter, float bounds, bool isOrthographic)
        {
            // A point behind a perspective camera projects mirrored through the center, so its
            // offset is flipped to point toward the target's real side. Orthographic cameras keep
            // the sign.
            int sign = (isOrthographic || screenPosition.z > 0) ? 1 : -1;
            Vector2 offScreenIndicatorPosition = new Vector2(
                screenPosition.x - screenCenter.x,
                screenPosition.y - screenCenter.y) * sign;

            // These ratios compare how far the ray can stretch before reaching a side edge versus
            // a top or bottom edge. The smaller one is the edge it meets first.
            float tanX = screenCenter.x / Mathf.Abs(offScreenIndicatorPosition.x);
            float tanY = screenCenter.y / Mathf.Abs(offScreenIndicatorPosition.y);
            if (tanX < tanY)
            {
                float theta = Vector2.SignedAngle(
                    Vector2.right,
                    new Vector2(
                        offScreenIndicatorPosition.x,
                        offScreenIndicatorPosition.y));

                // Example: center (960, 540), offset (1920, 270), bounds 0.9. tanX 0.5 < tanY 2,
                // so x becomes 864 and y becomes 864 * 270 / 1920 = 121.5.
                offScreenIndicatorPosition.x = Mathf.Sign(offScreenIndicatorPosition.x) * (screenCenter.x * bounds);
                offScreenIndicatorPosition.y = Mathf.Tan(Mathf.Deg2Rad * theta) * offScreenIndicatorPosition.x;
            }
            else
            {
                float theta = Vector2.SignedAngle(
                    Vector2.up,
                    new Vector2(
                        offScreenIndicatorPosition.x,
                        offScreenIndicatorPosition.y));
                offScreenIndicatorPosition.y = Mathf.Sign(offScreenIndicatorPosition.y) * (screenCenter.y * bounds);
                // SignedAngle from up is positive counter-clockwise, which means negative x, hence
                // the minus sign when rebuilding x from y.
                offScreenIndicatorPosition.x = -Mathf.Tan(Mathf.Deg2Rad * theta) * offScreenIndicatorPosition.y;
            }

            // The clamped offset is moved back from center-relative to absolute screen
            // coordinates.
            return (Vector2)new Vector3(
                offScreenIndicatorPosition.x + screenCenter.x,
                offScreenIndicatorPosition.y + screenCenter.y);
        }

        /// <summary>
        /// 間接UIの角度を計算する
        /// </summary>
        /// <param name="screenPosition">ターゲットのスクリーン座標</param>
        /// <param name="screenSize">スクリーンのサイズ</param>
        /// <returns>間接UIの角度</returns>
        float CalculateIndirectUIAngle(Vector3 screenPosition, Vector2 screenSize)
        {
            Vector3 outerVec = screenPosition - new Vector3(screenSize.x * 0.5f, screenSize.y * 0.5f, 0);
            // Atan2 measures from +x; subtracting 90 degrees makes 0 mean straight up. A target to
            // the right gives -90.
            return (Mathf.Atan2(outerVec.y, outerVec.x) - Mathf.PI / 2) * Mathf.Rad2Deg;
        }

        void OnDestroy()
        {
            // Only drops the references; the icon objects are not destroyed here.
            dictionary.Clear();
        }
    }
}
