/*
 * Drives one mission row in the UI. Initialize stores the mission and collects its particle
 * effects; the setters fill in the description, counters, icons and strike-through line. The enter
 * and exit methods animate the row with a DOTween sequence, and both first go through
 * AnimationSetup, which completes and kills any running sequence before starting a new one, so
 * only one sequence drives the row at a time. Enter can also switch on the light band and play the
 * collected particles; that effect version runs at most once until the row exits or is disabled.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ミッションノードビュー
    /// </summary>
    public class MissionNode : MonoBehaviour, IMissionNodeSetter, IMissionNode
    {
        /// <summary>
        /// String table that holds the localized item and obstacle names inserted into
        /// descriptions.
        /// </summary>
        private static readonly string MissionItemTableReference = "MissionItemText";

        [SerializeField]
        private Transform root;

        /// <summary>
        /// 獲得ができる場合に出るテキスト
        /// </summary>
        [SerializeField]
        private LocalizeString localizeString;

        /// <summary>
        /// ノーダメージテキスト
        /// </summary>
        [SerializeField]
        private TMP_Text noDamageMissionText;

        /// <summary>
        /// シークレットテキスト
        /// </summary>
        [SerializeField]
        private TMP_Text secretMissionText;

        /// <summary>
        /// 制限時間カウントテキスト
        /// </summary>
        [SerializeField]
        private TMP_Text timeCountText;

        /// <summary>
        /// カウントテキスト
        /// </summary>
        [SerializeField]
        private TMP_Text countText;

        /// <summary>
        /// ミッションのアイコンスプライト
        /// </summary>
        [SerializeField]
        private Sprite missionIconSprite;

        /// <summary>
        /// 成功したミッションのアイコンスプライト
        /// </summary>
        [SerializeField]
        private Sprite successIconSprite;

        /// <summary>
        /// 失敗したミッションのアイコンスプライト
        /// </summary>
        [SerializeField]
        private Sprite failureIconSprite;

        /// <summary>
        /// ミッションアイコン
        /// </summary>
        [SerializeField]
        private Image missionIcon;

        /// <summary>
        /// 達成完了している場合に表示する赤い線
        /// </summary>
        [SerializeField]
        private Image closeLine;

        /// <summary>
        /// アイテムアイコン
        /// </summary>
        [SerializeField]
        private Image itemIcon;

        [SerializeField]
        private Image landmarkIcon;

        /// <summary>
        /// エフェクトのルート
        /// </summary>
        [SerializeField]
        private Transform effectRoot;

        /// <summary>
        /// ライトのエフェクト
        /// </summary>
        [SerializeField]
        private GameObject lightBand;

        /// <summary>
        /// 入場アニメーションのデータ
        /// </summary>
        [SerializeField]
        private AnimationData enterAnimationData;

        /// <summary>
        /// 退場アニメーションのデータ
        /// </summary>
        [SerializeField]
        private AnimationData exitAnimationData;

        /// <summary>
        /// ミッションデータ
        /// </summary>
        private MissionData missionData;

        public MissionData MissionData { get { return missionData; } }

        /// <summary>
        /// 自身のノードの RectTransform
        /// </summary>
        private RectTransform rectTransform;

        /// <summary>
        /// UniRx のメモリ解放
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        /// <summary>
        /// 検索高速化のためのエフェクトリスト
        /// </summary>
        private readonly List<ParticleSystem> particleSystems = new List<ParticleSystem>();

        /// <summary>
        /// 入場、停滞、退場アニメーション
        /// </summary>
        private Sequence sequence;

        /// <summary>
        /// Taken from root in Initialize. The fades in both animations use it, so Initialize must
        /// run before them.
        /// </summary>
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Set when an enter animation starts, and cleared when an exit fade completes or the
        /// object is disabled. It blocks repeated effect-playing enters.
        /// </summary>
        private bool isPlayedEnterAnimation = false;

        /// <summary>
        /// Reused buffer, so the time text can be rebuilt on each call without building a new
        /// string.
        /// </summary>
        private System.Text.StringBuilder timeCountStringBuilder = new System.Text.StringBuilder(64);

        /// <summary>
        /// Subscriptions that other code adds here are disposed together when the node is
        /// destroyed.
        /// </summary>
        public CompositeDisposable Disposables { get { return disposables; } }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="data"></param>
        public void Initialize(MissionData data)
        {
            missionData = data;

            // The light band starts hidden and each particle system found is stopped, so nothing
            // plays until PlayEnterAnimation asks for the effect.
            lightBand.SetActive(false);
            canvasGroup = root.GetComponent<CanvasGroup>();

            // Enumerating a Transform visits only its direct children, so effects nested deeper
            // under effectRoot are not collected.
            foreach (Transform t in effectRoot)
            {
                var ps = t.GetComponent<ParticleSystem>();
                if (ps == null)
                    continue;

                ps.Stop();
                particleSystems.Add(ps);
            }
        }

        /// <summary>
        /// 表示切替
        /// </summary>
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// 入場時のアニメーション
        /// </summary>
        public void PlayEnterAnimation(bool isPlayEffect)
        {
            // Only effect-playing enters are skipped when one has already run; a call with
            // isPlayEffect false always restarts the slide-in.
            if (isPlayEffect && isPlayedEnterAnimation)
                return;

            AnimationSetup();

            isPlayedEnterAnimation = true;

            var duration = enterAnimationData.Duration;

            // From() makes the root start at minus the row's width and slide to its current local
            // x; a 400-wide row starts at x = -400. The canvas group fades to fully opaque over
            // the same duration.
            sequence.Append(
                root.DOLocalMoveX(-rectTransform.sizeDelta.x, duration)
                .From()
                .SetEase(enterAnimationData.Ease)
                )
                .Join(
                canvasGroup.DOFade(1f, duration)
                );

            if (isPlayEffect)
            {
                // ここで 再生しないと ワープエフェクトのタイミングと差ができてしまう
                lightBand.SetActive(true);
                PlayEffect();
            }
        }

        /// <summary>
        /// 退場アニメーション
        /// </summary>
        public void PlayExitAnimation(System.Action onComplete)
        {
            AnimationSetup();

            lightBand.SetActive(false);

            // Only the fade is animated. When it completes, the effect guard is cleared and
            // onComplete is called directly, so callers pass a non-null action.
            sequence.Append(
                canvasGroup.DOFade(0, exitAnimationData.Duration)
                .SetEase(exitAnimationData.Ease)
                .OnComplete(() =>
                {
                    isPlayedEnterAnimation = false;
                    onComplete();
                })
                );
        }

        /// <summary>
        /// ミッション説明文の設定
        /// </summary>
        public void SetDescription()
        {
            // Maps the boxed variable to its enum name: an obstacle ID for DestroyObject, an item
            // ID for CollectItems, and empty for anything else. The value must be of the matching
            // enum type, or the cast throws.
            static string GetNameEntryKey(object value, MissionContents contents) =>
                contents switch
                {
                    MissionContents.DestroyObject => ((FieldObstacleID)value).ToString(),
                    MissionContents.CollectItems => ((ItemID)value).ToString(),
                    _ => string.Empty,
                };

            var descriptionData = missionData.DescriptionData;
            var key = missionData.DescriptionData.EntryKey;

            // Without an entry key, the node keeps whatever text it showed before.
            if (string.IsNullOrEmpty(key))
                return;

            var needsObjectName = missionData.Contents == MissionContents.CollectItems;
            var needsFieldObjectName = missionData.Contents == MissionContents.DestroyObject;

            var dict = descriptionData.LocalVariablesDictionary();

            // For item and obstacle missions, variable "0" is replaced by the localized name
            // looked up as "MissionItem_" plus the enum name, so ItemID.PresentBox_Gold becomes
            // the key MissionItem_PresentBox_Gold. The new dictionary holds only "0", so any other
            // local variables are dropped.
            if ((needsObjectName || needsFieldObjectName)
                && descriptionData.LocalVariablesDictionary().TryGetValue("0", out var value))
            {
                var fieldItemEntryKey = $"MissionItem_{GetNameEntryKey(value, missionData.Contents)}";
                var localizedString = new UnityEngine.Localization.LocalizedString(MissionItemTableReference, fieldItemEntryKey);

                dict = new()
                {
                    { "0", localizedString.GetLocalizedString() }
                };
            }

            localizeString.SetEntry(key, dict);
        }

        /// <summary>
        /// ノーダメージ (被弾したコンテンツは赤い線と斜線) の表示
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveNoDamageMissionText(bool isActive)
        {
            noDamageMissionText.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// シークレットミッションテキストの表示
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveSecretMissionText(bool isActive)
        {
            secretMissionText.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// ミッションを達成できる時間をテキストに設定する
        /// </summary>
        /// <param name="elapsedTime"></param>
        /// <param name="limitTime"></param>
        public void SetTimeCountText(float elapsedTime, float limitTime)
        {
            timeCountStringBuilder.Clear();

            // Remaining time never drops below zero. Elapsed 12.5 with limit 30 gives " [17.50 /
            // 30.00]", and elapsed 40 gives " [0.00 / 30.00]"; n2 uses the current culture's
            // separators.
            var remainingTime = Mathf.Max(limitTime - elapsedTime, 0f);

            // 数を形成
            timeCountStringBuilder.Append(" [");

            //小数点 2 桁で送る
            timeCountStringBuilder.AppendFormat("{0:n2} / {1:n2}", remainingTime, limitTime);
            timeCountStringBuilder.Append("]");

            // The builder always holds the bracketed text here, so visibility follows limitTime
            // alone: a limit of 0 or less hides the counter.
            timeCountText.gameObject.SetActive(limitTime > 0 && timeCountStringBuilder.Length > 0);
            timeCountText.SetText(timeCountStringBuilder);
        }

        /// <summary>
        /// ミッションのカウント設定
        /// </summary>
        /// <param name="text"></param>
        public void SetCountText(string text)
        {
            // Null or empty text hides the counter.
            countText.gameObject.SetActive(!string.IsNullOrEmpty(text));
            countText.SetText(text);
        }

        /// <summary>
        /// アイテムアイコンの表示制御
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveItemIcon(bool isActive)
        {
            itemIcon.gameObject.SetActive(isActive);
        }

        public void SetActiveLandmarkIcon(bool isActive)
        {
            landmarkIcon.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// アイテムアイコンのスプライト設定
        /// </summary>
        /// <param name="sprite"></param>
        public void SetItemIconSprite(Sprite sprite)
        {
            itemIcon.sprite = sprite;
            // A null sprite hides the icon instead of showing an empty image.
            itemIcon.gameObject.SetActive(sprite != null);
        }

        /// <summary>
        /// アイコンスプライトの変更
        /// </summary>
        public void ChangeDefaultIcon()
        {
            missionIcon.sprite = missionIconSprite;
        }

        public void ChangeSucceedIcon()
        {
            missionIcon.sprite = successIconSprite;
        }
        
        public void ChangeFailedIcon()
        {
            missionIcon.sprite = failureIconSprite;
        }

        /// <summary>
        /// 赤い線の表示
        /// </summary>
        /// <param name="isEnabled"></param>
        public void SetEnableCloseLine(bool isEnabled)
        {
            closeLine.enabled = isEnabled;
        }

        /// <summary>
        /// アニメーションのセットアップ
        /// </summary>
        private void AnimationSetup()
        {
            // エフェクトを出してはいけないタイミングもあるので初期化
            lightBand.SetActive(false);

            // このノードの RectTransform を取得する
            if (rectTransform == null)
                rectTransform = GetComponent<RectTransform>();

            // 前回操作していたアニメーションを削除
            sequence?.Kill(true);
            // 新規
            sequence = DOTween.Sequence();
        }

        /// <summary>
        /// ミッション獲得エフェクトを再生する
        /// </summary>
        private void PlayEffect()
        {
            // Plays the systems cached by Initialize, so no hierarchy search happens here.
            foreach (var ps in particleSystems)
            {
                ps.Play();
            }
        }

        /// <summary>
        /// ディアクティブ時の処理
        /// </summary>
        private void OnDisable()
        {
            // Lets the effect-playing enter run again after the row is reactivated.
            isPlayedEnterAnimation = false;
        }

        /// <summary>
        /// 破棄
        /// </summary>
        private void OnDestroy()
        {
            Utility.KillTween(ref sequence, true);

            disposables.Dispose();
            disposables.Clear();
        }

        /// <summary>
        /// Serialized duration and easing pair, editable in the Inspector, used by one enter or
        /// exit animation.
        /// </summary>
        [System.Serializable]
        private class AnimationData
        {
            [SerializeField]
            private float duration;

            [SerializeField]
            private DG.Tweening.Ease ease;

            public float Duration { get { return duration; } }
            public Ease Ease { get { return ease; } }
        }
    }
}
