/*
 * Shows or hides the world symbol, optionally without animation, and sets its world ID.
 */
namespace Gardador.SBW
{
    public interface IWorldSymbollModelSetter : IWorldSymbollModel
    {
        void Show(bool isPlayAnimation = true);
        void Hide(bool isPlayAnimation = true);
        void SetWorldID(int id);
    }
}
