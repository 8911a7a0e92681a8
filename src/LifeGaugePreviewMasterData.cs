/*
 * Holds the life gauge preview prefab and a two-component integer texture size, both set in the
 * editor and read through ILifeGaugePreviewMasterData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "LifeGaugePreviewMasterData",
        menuName = "Gardador/SBW/Preview/LifeGaugePreviewMasterData")]
    public class LifeGaugePreviewMasterData : ScriptableObject, ILifeGaugePreviewMasterData
    {
        public LifeGaugePreview LifeGaugePreviewPrefab => lifeGaugePreviewPrefab;
        public Vector2Int TextureSize => textureSize;
        
        [SerializeField] private LifeGaugePreview lifeGaugePreviewPrefab;
        [SerializeField] private Vector2Int textureSize;
    }
}
