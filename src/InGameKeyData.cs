/*
 * Gathers the string keys for in-game UI pieces: combo counter, score, tutorial, mission guide
 * message, boss life gauge, stage map, portal key counter, life gauge and present box counter.
 * Most pieces have both a view key and a container key. Combo counter, score and tutorial have
 * only a container key here. Each property returns its serialized field unchanged.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "InGameKeyData", menuName = "Gardador/SBW/InGameKeyData")]
    public class InGameKeyData : ScriptableObject, IInGameKeyData
    {
        public string ComboCounterContainerKey => comboCounterContainerKey;
        public string ScoreContainerKey => scoreContainerKey;
        public string TutorialContainerKey => tutorialContainerKey;
        public string MissionGuidMessageViewKey => missionGuidMessageViewKey;
        public string MissionGuidMessageContainerKey => missionGuidMessageContainerKey;
        public string BossLifeGaugeContainerKey => bossLifeGaugeContainerKey;
        public string BossLifeGaugeViewKey => bossLifeGaugeViewKey;
        public string StageMapViewKey => stageMapViewKey;
        public string StageMapContainerKey => stageMapContainerKey;
        /// <summary>
        /// The portal key counter pairs its view key with a page container key rather than a plain
        /// container key.
        /// </summary>
        public string PortalKeyCounterViewKey => portalKeyCounterViewKey;
        public string PortalKeyCounterPageContainerKey => portalKeyCounterPageContainerKey;
        public string LifeGaugeViewKey => lifeGaugeViewKey;
        /// <summary>
        /// The life gauge's second key is named as a page counter key, not a container key, and
        /// callers read it under that name.
        /// </summary>
        public string LifeGaugePageCounterKey => lifeGaugePageCounterKey;
        public string PresentBoxCounterViewKey => presentBoxCounterViewKey;
        public string PresentBoxCounterContainerKey => presentBoxCounterContainerKey;

        [SerializeField] private string comboCounterContainerKey;
        [SerializeField] private string scoreContainerKey;
        [SerializeField] private string tutorialContainerKey;
        /// <summary>
        /// The field order here differs from the property order for the mission guide keys; this
        /// only changes the order in which the inspector lists them.
        /// </summary>
        [SerializeField] private string missionGuidMessageContainerKey;
        [SerializeField] private string missionGuidMessageViewKey;
        [SerializeField] private string bossLifeGaugeContainerKey;
        [SerializeField] private string bossLifeGaugeViewKey;
        [SerializeField] private string stageMapViewKey;
        [SerializeField] private string stageMapContainerKey;
        [SerializeField] private string portalKeyCounterViewKey;
        [SerializeField] private string portalKeyCounterPageContainerKey;
        [SerializeField] private string lifeGaugeViewKey;
        [SerializeField] private string lifeGaugePageCounterKey;
        [SerializeField] private string presentBoxCounterViewKey;
        [SerializeField] private string presentBoxCounterContainerKey;
    }
}
