/*
 * An asset holding a single inspector-set world map menu key string, exposed read-only through
 * IWorldMapMenuKeyData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "WorldMapMenuKeyData", menuName = "Gardador/SBW/WorldMapMenuKeyData")]
    public class WorldMapMenuKeyData : ScriptableObject, IWorldMapMenuKeyData
    {
        [SerializeField] private string worldMapMenuKey;

        public string WorldMapMenuKey => worldMapMenuKey;
    }
}
