// Stand-in for the engine's immediate-mode GUI events: once a frame, after LateUpdate, each active and enabled behaviour's OnGUI runs, as
// the engine's repaint does. Click(text) is a click on a button of that text, answered by the next button of that text drawn, once; the
// labels and buttons drawn in the last pass can be read back.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class Imgui
    {
        static readonly List<string> clicks = new List<string>();
        static List<string> labels = new List<string>();
        static List<string> buttons = new List<string>();

        public static IReadOnlyList<string> Labels { get; private set; } = new List<string>();
        public static IReadOnlyList<string> Buttons { get; private set; } = new List<string>();

        public static void Click(string text)
        {
            clicks.Add(text);
        }

        internal static void Label(string text)
        {
            labels.Add(text);
        }

        internal static bool Button(string text)
        {
            buttons.Add(text);
            return clicks.Remove(text);
        }

        internal static void Pass()
        {
            labels = new List<string>();
            buttons = new List<string>();
            Lifecycle.Broadcast(messages => messages.OnGUI);
            Labels = labels;
            Buttons = buttons;
        }

        internal static void Reset()
        {
            clicks.Clear();
            Labels = labels = new List<string>();
            Buttons = buttons = new List<string>();
        }
    }
}
