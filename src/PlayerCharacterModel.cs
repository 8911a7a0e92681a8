/*
 * Holds a character type fixed at construction and a model set later through the setter interface;
 * Dispose drops the model reference.
 */
using System;

namespace Gardador.SBW
{
    public class PlayerCharacterModel : IPlayerCharacterModelSetter, IPlayerCharacterModel, IDisposable
    {
        public IPlayerModel Model { get; private set; }
        public PlayerCharacterType CharacterType { get; private set; }

        public PlayerCharacterModel(PlayerCharacterType characterType)
        {
            CharacterType = characterType;
        }

        public void SetModel(IPlayerModel model)
        {
            Model = model;
        }

        public void Dispose()
        {
            Model = null;
        }
    }
}
