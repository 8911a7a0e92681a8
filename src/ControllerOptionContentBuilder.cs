/*
 * Produces the label keys for the controller diagram of a given controller layout type. Keys for
 * the touch pad, option button, left shoulder, D-pad and both sticks are fixed. The right shoulder
 * and the four face buttons come from the layout's input action overrides: each override's binding
 * path yields a control name, which is matched to an action name and then to a label key. A layout
 * with no overrides gets a default assignment. Initialize must be called with the override
 * settings before Build.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public class ControllerOptionContentBuilder : IControllerOptionContentBuilder
    {
        private static readonly string TypeAEntryKey = "Option_Controller_TypeA";
        private static readonly string TypeBEntryKey = "Option_Controller_TypeB";
        private static readonly string MapEntryKey = "Option_Controller_Map";
        private static readonly string OptionEntryKey = "Option_Controller_Option";
        private static readonly string LiftEntryKey = "Option_Controller_Lift";
        private static readonly string ShotEntryKey = "Option_Controller_Shot";
        private static readonly string MoveEntryKey = "Option_Controller_Move";
        private static readonly string KickEntryKey = "Option_Controller_Kick";
        private static readonly string ChargeEntryKey = "Option_Controller_Charge";
        private static readonly string StepEntryKey = "Option_Controller_Step";
        private static readonly string JumpEntryKey = "Option_Controller_Jump";
        private static readonly string LiftChangeEntryKey = "Option_Controller_LiftChange";

        /// <summary>
        /// Control names as they appear as the second segment of a binding path; they are the keys
        /// looked up in the override table built in Build.
        /// </summary>
        private static readonly string RightShoulderButtonName = "rightTrigger";
        private static readonly string ButtonWestButtonName = "buttonWest";
        private static readonly string ButtonNorthButtonName = "buttonNorth";
        private static readonly string ButtonEastButtonName = "buttonEast";
        private static readonly string ButtonSouthButtonName = "buttonSouth";

        private PlayerInputActionOverrideSettings settings;

        public void Initialize(PlayerInputActionOverrideSettings settings)
        {
            this.settings = settings;
        }

        public ControllerOptionContent Build(ControllerOptionType type)
        {
            ControllerOptionContent.BuildData buildData = new();
            PlayerInputActionOverrideSetting setting = settings.GetSetting(type);

            buildData.ControllerTypeEntryKey = GetControllerTypeEntryKey(type);

            buildData.TouchPadEntryKey = MapEntryKey;
            buildData.OptionButtonEntryKey = OptionEntryKey;
            buildData.LeftShoulderButtonEntryKey = LiftEntryKey;
            buildData.DPadEntryKey = MoveEntryKey;
            buildData.LeftStickEntryKey = MoveEntryKey;
            buildData.RightStickEntryKey = LiftChangeEntryKey;

            // ボタン４種は入れ替えられる可能性あり

            // override定義の辞書を作成（Key：ボタン名（buttonSouth等）のpathから取得、Value: action名）
            var overrideButtonData = new Dictionary<string, string>();

            // Maps a control name to the label of the action overridden onto it; a control with no
            // override, or one bound to an action outside these five, logs a warning and yields an
            // empty key.
            string GetOverrideButtonEntryKey(string buttonName)
            {
                if (overrideButtonData.TryGetValue(buttonName, out string actionName))
                {
                    if (PlayerGamingInputRaw.KeyShot == actionName)
                    {
                        return ShotEntryKey;
                    }
                    if (PlayerGamingInputRaw.KeyKick == actionName)
                    {
                        return KickEntryKey;
                    }
                    if (PlayerGamingInputRaw.KeyCharge == actionName)
                    {
                        return ChargeEntryKey;
                    }
                    if (PlayerGamingInputRaw.KeyStep == actionName)
                    {
                        return StepEntryKey;
                    }
                    if (PlayerGamingInputRaw.KeyJump == actionName)
                    {
                        return JumpEntryKey;
                    }
                }

                Debug.LogWarning("not found buttonName:" + buttonName);
                return string.Empty;
            }

            // An empty override list sends the layout to the default mapping in the else branch.
            if (setting.InputActionOverrides.Length > 0)
            {
                foreach (var action in setting.InputActionOverrides)
                {
                    // 各actionは必ず１つのbindしか持たない前提
                    InputBinding bind = action.GetBindings[0];
                    // Only the first binding of each override is read. The path
                    // "/XInputController/buttonBack" is trimmed to "XInputController/buttonBack"
                    // and split, and index 1 gives "buttonBack".
                    string key = bind.path.TrimStart('/').Split('/')[1]; // "/XInputController/buttonBack"
                    string value = action.GetActionName;

                    // 入れ替えるボタンだけoverrideされているので、辞書に登録する
                    // <パスからKeyが取れるので、KeyはボタンEntryKeyに対応付ける。ValueはActionをMapから探すためActionNameを登録しておく>
                    if (!overrideButtonData.ContainsKey(key))
                    {
                        // When two overrides target the same control, the first one in the list
                        // wins.
                        overrideButtonData.Add(key, value);
                    }
                }

                // Each of the five swappable controls is resolved separately, so two controls show
                // the same action if the overrides bind it to both.
                buildData.RightShoulderButtonEntryKey = GetOverrideButtonEntryKey(RightShoulderButtonName);
                buildData.WestButtonEntryKey = GetOverrideButtonEntryKey(ButtonWestButtonName);
                buildData.NorthButtonEntryKey = GetOverrideButtonEntryKey(ButtonNorthButtonName);
                buildData.EastButtonEntryKey = GetOverrideButtonEntryKey(ButtonEastButtonName);
                buildData.SouthButtonEntryKey = GetOverrideButtonEntryKey(ButtonSouthButtonName);
            }
            else
            {
                // デフォルトはホーム左手方式（コントローラーボタンとゲーム内アクションキーの対応が同じ）
                buildData.RightShoulderButtonEntryKey = ShotEntryKey;
                buildData.WestButtonEntryKey = KickEntryKey;
                buildData.NorthButtonEntryKey = ChargeEntryKey;
                buildData.EastButtonEntryKey = StepEntryKey;
                buildData.SouthButtonEntryKey = JumpEntryKey;
            }

            return new ControllerOptionContent(buildData);
        }

        /// <summary>
        /// Any type other than TypeA or TypeB yields an empty key for the type label.
        /// </summary>
        private string GetControllerTypeEntryKey(ControllerOptionType type)
        {
            switch (type)
            {
                case ControllerOptionType.TypeA:
                    return TypeAEntryKey;

                case ControllerOptionType.TypeB:
                    return TypeBEntryKey;
            }
            return string.Empty;
        }
    }
}
