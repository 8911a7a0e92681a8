/*
 * Screen fade kinds: Normal, the default 0, or IrisShot.
 */
namespace Gardador.SBW
{
    public enum FadeType
    {
        Normal,
        IrisShot,
    }
}
