/*
 * Declares normal and forced destruction, with a setter interface that is initialized from an
 * ISelfDetroyDetector.
 */
namespace Gardador.SBW
{
    public interface ISelfDetroyByPlayer
    {
        void Destroy();
        void ForceDetroy();
    }

    public interface ISelfDetroyByPlayerSetter : ISelfDetroyByPlayer
    {
        void Init(ISelfDetroyDetector detector);
    }
}
