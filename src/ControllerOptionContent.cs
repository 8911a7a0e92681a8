/*
 * Read-only holder of the localization entry keys shown beside each control of the controller
 * diagram. The builder fills a BuildData, and the constructor copies every field into a property
 * with a private setter.
 */
namespace Gardador.SBW
{
    public class ControllerOptionContent
    {
        /// <summary>
        /// Read by the page view, which calls SetEntry on one label per property.
        /// </summary>
        public string ControllerOptionTypeEntryKey { get; private set; }
        public string TouchPadEntryKey { get; private set; }
        public string OptionButtonEntryKey { get; private set; }
        public string LeftShoulderButtonEntryKey { get; private set; }
        public string RightShoulderButtonEntryKey { get; private set; }
        public string DPadEntryKey { get; private set; }
        public string WestButtonEntryKey { get; private set; }
        public string NorthButtonEntryKey { get; private set; }
        public string EastButtonEntryKey { get; private set; }
        public string SouthButtonEntryKey { get; private set; }
        public string LeftStickEntryKey { get; private set; }
        public string RightStickEntryKey { get; private set; }

        /// <summary>
        /// Keys are copied exactly as given, so an empty key from the builder reaches the matching
        /// label unchanged.
        /// </summary>
        public ControllerOptionContent(BuildData data)
        {
            ControllerOptionTypeEntryKey = data.ControllerTypeEntryKey;
            TouchPadEntryKey = data.TouchPadEntryKey;
            OptionButtonEntryKey = data.OptionButtonEntryKey;
            LeftShoulderButtonEntryKey = data.LeftShoulderButtonEntryKey;
            RightShoulderButtonEntryKey = data.RightShoulderButtonEntryKey;
            DPadEntryKey = data.DPadEntryKey;
            WestButtonEntryKey = data.WestButtonEntryKey;
            NorthButtonEntryKey = data.NorthButtonEntryKey;
            EastButtonEntryKey = data.EastButtonEntryKey;
            SouthButtonEntryKey = data.SouthButtonEntryKey;
            LeftStickEntryKey = data.LeftStickEntryKey;
            RightStickEntryKey = data.RightStickEntryKey;
        }

        /// <summary>
        /// Mutable staging object, so the builder can set keys one at a time before the content is
        /// created; its ControllerTypeEntryKey becomes ControllerOptionTypeEntryKey.
        /// </summary>
        public class BuildData
        {
            public string ControllerTypeEntryKey;
            public string TouchPadEntryKey;
            public string OptionButtonEntryKey;
            public string LeftShoulderButtonEntryKey;
            public string RightShoulderButtonEntryKey;
            public string DPadEntryKey;
            public string WestButtonEntryKey;
            public string NorthButtonEntryKey;
            public string EastButtonEntryKey;
            public string SouthButtonEntryKey;
            public string LeftStickEntryKey;
            public string RightStickEntryKey;
        }
    }
}
