/*
 * Cursor that also shows a description by loading the given entry from the "MenuText" localization
 * table into a scroll text and starting it.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    public class DescriptionTextCursor : Cursor, IDescriptionTextCursor
    {
        private static readonly string TableReference = "MenuText";
        [SerializeField] private ScrollText scrollText;

        public void SetDescriptionTextEntryName(string textId)
        {
            scrollText.SetContent(TableReference, textId, null);
            scrollText.Play();
        }
    }
}
