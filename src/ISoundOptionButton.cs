/*
 * Exposes the UI button behind one sound option entry.
 */
namespace Gardador.SBW
{

    public interface ISoundOptionButton
    {
         IUIButtonSetter Button { get; }
    }

}
