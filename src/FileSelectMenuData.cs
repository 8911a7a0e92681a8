/*
 * Configures the file select dialog buttons using two lists. One list maps each button type to a
 * label text key; the other names which button types to show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class FileSelectDialogButtonData
    {
        public FileSelectDialogButtonType FileSelectDialogButtonType => type;
        public string LabelTextKey => labelTextKey;

        [SerializeField] private FileSelectDialogButtonType type;
        [SerializeField] private string labelTextKey;
    }
    
    [CreateAssetMenu(fileName = "FileSelectDialogButtonsData", menuName = "Gardador/SBW/FileSelectDialogButtonsData")]
    public class FileSelectDialogButtonsData : ScriptableObject, IFileSelectDialogButtonData
    {
        /// <summary>
        /// Kept apart from the label list, so which types are shown, and in what order, is set
        /// independently of the label entries.
        /// </summary>
        public IReadOnlyList<FileSelectDialogButtonType> ShowFileSelectDialogButtonTypeList =>
            showFileSelectDialogButtonTypeList;
        
        [SerializeField] private List<FileSelectDialogButtonData> fileSelectDialogButtonDataList = new();
        [SerializeField] private List<FileSelectDialogButtonType> showFileSelectDialogButtonTypeList = new();

        /// <summary>
        /// Every type in the show list needs an entry in the label list; with no match, Find yields
        /// null before LabelTextKey is read.
        /// </summary>
        public string FindLabelTextKey(FileSelectDialogButtonType type) =>
            fileSelectDialogButtonDataList.Find(x => x.FileSelectDialogButtonType == type).LabelTextKey;
    }
}
