/*
 * Asset exposing a single inspector-set score view key through IScoreKeyData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "ScoreKeyData", menuName = "Gardador/SBW/ScoreKeyData")]
    public class ScoreKeyData : ScriptableObject, IScoreKeyData
    {
        [SerializeField] private string scoreViewKey;
        public string ScoreViewKey => scoreViewKey;
    }
}
