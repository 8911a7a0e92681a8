/*
 * Drives the overview world map page. It builds scroll view buttons, shows world details such as
 * the preview image, name sprite, number and treasure count, and pans the map so the chosen world
 * icon sits at a fixed spot. Buttons made by CreateButton before Initialize are handed to the
 * horizontal scroll view there, and each one lights its selection frame when the scroll view's
 * selected index matches its own position. Map panning runs as a per-frame subscription held in a
 * CompositeDisposable, so starting a new pan clears the previous one. Effects are loaded through
 * Addressables on first use, cached, and released on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// WorldMapMenuPageの俯瞰モードのメニュー画面
    /// </summary>
    public class WorldMapMenuPageView : Page
    {
        /// <summary>
        /// Pairs an Addressables reference with the object instantiated from it. Despite its name,
        /// Prefab holds that scene instance, which PlayEffect toggles and OnDestroy destroys.
        /// </summary>
        private class EffectData
        {
            public AssetReferenceGameObject Reference { get; private set; }
            public GameObject Prefab { get; private set; }

            public EffectData(AssetReferenceGameObject reference, GameObject prefab)
            {
                this.Reference = reference;
                this.Prefab = prefab;
            }
        }

        [SerializeField]
        private HorizontalScrollView horizontalScrollView;
        [SerializeField]
        private Image worldPreviewImage;
        [SerializeField]
        private Image hiddenTomIcon;
        [SerializeField]
        private LocalizeSprite worldNameLocalizeSprite;
        [SerializeField]
        private TMP_Text treasureCountText;
        [SerializeField]
        private WorldMapLocationCursor worldMapLocationCursor;
        [SerializeField]
        private List<WorldIcon> worldIcons;
        [SerializeField]
        private Transform mapRoot;
        [SerializeField]
        private WorldMapButton worldMapButtonPrefab;
        [SerializeField]
        private MultiplayerEventSystem multiplayerEventSystem;
        [SerializeField]
        private InputSystemUIInputModule uiInputModule;
        [SerializeField]
        private float duration;
        [SerializeField]
        private Transform effectRoot;
        [SerializeField]
        private LocalizeString worldNumberLocalize;

        /// <summary>
        /// CreateButton fills this list, and a button's index here is the index compared with the
        /// scroll view's selected index.
        /// </summary>
        private readonly List<IWorldMapButtonSetter> buttons = new List<IWorldMapButtonSetter>();
        private readonly AddressableAssetLoader assetLoader = new AddressableAssetLoader();
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        private readonly List<EffectData> effectDataList = new List<EffectData>();

        [Inject]
        private DiContainer container;

        private Vector3 startMapRootLocalPosition;
        private Transform currentTarget;

        public IScrollViewSetter ScrollView => horizontalScrollView;
        public IReadOnlyList<IWorldIcon> WorldIcons => worldIcons;
        public InputSystemUIInputModule UIInputModule => uiInputModule;

        public override IEnumerator Initialize()
        {
            startMapRootLocalPosition = mapRoot.localPosition;
            horizontalScrollView.Initialize(worldMapButtonPrefab.gameObject,
                buttons.Select(x => x.Button).ToList());
            horizontalScrollView.SetMultiplayerEventSystem(multiplayerEventSystem);
            for (var i = 0; i < buttons.Count; i++)
            {
                // The index is copied to a local so that each subscription compares against its
                // own value rather than the shared loop variable.
                var index = i;
                var button = buttons[index];
                horizontalScrollView.SelectButtonIndex
                                    .TakeUntilDestroy(this)
                                    .Subscribe(selectIndex => { button.SetSelectionFrameEnable(index == selectIndex); }
                                     );
            }

            yield break;
        }

        /// <summary>
        /// ワールドマップのアイコンを遊べるかどうかにより表示を制御する
        /// </summary>
        public void SetActiveWorldIcons(int clearWorld, IReadOnlyList<int> hideIDList)
        {
            for (var i = 0; i < WorldIcons.Count; i++)
            {
                // An icon shows only when its index is not in hideIDList and is at most
                // clearWorld. With clearWorld 2, icons 0 to 2 show unless hidden, and icons 3 and
                // up stay hidden.
                WorldIcons[i].SetActive(!hideIDList.Contains(i) && !(clearWorld < i));
            }
        }

        public void SetWorldPreviewImage(Sprite sprite)
        {
            worldPreviewImage.sprite = sprite;
        }

        public void SetWorldNameSpriteEntryKey(string entryKey)
        {
            worldNameLocalizeSprite.SetEntry(entryKey);
        }

        public void SetTreasureCountText(int count, int maxCount)
        {
            treasureCountText.SetText($"{count} / {maxCount}");
        }

        public void SetMapRootPosition(Transform target, Vector3 offset)
        {
            // A null target, or the target already being panned to, leaves the running animation
            // untouched.
            if (target == null || target == currentTarget)
            {
                return;
            }

            // Stops any pan still in progress so that only one subscription moves mapRoot and the
            // cursor.
            disposable.Clear();
            PlayMapRootPositionAnimation(target, offset);
        }

        public void SetEnableHiddenTomIcon(bool isActive)
        {
            hiddenTomIcon.gameObject.SetActive(isActive);
        }

        public IWorldMapButtonSetter CreateButton()
        {
            // The button is instantiated through the Zenject container so its injected fields are
            // filled, and it is parented under the scroll view content.
            var button = container.InstantiatePrefabForComponent<IWorldMapButtonSetter>(worldMapButtonPrefab,
                horizontalScrollView.Content);
            buttons.Add(button);
            return button;
        }
        
        public void SetEnableAllButton(bool isEnable)
        {
            foreach (var button in buttons)
            {
                button.Button.SetEnable(isEnable);
            }
        }

        public void SetWorldNumberText(int world)
        {
            worldNumberLocalize.SetEntry("File_WorldNumber", new Dictionary<string, object>()
            {
                { "0", world }
            });
        }

        /// <summary>
        /// レベルの位置アニメーション
        /// </summary>
        /// <param name="target"></param>
        /// <param name="offset"></param>
        private void PlayMapRootPositionAnimation(Transform target, Vector3 offset)
        {
            var elapsedTime = 0f;
            var rate = 0f;
            var startTime = Time.timeSinceLevelLoad;

            // Parenting the cursor to the target means a local position of zero puts it on the
            // target, which is the position the pan eases it towards.
            worldMapLocationCursor.transform.SetParent(target);

            // 選択中のレベルの位置を画面の中心に寄せる作業
            // 現在のmapRootの位置
            // 注視アイコンの位置
            // mapRootのlocalPositionとワールド空間の位置の差分を取りアイコンの位置にそろえる
            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Moves the map so the target lands where the map origin started, shifted by
                    // offset. For example, start (0,0,0), target (300,100,0) and offset (0,-50,0)
                    // give (-300,-150,0).
                    var targetPosition = startMapRootLocalPosition - target.localPosition + offset;
                    var cursorTargetPosition = Vector3.zero;

                    elapsedTime = Time.timeSinceLevelLoad - startTime;
                    // Rate climbs from 0 to 1 over duration, and each frame lerps from the current
                    // position rather than from the start, so the movement eases out. With
                    // duration 0.5, at 0.25 seconds the map covers half of the remaining distance.
                    rate = Mathf.Clamp01(elapsedTime / duration);

                    // Once duration has passed, both positions snap to their targets and the
                    // subscription is cleared.
                    if (elapsedTime > duration)
                    {
                        mapRoot.localPosition = targetPosition;
                        worldMapLocationCursor.transform.localPosition = cursorTargetPosition;
                        disposable.Clear();
                    }

                    mapRoot.localPosition = Vector3.Lerp(mapRoot.localPosition, targetPosition, rate);
                    worldMapLocationCursor.transform.localPosition =
                        Vector3.Lerp(worldMapLocationCursor.transform.localPosition, cursorTargetPosition, rate);
                })
                .AddTo(disposable);
            currentTarget = target;
        }

        public async UniTask PlayEffect(AssetReferenceGameObject effectPrefabReference)
        {
            // Each reference is instantiated at most once under effectRoot and is reused on later
            // calls.
            var effectData = effectDataList.Where(x => x.Reference == effectPrefabReference).FirstOrDefault();
            if (effectData == null)
            {
                var prefab = await assetLoader.LoadAsync<GameObject>(effectPrefabReference);
                // On a failed load effectData stays null, so the loop below deactivates every
                // cached effect.
                if (prefab == null)
                {
                    Debug.LogError("エフェクトのPrefabが見つかりませんでした");
                }
                else
                {
                    var effectObject = Instantiate(prefab, effectRoot);
                    effectObject.transform.localPosition = Vector3.zero;
                    effectData = new EffectData(effectPrefabReference, effectObject);
                    effectDataList.Add(effectData);
                }
            }

            // Only the effect for this reference stays active; all others are switched off.
            foreach (var data in effectDataList)
            {
                data.Prefab.SetActive(data == effectData);
            }
        }

        private void Awake()
        {
            horizontalScrollView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            horizontalScrollView.RemoveLifecycleEvent(this);
            
            // Each cached effect instance is destroyed, and its Addressables handle is released
            // through the same loader that loaded it.
            foreach (var effectData in effectDataList)
            {
                Destroy(effectData.Prefab);
                assetLoader.Release(effectData.Reference);
            }

            effectDataList.Clear();

            container = null;
        }
    }
}
