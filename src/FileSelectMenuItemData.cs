/*
 * Supplies text keys for the file select buttons: fixed keys for the file number and stage number,
 * and a table of label keys per world type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class FileSelectWorldLabelData
    {
        public FileSelectWorldType WorldType => worldType;
        public string LabelTextKey => labelTextKey;

        [SerializeField] private FileSelectWorldType worldType;
        [SerializeField] private string labelTextKey;
    }
    
    [CreateAssetMenu(fileName = "FileSelectButtonsData", menuName = "Gardador/SBW/FileSelectButtonsData")]
    public class FileSelectButtonsData : ScriptableObject, IFileSelectButtonData
    {
        [SerializeField] private string fileNumberTextKey;
        [SerializeField] private string stageNumberTextKey;
        [SerializeField] private List<FileSelectWorldLabelData> fileSelectWorldLabelDataList = new();

        /// <summary>
        /// Returns the label key of the first matching world entry; each world type looked up must
        /// have an entry, since a missing one leaves Find with null before LabelTextKey is read.
        /// </summary>
        public string FindWorldLabelTextKey(FileSelectWorldType type) =>
            fileSelectWorldLabelDataList.Find(x => x.WorldType == type).LabelTextKey;

        public string FindFileNumberTextKey() => fileNumberTextKey;
        public string FindStageNumberTextKey() => stageNumberTextKey;
    }
}
