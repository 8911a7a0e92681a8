/*
 * An asset that stores eight strings for the status menu containers and views, set in the
 * inspector and exposed unchanged through read-only IStatusMenuKeyData properties.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "StatusMenuKeyData", menuName = "Gardador/SBW/StatusMenuKeyData")]
    public class StatusMenuKeyData : ScriptableObject, IStatusMenuKeyData
    {
        /// <summary>
        /// No field is checked here; each key is handed to callers exactly as it was stored.
        /// </summary>
        [SerializeField] private string statusPageContainerKey;
        [SerializeField] private string statusModalContainerKey;
        [SerializeField] private string statusViewKey;
        [SerializeField] private string statusTopViewKey;
        [SerializeField] private string abilityListViewKey;
        [SerializeField] private string abilitySetViewKey;
        [SerializeField] private string costumeViewKey;
        [SerializeField] private string statusReadyViewKey;

        public string StatusPageContainerKey => statusPageContainerKey;
        public string StatusModalContainerKey => statusModalContainerKey;
        public string StatusViewKey => statusViewKey;
        public string StatusTopViewKey => statusTopViewKey;
        public string AbilityListViewKey => abilityListViewKey;
        public string AbilitySetViewKey => abilitySetViewKey;
        public string CostumeViewKey => costumeViewKey;
        public string StatusReadyViewKey => statusReadyViewKey;
    }
}
