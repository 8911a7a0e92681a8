/*
 * Picks the icon sprite for a key guide button by controller type and button type. Each controller
 * entry holds its own list of button-to-icon pairs, so the same button type can map to different
 * icons on different controllers. The outer list is searched first, then the chosen controller's
 * button list. The resulting addressable reference is loaded through the asset's loader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [Serializable]
    public class KeyGuideControllerData
    {
        [SerializeField] private KeyGuideControllerType type;
        [SerializeField] private List<KeyGuideButtonData> keyGuideButtonDataList;

        public KeyGuideControllerType KeyGuideControllerType => type;
        public IReadOnlyList<KeyGuideButtonData> KeyGuideButtonDataList => keyGuideButtonDataList;

        /// <summary>
        /// Returns the first match by button type; the button must be in this controller's list,
        /// because a miss leaves null before IconReferenceSprite is read.
        /// </summary>
        public AssetReferenceSprite FindIconReferenceSprite(KeyGuideButtonType buttonType) =>
            keyGuideButtonDataList
                .Find(x => x.KeyGuideButtonType == buttonType)
                .IconReferenceSprite;
    }

    [Serializable]
    public class KeyGuideButtonData
    {
        public KeyGuideButtonType KeyGuideButtonType => type;
        public AssetReferenceSprite IconReferenceSprite => iconReferenceSprite;

        [SerializeField] private KeyGuideButtonType type;
        [SerializeField] private AssetReferenceSprite iconReferenceSprite;
    }
    
    [CreateAssetMenu(fileName = "KeyGuideButtonsData", menuName = "Gardador/SBW/KeyGuideButtonsData")]
    public class KeyGuideButtonsData : ScriptableObject, IKeyGuideButtonsData
    {
        [SerializeField] private List<KeyGuideControllerData> keyGuideControllerDataList = new();
        
        private readonly AddressableAssetLoader assetLoader = new();

        /// <summary>
        /// Both lookups need a match: a controller type with no entry leaves Find with null before
        /// FindIconReferenceSprite is called.
        /// </summary>
        public Sprite FindIconSprite(KeyGuideControllerType controllerType, KeyGuideButtonType buttonType)
        {
            var assetReferenceSprite = keyGuideControllerDataList
                .Find(x => x.KeyGuideControllerType == controllerType)
                .FindIconReferenceSprite(buttonType);

            return assetLoader.Load<Sprite>(assetReferenceSprite);
        }
    }
}
