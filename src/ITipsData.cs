/*
 * One tip entry: its category, localization keys for its category, title, description and sprite,
 * and its page number.
 */
namespace Gardador.SBW
{
    public interface ITipsData
    {
        TipsCategory Category { get; }
        string CategoryEntryKey { get; }
        string TitleEntryKey { get; }
        string DescriptionEntryKey { get; }
        string TipsSpriteEntryKey { get; }
        int Page { get; }
    }
}
