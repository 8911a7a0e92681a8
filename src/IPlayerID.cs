/*
 * Identifies a player by an integer ID; IPlayerCondition extends it.
 */
namespace Gardador.SBW
{
    public interface IPlayerID
    {
        int ID { get; }
    }
}
