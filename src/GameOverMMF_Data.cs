/*
 * Configures the game over buttons with the same split used for the file select dialog. One table
 * maps each button type to a label text key, and a separate list holds the types to display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class GameOverButtonData
    {
        public GameOverButtonType GameOverButtonType => type;
        public string LabelTextKey => labelTextKey;

        [SerializeField] private GameOverButtonType type;
        [SerializeField] private string labelTextKey;
    }
    
    [CreateAssetMenu(fileName = "GameOverButtonsData", menuName = "Gardador/SBW/GameOverButtonsData")]
    public class GameOverButtonsData : ScriptableObject, IGameOverButtonsData
    {
        public IReadOnlyList<GameOverButtonType> ShowGameOverButtonTypeList => showGameOverButtonTypeList;
        [SerializeField] private List<GameOverButtonData> gameOverButtonDataList = new();
        [SerializeField] private List<GameOverButtonType> showGameOverButtonTypeList = new();

        /// <summary>
        /// The first match wins; every type in the display list should have a label entry, because
        /// no match leaves null before LabelTextKey is read.
        /// </summary>
        public string FindLabelTextKey(GameOverButtonType type) =>
            gameOverButtonDataList.Find(x => x.GameOverButtonType == type).LabelTextKey;
    }
}
