/*
 * Maps speaker IDs to Addressable icon sprites for the message window. FindIconSprite finds the
 * SpeakerData with a matching ID, passes its sprite reference to this asset's
 * AddressableAssetLoader and returns the loaded sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [System.Serializable]
    public class SpeakerData
    {
        [SerializeField] private string speakerID;
        [SerializeField] private AssetReferenceSprite iconReferenceSprite;

        public string SpeakerID => speakerID;
        public AssetReferenceSprite IconReferenceSprite => iconReferenceSprite;
    }
    
    [CreateAssetMenu(fileName = "MessageWindowData", menuName = "Gardador/SBW/MessageWindowData")]
    public class MessageWindowData : ScriptableObject, IMessageWindowData
    {
        [SerializeField] private List<SpeakerData> speakerDataList = new ();
        /// <summary>
        /// Not serialized, so each instance of this asset has its own loader, shared by every icon
        /// lookup.
        /// </summary>
        private readonly AddressableAssetLoader assetLoader = new ();

        public Sprite FindIconSprite(string id)
        {
            // Expects an entry for the id to exist; string == compares ordinally, and duplicate
            // IDs resolve to the earliest entry in the list.
            AssetReferenceSprite assetReferenceSprite
                = speakerDataList.Find(x => x.SpeakerID == id).IconReferenceSprite;

            return assetLoader.Load(assetReferenceSprite);
        }
    }
}
