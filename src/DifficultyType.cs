/*
 * Difficulty levels declared Easy, Normal, Hard, valued 0 to 2 in that order.
 */
namespace Gardador.SBW
{
    public enum DifficultyType
    {
        Easy,
        Normal,
        Hard,
    }
}
