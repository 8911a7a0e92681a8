// Stand-in for the operating system's pause and focus notices: sends OnApplicationPause/OnApplicationFocus to awake behaviours.
namespace UnityEngine.StandIn
{
    public static class ApplicationEvents
    {
        public static bool IsFocused { get; private set; } = true;

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour behaviour in Registry.OrderedBehaviours())
            {
                if (!behaviour.isDestroyed && behaviour.messages.OnApplicationPause != null)
                {
                    Lifecycle.Call(() => behaviour.messages.OnApplicationPause(paused), behaviour);
                }
            }
        }

        public static void Focus(bool focused)
        {
            IsFocused = focused;
            foreach (MonoBehaviour behaviour in Registry.OrderedBehaviours())
            {
                if (!behaviour.isDestroyed && behaviour.messages.OnApplicationFocus != null)
                {
                    Lifecycle.Call(() => behaviour.messages.OnApplicationFocus(focused), behaviour);
                }
            }
        }
    }
}
