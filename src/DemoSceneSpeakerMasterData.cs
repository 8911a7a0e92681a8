/*
 * Lists the demo scene speakers, each a name paired with a TextMesh Pro sprite asset, and exposes
 * them read-only as an ordered list.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class DemoSceneSpeakerData
    {
        public string SpeakerName => speakerName;
        public TMP_SpriteAsset SpeakerSpriteAsset => speakerSpriteAsset;

        [SerializeField] private string speakerName;
        [SerializeField] private TMP_SpriteAsset speakerSpriteAsset;
    }
    
    [CreateAssetMenu(fileName = "DemoSceneSpeakerMasterData", menuName = "Gardador/SBW/DemoSceneSpeakerMasterData")]
    public class DemoSceneSpeakerMasterData : ScriptableObject, IDemoSceneSpeakerMasterData
    {
        public IReadOnlyList<DemoSceneSpeakerData> DataList => dataList;
        
        /// <summary>
        /// Stops the inspector from offering drag reordering for this list; DataList still returns
        /// the entries in their stored order.
        /// </summary>
        [NonReorderable]
        [SerializeField] private List<DemoSceneSpeakerData> dataList = new();
    }
}
