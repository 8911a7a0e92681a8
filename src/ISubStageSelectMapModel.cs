/*
 * Gives views of the sub stage select map its player list and user name getter.
 */
namespace Gardador.SBW
{
    public interface ISubStageSelectMapModel
    {
        IStageSelectMapPlayerList StageSelectMapPlayerList { get; }
        UserNameGetter UserNameGetter { get; }
    }
}
