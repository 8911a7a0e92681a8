/*
 * Holds the current area object behind a read-only interface, with a setter interface that
 * replaces it.
 */
namespace Gardador.SBW
{
    public interface ICurrentAreaObject
    {
        IAreaObject Current { get; }
    }

    public interface ICurrentAreaObjectSetter : ICurrentAreaObject
    {
        void SetAreaObject(IAreaObject areaObject);
    }
}
