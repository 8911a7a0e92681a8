/*
 * Holds the chosen controller layout type as a reactive property and keeps it in step with the
 * per-user saved system option settings.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class ControllerOptionMenuModel : IControllerOptionMenuModelSetter, IControllerOptionMenuModel
    {
        [Inject] private IOptionModel optionModel;
        [Inject] private IControllerOptionContentBuilder contentBuilder;
        [Inject] private ISystemOptionSettings systemOptionSettings;

        public IOptionModel OptionModel => optionModel;

        public IControllerOptionContentBuilder ContentBuilder => contentBuilder;

        public IReactiveProperty<ControllerOptionType> OptionType => optionType;

        private readonly ReactiveProperty<ControllerOptionType> optionType = new ReactiveProperty<ControllerOptionType>();

        /// <summary>
        /// Loads the current user's saved type when one exists; otherwise the property keeps its
        /// default value.
        /// </summary>
        public void Initialize()
        {
            int user = optionModel.GetUserIndex();
            if (systemOptionSettings.TryGetControllerOptionType(user, out var setting))
            {
                SetOptionType(setting);
            }
        }

        /// <summary>
        /// Sets the property first, so subscribers rebuild the view, then writes the type back for
        /// the current user.
        /// </summary>
        public void SetOptionType(ControllerOptionType type)
        {            
            optionType.Value = type;

            int user = optionModel.GetUserIndex();
            systemOptionSettings.SetControllerOptionType(user, type);
        }
    }
}
