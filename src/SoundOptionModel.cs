/*
 * Exposes the injected option model and its UI input actions to the sound option page through its
 * two interfaces.
 */
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
    public class SoundOptionModel : ISoundOptionModelSetter, ISoundOptionModel
    {
        [Inject]
        private IOptionModel optionModel;

        public IOptionModel OptionModel => optionModel;

        public InputImposter.InputActions.UIActions UIActions => optionModel.UIActions;
    }
}
