/*
 * Owner marker for player-caused damage that keeps the player's ID.
 */
namespace Gardador.SBW
{
    public class DamageOwnerPlayer : IDamageOwner
    {
        public IPlayerID ID { get; private set; }
        public DamageOwner Owner => DamageOwner.Player;

        public DamageOwnerPlayer(IPlayerID id)
        {
            this.ID = id;
        }
    }
}
