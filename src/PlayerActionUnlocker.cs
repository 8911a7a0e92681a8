/*
 * Sets the four unlockable action flags from the current world number. Each action is allowed once
 * the current world reaches that action's configured unlock world.
 */
namespace Gardador.SBW
{
    public class PlayerActionUnlocker
    {
        private readonly IPlayerParametersSetter playerParameters;
        private readonly IPlayerUnlockActionSettings unlockActionSettings;


        public PlayerActionUnlocker(IPlayerParametersSetter playerParameters, IPlayerUnlockActionSettings unlockActionSettings)
        {
            this.playerParameters = playerParameters;
            this.unlockActionSettings = unlockActionSettings;
        }


        public void Unlock(int currentWorld)
        {
            // For example, an unlock world of 3 gives false in world 2 and true in worlds 3 and
            // up.
            var canGaugeCharge = unlockActionSettings.GaugeChargeUnlockWorld <= currentWorld;
            var canUpperKick = unlockActionSettings.UpperKickUnlockWorld <= currentWorld;
            var canDrillKick = unlockActionSettings.DrillKickUnlockWorld <= currentWorld;
            var canBackFlip = unlockActionSettings.BackFlipUnlockWorld <= currentWorld;


            // All four flags are written on every call, so calling again with a lower world locks
            // actions again.
            playerParameters.SetCanGaugeCharge(canGaugeCharge);
            playerParameters.SetCanUpperKick(canUpperKick);
            playerParameters.SetCanDrillKick(canDrillKick);
            playerParameters.SetCanBackFlip(canBackFlip);
        }
    }
}
