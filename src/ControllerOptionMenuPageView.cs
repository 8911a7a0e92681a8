/*
 * Page view for the controller option screen. SetContent gives each control label one localization
 * entry key. SetControllerImage picks a platform-specific controller sprite, loads it through an
 * Addressables loader and, on Switch, moves labels according to a named layout.
 * ClearControllerImage detaches the sprite and clears the loader. Layout changes apply per label,
 * and only to elements flagged IsOverride.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class ControllerOptionMenuPageView : Page
    {
        [SerializeField] private LocalizeString controllerOptionTypeText;
        [SerializeField] private LocalizeString touchPadText;
        [SerializeField] private LocalizeString optionButtonText;
        [SerializeField] private LocalizeString leftShoulderButtonText;
        [SerializeField] private LocalizeString rightShoulderButtonText;
        [SerializeField] private LocalizeString DPadText;
        [SerializeField] private LocalizeString westButtonText;
        [SerializeField] private LocalizeString northButtonText;
        [SerializeField] private LocalizeString eastButtonText;
        [SerializeField] private LocalizeString southButtonText;
        [SerializeField] private LocalizeString leftStickText;
        [SerializeField] private LocalizeString rightStickText;
        [SerializeField] private Image controllerImage;

        /// <summary>
        /// The PS4 sprite is used on every platform that is neither PS5 nor Switch.
        /// </summary>
        [SerializeField] private AssetReferenceSprite controllerPS4SpriteReference;
        [SerializeField] private AssetReferenceSprite controllerPS5SpriteReference;
        [SerializeField] private AssetReferenceSprite controllerSwitchDefaultSpriteReference;
        [SerializeField] private AssetReferenceSprite controllerSwitchJoySingleSpriteReference;

        /// <summary>
        /// Looked up by Name; on Switch an entry named SwitchDefault must exist, since First throws
        /// when nothing matches.
        /// </summary>
        [SerializeField] private PlatformLayout[] platformLayouts;

        /// <summary>
        /// Holds what SetControllerImage loads; ClearControllerImage clears it after detaching the
        /// sprite from the image.
        /// </summary>
        private readonly AddressableAssetLoader assetLoader = new AddressableAssetLoader();

        /// <summary>
        /// Runs on every layout type change; it swaps only text entries and leaves positions set by
        /// SetPlatformLayout alone.
        /// </summary>
        public void SetContent(ControllerOptionContent content)
        {
            controllerOptionTypeText.SetEntry(content.ControllerOptionTypeEntryKey);
            touchPadText.SetEntry(content.TouchPadEntryKey);
            optionButtonText.SetEntry(content.OptionButtonEntryKey);
            leftShoulderButtonText.SetEntry(content.LeftShoulderButtonEntryKey);
            rightShoulderButtonText.SetEntry(content.RightShoulderButtonEntryKey);
            DPadText.SetEntry(content.DPadEntryKey);
            westButtonText.SetEntry(content.WestButtonEntryKey);
            northButtonText.SetEntry(content.NorthButtonEntryKey);
            eastButtonText.SetEntry(content.EastButtonEntryKey);
            southButtonText.SetEntry(content.SouthButtonEntryKey);
            leftStickText.SetEntry(content.LeftStickEntryKey);
            rightStickText.SetEntry(content.RightStickEntryKey);
        }

        public void SetControllerImage()
        {
            var assetReference = controllerPS4SpriteReference;
            if (Application.platform == RuntimePlatform.PS5)
            {
                assetReference = controllerPS5SpriteReference;
            }
            else if (Application.platform == RuntimePlatform.Switch)
            {
                // With isJoyCon false, the Switch branch picks the default Switch sprite and the
                // SwitchDefault layout.
                bool isJoyCon = false;
                assetReference = isJoyCon ? controllerSwitchJoySingleSpriteReference : controllerSwitchDefaultSpriteReference;

                var name = isJoyCon ? "SwitchJoySingle" : "SwitchDefault";
                SetPlatformLayout(platformLayouts.First(x => x.Name == name));
            }

            controllerImage.sprite = assetLoader.Load<Sprite>(assetReference);
        }

        public void ClearControllerImage()
        {
            controllerImage.sprite = null;
            assetLoader.Clear();
        }

        private void SetPlatformLayout(PlatformLayout layout)
        {
            // Elements not flagged IsOverride keep their scene placement; flagged ones have
            // anchors, pivot, local position, visibility and alignment replaced together.
            void SetOverridePosition(LocalizeString localizeString, PlatformLayout.Element element)
            {
                if (!element.IsOverride)
                {
                    return;
                }

                var rectTransform = localizeString.transform as RectTransform;
                rectTransform.anchorMin = element.AnchorMin;
                rectTransform.anchorMax = element.AnchorMax;
                rectTransform.pivot     = element.Pivot;
                rectTransform.localPosition = element.Position;
                // Only the text component is toggled, so a hidden label keeps its GameObject
                // active.
                localizeString.TextMeshPro.enabled = element.IsVisible;
                localizeString.TextMeshPro.horizontalAlignment = element.HorizontalAlignment;
            }

            // The controller type label has no PlatformLayout entry and is never moved.
            SetOverridePosition(touchPadText, layout.touchPad);
            SetOverridePosition(optionButtonText, layout.optionButton);
            SetOverridePosition(leftShoulderButtonText, layout.leftShoulderButton);
            SetOverridePosition(rightShoulderButtonText, layout.rightShoulderButton);
            SetOverridePosition(DPadText, layout.DPad);
            SetOverridePosition(westButtonText, layout.westButton);
            SetOverridePosition(northButtonText, layout.northButton);
            SetOverridePosition(eastButtonText, layout.eastButton);
            SetOverridePosition(southButtonText, layout.southButton);
            SetOverridePosition(leftStickText, layout.leftStick);
            SetOverridePosition(rightStickText, layout.rightStick);
        }

        [Serializable]
        private class PlatformLayout
        {
            public string Name;
            public Element touchPad;
            public Element optionButton;
            public Element leftShoulderButton;
            public Element rightShoulderButton;
            public Element DPad;
            public Element westButton;
            public Element northButton;
            public Element eastButton;
            public Element southButton;
            public Element leftStick;
            public Element rightStick;

            /// <summary>
            /// Defaults give centred anchors and pivot at (0.5, 0.5) and visible text, so a new
            /// element needs only IsOverride and a position.
            /// </summary>
            [Serializable]
            public class Element
            {
                public bool IsOverride;
                public Vector2 AnchorMin = new Vector2(0.5f, 0.5f);
                public Vector2 AnchorMax = new Vector2(0.5f, 0.5f);
                public Vector2 Pivot = new Vector2(0.5f, 0.5f);
                public Vector3 Position;
                public bool IsVisible = true;
                public HorizontalAlignmentOptions HorizontalAlignment;
            }
        }
    }
}
