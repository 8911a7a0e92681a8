/*
 * Pairs a character type with its player model; the setter side replaces the model.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface IPlayerCharacterModel
    {
        IPlayerModel Model { get; }
        PlayerCharacterType CharacterType { get; }
    }

    public interface IPlayerCharacterModelSetter : IPlayerCharacterModel
    {
        void SetModel(IPlayerModel model);
    }
}
