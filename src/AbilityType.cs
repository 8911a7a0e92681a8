/*
 * Lists the ability kinds; None holds value 0, so an unset field reads as None.
 */
namespace Gardador.SBW
{
    public enum AbilityType
    {
        None,
        IceShotPowerUp,
        PrinceOfSteel,
        PrinceOfFervor,
        PrinceOfGrandRotation,
        CurseOfAchichi,
        CurseOfBrokenHeart,
        CurseOfMeltingSnowman,
    }
}
