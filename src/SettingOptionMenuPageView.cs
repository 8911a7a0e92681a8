/*
 * Page that holds the option item list and the caption and guide texts the presenter drives.
 * CreateItem instantiates the item prefab under contents through the Zenject container, so the
 * item's injected fields are filled, and records it in buttons. Initialize passes the buttons
 * recorded so far to the scroll view together with the prefab. Awake and OnDestroy register and
 * unregister this page with the scroll view's lifecycle events.
 */
using UnityEngine;
using Zenject;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Gardador.SBW
{
    public class SettingOptionMenuPageView :
        UnityScreenNavigator.Runtime.Core.Page.Page
    {
        private readonly List<ISettingOptionItemSetter> buttons = new List<ISettingOptionItemSetter>();
        /// <summary>
        /// Table name that guide text keys are looked up in.
        /// </summary>
        private static readonly string TableReference = "MenuText";

        [SerializeField]
        private VerticalScrollView verticalScrollView = default;
        public ICursor Cursor => cursor;
        [SerializeField]
        private Cursor cursor = default;

        [SerializeField]
        private SettingOptionItem itemPrefab = default;

        [SerializeField]
        private Transform contents = default;

        [SerializeField]
        LocalizeString captionText = default;

        [SerializeField]
        ScrollText guideScrollText = default;

        [Inject]
        private DiContainer container = default;

        public IScrollViewSetter ScrollView => verticalScrollView;
        /// <summary>
        /// Exposes the live list in creation order, which the presenter indexes when restoring
        /// defaults.
        /// </summary>
        public List<ISettingOptionItemSetter> Buttons => buttons;

        public override IEnumerator Initialize()
        {
            verticalScrollView.Initialize(itemPrefab.gameObject, buttons.Select(button => button.Button).ToList());
            yield break;
        }

        public ISettingOptionItemSetter CreateItem()
        {
            var item = container.InstantiatePrefabForComponent<ISettingOptionItemSetter>(itemPrefab, contents);
            buttons.Add(item);
            return item;
        }

        public void SetActiveCaptionText(bool isActive)
        {
            captionText.gameObject.SetActive(isActive);
        }

        public void SetCaptionTextEntryKey(string key)
        {
            captionText.SetEntry(key);
        }

        public void SetContentGuideScrollText(string key)
        {
            // An empty or whitespace key hides the guide text, but the content is still set and
            // playback still started.
            guideScrollText.gameObject.SetActive(!string.IsNullOrWhiteSpace(key));
            guideScrollText.SetContent(TableReference, key);
            guideScrollText.Play();
        }

        private void Awake()
        {
            verticalScrollView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            verticalScrollView.RemoveLifecycleEvent(this);
            container = null;
        }
    }
}
