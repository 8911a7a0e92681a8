/*
 * Asset holding the main page container key and the main modal container key, set in the inspector
 * and read unchanged through IMainContainerKeyData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "MainContainerKeyData", menuName = "Gardador/SBW/MainContainerKeyData")]
    public class MainContainerKeyData : ScriptableObject, IMainContainerKeyData
    {
        [SerializeField] private string mainPageContainerKey;
        [SerializeField] private string mainModalContainerKey;

        public string MainPageContainerKey => mainPageContainerKey;
        public string MainModalContainerKey => mainModalContainerKey;
    }
}
