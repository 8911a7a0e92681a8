/*
 * Extends a cursor with a way to set the entry name of its description text.
 */
namespace Gardador.SBW
{
    public interface IDescriptionTextCursor : ICursor
    {
        void SetDescriptionTextEntryName(string text);
    }
}
