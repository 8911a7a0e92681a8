/*
 * Exposes the current world, stage and area numbers and a stand-alone flag; the setter interface
 * changes only the area.
 */
namespace Gardador.SBW
{
    public interface ICurrentArea
    {
        public int World { get; }
        public int Stage { get; }
        public int Area { get; }
        bool IsStandAlone { get; }
    }

    public interface ICurrentAreaSetter : ICurrentArea
    {
        void SetArea(int area);
    }
}
