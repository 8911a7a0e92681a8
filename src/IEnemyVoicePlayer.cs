/*
 * Internal interface that plays an enemy voice named by a string.
 */
namespace Gardador.SBW
{
    internal interface IEnemyVoicePlayer
    {
        void PlayVoice(string voice);
    }
}
