/*
 * Exposes the option model and a UIActions set brought in by the static InputImposter.InputActions
 * import.
 */
using static Gardador.SBW.InputImposter.InputActions;

namespace Gardador.SBW
{

    public interface ISoundOptionModel
    {
        IOptionModel OptionModel { get; }
        /// <summary>
        /// ✕ボタンでキャンセルできるように使用
        /// </summary>
        UIActions UIActions { get; }
    }

}
