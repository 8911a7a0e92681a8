/*
 * Asset that describes rebindable inputs. It holds maps of actions, and each action has a
 * localization key, the devices it is hidden for, a button or vector binding type, and default
 * keyboard and gamepad paths. Named gamepad vector bindings are stored alongside them. A
 * context-menu check logs every action that is shown for a device but has a blank path for it.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Assets/Calviren/Tool/KeyRebindData")]
    public class KeyRebindData : ScriptableObject
    {
        [Serializable]
        public struct MapData
        {
            public string mapName;
            public string titleKey;
            public ActionData[] actions;
        }

        [Serializable]
        public struct ActionData
        {
            public string actionName;
            /// <summary>
            /// These fields are excluded from serialization, so the asset stores no value for them.
            /// </summary>
            [NonSerialized] public string mapName;
            [NonSerialized] public string mapTitle;
            public string nameKey;

            public HideFor hideFor;

            //Which compound button this action uses
            public BindingType bindingType;

            public string keyboardBindingPath;
            public string gamepadBindingPath;
        }

        public enum BindingType
        {
            Button,
            Vector
        }

        [Serializable]
        public struct VectorBinding
        {
            public string path;
            public string bindingName;
        }

        [Flags]
        public enum HideFor
        {
            /// <summary>
            /// The flags start at bit 1, so Keyboard is 2 and Gamepad is 4, and hiding from both is
            /// 6.
            /// </summary>
            None = 0,
            Keyboard = 1 << 1,
            Gamepad = 1 << 2,
        }

        public MapData[] maps;

        /// <summary>
        /// Keeps data saved under the field's earlier serialized name.
        /// </summary>
        [FormerlySerializedAs("gamepadStickBindings")]
        public VectorBinding[] gamepadVectorBindings;

        [ContextMenu("Verify Binding Paths")]
        private void VerifyBindingPaths()
        {
            int errors = 0;
            // Expects maps and every actions array to be non-null; a null one throws here.
            for (int i = 0; i < maps.Length; i++)
            {
                MapData md = maps[i];
                for (int j = 0; j < md.actions.Length; j++)
                {
                    ActionData ad = md.actions[j];
                    // For example, hideFor Keyboard gives 2 & 4 = 0, so a gamepad path is
                    // required. A path of only whitespace counts as empty.
                    if ((ad.hideFor & HideFor.Gamepad) == 0 && string.IsNullOrWhiteSpace(ad.gamepadBindingPath))
                    {
                        Debug.LogError($"{md.mapName}[{j}].{ad.actionName} gamepad path is empty");
                        errors++;
                    }

                    if ((ad.hideFor & HideFor.Keyboard) == 0 && string.IsNullOrWhiteSpace(ad.keyboardBindingPath))
                    {
                        Debug.LogError($"{md.mapName}[{j}].{ad.actionName} keyboard path is empty");
                        errors++;
                    }
                }
            }

            // One summary line follows the per-action errors, giving the total count.
            if (errors == 0)
                Debug.Log("Verified KeyRebindData bindings and found no errors");
            else
                Debug.LogError($"Verified KeyRebindData bindings and found {errors} errors!");
        }
    }
}
