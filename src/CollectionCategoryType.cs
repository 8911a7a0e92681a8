/*
 * Collection category kinds; no named values are declared, so a default instance holds 0.
 */
namespace Gardador.SBW
{
    public enum CollectionCategoryType
    {
    }
}
