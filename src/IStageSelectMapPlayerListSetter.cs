/*
 * Adds adding and removing players; both take the setter type the Players list holds.
 */
namespace Gardador.SBW
{

    public interface IStageSelectMapPlayerListSetter : IStageSelectMapPlayerList
    {
        void Add(IStageSelectMapPlayerSetter player);
        void Remove(IStageSelectMapPlayerSetter player);
    }

}
