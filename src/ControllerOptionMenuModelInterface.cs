/*
 * Exposes the controller option menu's option model, content builder and a writable reactive
 * option type, with a setter view adding initialization and an explicit option type setter.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface IControllerOptionMenuModel
    {
        IOptionModel OptionModel { get; }
        IControllerOptionContentBuilder ContentBuilder { get; }
        IReactiveProperty<ControllerOptionType> OptionType { get; }
    }

    public interface IControllerOptionMenuModelSetter : IControllerOptionMenuModel
    {
        void Initialize();
        void SetOptionType(ControllerOptionType type);
    }
}
