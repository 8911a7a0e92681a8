/*
 * Plays a one-shot character voice through MasterAudio, building the sound name from the
 * character's name and a sound key.
 */
using System;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public static class PlayerCharacterVoice
    {
        public static bool PlaySoundAndForget(PlayerCharacterType characterType, string key)
        {
            var name = GetCharacterName(characterType);

            // The sound name is the mapped name, an underscore and the key, e.g. key Jump gives
            // <name>_Jump. MasterAudio's result is returned as is.
            return MasterAudio.PlaySoundAndForget($"{name}_{key}");
        }

        private static string GetCharacterName(PlayerCharacterType characterType)
        {
            switch (characterType)
            {
                case PlayerCharacterType.Nick:
                    return "Nick";
                case PlayerCharacterType.Tom:
                    return "Tom";
                case PlayerCharacterType.Jack:
                    return "Jack";
                case PlayerCharacterType.Dom:
                    return "Dom";
                case PlayerCharacterType.Winda:
                    return "Winda";
                default:
                    // Any character type without a mapping throws here, before any sound is
                    // played.
                    throw new ArgumentException("不正な値です");
            }
        }
    }
}
