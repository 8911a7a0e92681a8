/*
 * Choices on the game over screen: Continue, EscapeTheStage or Retry.
 */
namespace Gardador.SBW
{
    public enum GameOverButtonType
    {
        Continue,
        EscapeTheStage,
        Retry,
    }
}
