namespace Gardador.SBW
{
    public enum AccessoryParts
    {
        // Not an accessory tab; kept outside the 1..5 tab indices of Head..Foot.
        Unknown = -1,
        None = 0,
        Head = 1,
        Face = 2,
        Neck = 3,
        Hand = 4,
        Foot = 5,
    }
}
