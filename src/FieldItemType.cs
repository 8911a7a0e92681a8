/*
 * Kinds of item placed in the field; Key is 0, the default.
 */
namespace Gardador.SBW
{
    public enum FieldItemType
    {
        Key,
        PowerUp,
        PresentBox,
    }
}
