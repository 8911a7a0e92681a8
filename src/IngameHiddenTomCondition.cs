/*
 * Holds in memory whether the hidden character has been found; HiddenTom sets it on a successful
 * talk.
 */
namespace Gardador.SBW
{
    public class IngameHiddenTomCondition : IIngameHiddenTomConditionSetter, IIngameHiddenTomCondition
    {
        public bool IsFind { get; private set; }

        public void SetIsFind(bool value)
        {
            IsFind = value;
        }
    }
}
