/*
 * Holds the leader's index; the setter side sets it and validates the leader player.
 */
namespace Gardador.SBW
{
    public interface IPlayerLeaderCondition
    {
        int LeaderIndex { get; }
    }
    
    public interface IPlayerLeaderConditionSetter : IPlayerLeaderCondition
    {
        void SetLeaderIndex(int index);

        void ValidateLeaderPlayer();
    }
}
