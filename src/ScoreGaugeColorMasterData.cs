/*
 * Maps player IDs to a score gauge colour and a matching text colour. Both finders scan dataList
 * for the first entry with that ID and read one colour from it, so every player ID requested needs
 * an entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [System.Serializable]
    public class ScoreGaugeColor
    {
        [SerializeField] int playerId;
        [SerializeField] Color gaugeColor;
        [SerializeField] Color textColor;
        
        public int PlayerId => playerId;
        public Color GaugeColor => gaugeColor;
        public Color TextColor => textColor;
    }
    
    [CreateAssetMenu(fileName = "ScoreGaugeColorMasterData", menuName = "Gardador/SBW/ScoreGaugeColorMasterData")]
    public class ScoreGaugeColorMasterData : ScriptableObject, IScoreGaugeColorMasterData
    {
        [SerializeField] List<ScoreGaugeColor> dataList = new();

        public Color FindGaugeColor(int playerId)
        {
            return dataList.Find(x => x.PlayerId == playerId).GaugeColor;
        }

        public Color FindTextColor(int playerId)
        {
            return dataList.Find(x => x.PlayerId == playerId).TextColor;
        }
    }
}
