/*
 * Shows or hides a hologram model built at runtime. Awake instantiates graphicPrefab under
 * modelParent and scales it and both particle effects to graphicScale. Start applies
 * isActiveOnStart, then each switch trigger sets visibility to the switch value XOR
 * isActiveOnStart and plays the matching sound. Visibility is read from modelParent's
 * activeInHierarchy; Save stores it in a HologramCondition and Load reapplies it. In the editor, a
 * translucent box of graphicScale is drawn standing on pivot.
 */
using UnityEngine;
using DG.Tweening;
using System;
using DarkTonic.MasterAudio;
using UniRx;


namespace Gardador.SBW
{
    /// <summary>
    /// ホログラム
    /// </summary>
    public class Hologram : MonoBehaviour, IAreaConditionSave
    {
        /// <summary>
        /// Also flips the meaning of the switch: with this set, a true switch value hides the
        /// hologram.
        /// </summary>
        [Header("最初から出現するか")]
        [SerializeField]
        private bool isActiveOnStart = default;

        [Header("ホログラムの大きさ")]
        [SerializeField]
        private Vector3 graphicScale = Vector3.one;

        [SerializeField]
        private GameObject modelParent = default;

        [SerializeField]
        private Transform pivot = default;

        [SerializeField]
        private GameObject graphicPrefab = default;

        [SerializeField]
        private ParticlePlayer hologramShowEffect = default;

        [SerializeField]
        private ParticlePlayer hologramHideEffect = default;

        [SerializeField, SoundGroup]
        private string appearSE = "";

        [SerializeField, SoundGroup]
        private string disappearSE = "";

        [SerializeField]
        private SwitchGimmickTarget switchGimmickTarget = default;

        [SerializeField]
        private UniqueObjectID uniqueObjectID = default;

        /// <summary>
        /// activeInHierarchy is also false when an ancestor is inactive, so Save records false
        /// whenever the whole hologram is disabled.
        /// </summary>
        private bool IsCurrentActive => modelParent.activeInHierarchy;


        public void Save(AreaCondition areaCondition)
        {
            var areaID = uniqueObjectID.ID;

            if (!areaCondition.TryGetGimmickCondition(areaID, out var gimmickCondition))
            {
                gimmickCondition = new HologramCondition();
                areaCondition.TryAddGimmickCondition(areaID, gimmickCondition);
            }

            (gimmickCondition as HologramCondition).SetIsActive(IsCurrentActive);
        }

        public void Load(AreaCondition areaCondition)
        {
            var areaID = uniqueObjectID.ID;

            if (areaCondition.TryGetGimmickCondition(areaID, out var gimmickCondition))
            {
                var condition = gimmickCondition as HologramCondition;
                SetHologramActive(condition.IsActive);
            }
        }


        /// <summary>
        /// Load uses this too, so restoring state replays the show or hide particles but plays no
        /// sound; sounds come only from the switch handler.
        /// </summary>
        public void SetHologramActive(bool isActive)
        {
            modelParent.SetActive(isActive);
            PlayActivationEffect(isActive);
        }



        /// <summary>
        /// グラフィックの大きさを変更（リロード機能用）
        /// </summary>
        public void SetGraphicScale(Vector3 scale)
        {
            // Only the field changes. The graphic and effects already scaled in Awake keep their
            // old size, while the gizmo uses the new value.
            graphicScale = scale;
        }


        private void PlayActivationEffect(bool isActive)
        {
            if (isActive)
            {
                hologramShowEffect.Play();
                hologramHideEffect.Stop();
            }
            else
            {
                hologramShowEffect.Stop();
                hologramHideEffect.Play();
            }
        }


        void Awake()
        {
            var graphic = Instantiate(graphicPrefab, modelParent.transform);
            graphic.transform.localRotation = Quaternion.identity;
            graphic.transform.localScale = graphicScale;
            hologramShowEffect.transform.localScale = graphicScale;
            hologramHideEffect.transform.localScale = graphicScale;
        }

        void Start()
        {
            SetHologramActive(isActiveOnStart);

            switchGimmickTarget.OnTriggered.TakeUntilDestroy(this)
                .Subscribe(value =>
                {
                    // XOR example: with isActiveOnStart true, a switch value of true gives false
                    // (hide) and false gives true (show).
                    var active = value ^ isActiveOnStart;
                    SetHologramActive(active);

                    MasterAudio.PlaySoundAndForget(active ? appearSE : disappearSE);
                });
        }


        void OnDrawGizmos()
        {
            var defColor = Gizmos.color;
            var defMatrix = Gizmos.matrix;

            // 半透明色を設定する
            Gizmos.color = new Color(0.0f, 0.0f, 1.0f, 0.5f);

            var scale = graphicScale;
            // Lifts the origin by half the box height along pivot.up so the box's bottom rests on
            // pivot; with scale.y of 4, the centre sits 2 units up. The unit scale keeps
            // DrawCube's size equal to scale.
            Gizmos.matrix = Matrix4x4.TRS(pivot.position + scale.y / 2.0f * pivot.up, pivot.rotation, Vector3.one);

            Gizmos.DrawCube(Vector3.zero, scale);

            Gizmos.color = Color.white;
            Gizmos.DrawWireCube(Vector3.zero, scale);

            // Restores the previous gizmo colour and matrix so other gizmo drawing is unaffected.
            Gizmos.color = defColor;
            Gizmos.matrix = defMatrix;
        }
    }
}
