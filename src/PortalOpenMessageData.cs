/*
 * Stores the two lines of dialogue shown when a portal opens, one for the current area and one for
 * another area. Each MessageData pairs a text entry key with voice metadata. The asset exposes
 * both only as IMessageData, whose members shown here are read-only properties.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲートオープンメッセージで表示するセリフのデータ
    /// </summary>
    [Serializable]
    public class MessageData : IMessageData
    {
        [SerializeField] private string messageEntryKey;
        [SerializeField] private VoiceMetadata voiceMetaData;
        
        public string MessageEntryKey => messageEntryKey;
        public VoiceMetadata VoiceMetaData => voiceMetaData;
    }

    [CreateAssetMenu(fileName = "PortalOpenMessageData", menuName = "Gardador/SBW/PortalOpenMessageData")]
    public class PortalOpenMessageData : ScriptableObject, IPortalOpenMessageData
    {
        [SerializeField] 
        private MessageData currentAreaPortalOpenMessageData;
        [SerializeField] 
        private MessageData otherAreaPortalOpenMessageData;
        public IMessageData CurrentAreaPortalOpenMessageData => currentAreaPortalOpenMessageData;
        public IMessageData OtherAreaPortalOpenMessageData => otherAreaPortalOpenMessageData;
    }
}
