/*
 * Collects the string keys used by the file select screen. These are keys for the menu, dialog and
 * difficulty menu views, plus text entry keys for the delete and new game confirmations and their
 * button labels. Each property returns its serialized field unchanged, so the asset is the only
 * place these values are set.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "FileSelectKeyData", menuName = "Gardador/SBW/FileSelectKeyData")]
    public class FileSelectKeyData : ScriptableObject, IFileSelectKeyData
    {
        public string FileSelectMenuViewKey => fileSelectMenuViewKey;
        public string FileSelectDialogViewKey => fileSelectDialogViewKey;
        /// <summary>
        /// The delete confirmation uses one message key and two button label keys, one for delete
        /// and one for cancel.
        /// </summary>
        public string FileDeleteMessageEntryKey => fileDeleteMessageEntryKey;
        public string FileDeleteButtonTextEntryKey => fileDeleteButtonTextEntryKey;
        public string FileCancelButtonTextEntryKey => fileCancelButtonTextEntryKey;
        /// <summary>
        /// The new game confirmation has its own message key with separate yes and no button label
        /// keys.
        /// </summary>
        public string FileNewGameMessageEntryKey => fileNewGameMessageEntryKey;
        public string FileNewGameYesButtonTextEntryKey => fileNewGameYesButtonTextEntryKey;
        public string FileNewGameNoButtonTextEntryKey => fileNewGameNoButtonTextEntryKey;
        public string DifficultyMenuViewKey => difficultyMenuViewKey;

        [SerializeField] private string fileSelectMenuViewKey;
        [SerializeField] private string fileSelectDialogViewKey;
        [SerializeField] private string fileDeleteMessageEntryKey;
        [SerializeField] private string fileDeleteButtonTextEntryKey;
        [SerializeField] private string fileCancelButtonTextEntryKey;
        [SerializeField] private string fileNewGameMessageEntryKey;
        [SerializeField] private string fileNewGameYesButtonTextEntryKey;
        [SerializeField] private string fileNewGameNoButtonTextEntryKey;
        [SerializeField] private string difficultyMenuViewKey;
    }
}
