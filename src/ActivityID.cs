namespace Gardador.SBW
{
    public enum ActivityID
    {
        None = -1,
        // The world activities are numbered from 0: world number minus one.
        SnowlandDefence = 0,
    }
}
