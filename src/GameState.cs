/*
 * The game's play states; Standby, valued 0, is the default of an unset field.
 */
namespace Gardador.SBW
{
    public enum GameState
    {
        Standby,
        Playing,
        Success,
        Result,
        Failed,
        GameOver,
        Restart,
    }
}
