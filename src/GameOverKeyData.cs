/*
 * Holds the string keys for the game over and continue screens, with a container key and a view
 * key for each. A separate key covers the game over menu view, and all values are set in the
 * editor.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "GameOverKeyData", menuName = "Gardador/SBW/GameOverKeyData")]
    public class GameOverKeyData : ScriptableObject, IGameOverKeyData
    {
        public string GameOverContainerKey => gameOverContainerKey;
        public string GameOverViewKey => gameOverViewKey;
        public string GameOverMenuViewKey => gameOverMenuViewKey;
        public string GameContinueContainerKey => gameContinueContainerKey;
        public string GameContinueViewKey => gameContinueViewKey;

        [SerializeField] private string gameOverContainerKey;
        [SerializeField] private string gameOverViewKey;
        [SerializeField] private string gameOverMenuViewKey;
        [SerializeField] private string gameContinueContainerKey;
        [SerializeField] private string gameContinueViewKey;
    }
}
