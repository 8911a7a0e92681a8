/*
 * A detector type; it declares no members.
 */
namespace Gardador.SBW
{
    public interface ISelfDetroyDetector
    {
    }
}
