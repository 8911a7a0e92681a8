// Working replacement for the Input System's InputActionAsset: maps, actions, bindings and control schemes read from and written to the .inputactions JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
    {
        internal readonly List<InputActionMap> mapList = new List<InputActionMap>();
        internal readonly List<InputControlScheme> schemeList = new List<InputControlScheme>();
        internal InputDevice[] deviceOverride;
        internal PlayerInput ownerPlayer;
        InputBinding? mask;

        public ReadOnlyArray<InputActionMap> actionMaps => mapList.ToArray();

        public ReadOnlyArray<InputControlScheme> controlSchemes => schemeList.ToArray();

        public bool enabled => mapList.Any(map => map.enabled);

        public InputBinding? bindingMask
        {
            get
            {
                return mask;
            }
            set
            {
                mask = value;
                InputSystem.bindingVersion++;
            }
        }

        public ReadOnlyArray<InputDevice>? devices
        {
            get
            {
                return deviceOverride;
            }
            set
            {
                deviceOverride = value?.ToArray();
                InputSystem.bindingVersion++;
            }
        }

        public InputAction this[string actionNameOrId] => FindAction(actionNameOrId) ?? throw new KeyNotFoundException("Cannot find action '" + actionNameOrId + "' in '" + name + "'");

        public void Enable()
        {
            foreach (InputActionMap map in mapList)
            {
                map.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputActionMap map in mapList)
            {
                map.Disable();
            }
        }

        /// <summary>
        /// A null nameOrId just finds nothing here, or throws ArgumentException when
        /// throwIfNotFound is set, unlike Unity, which throws ArgumentNullException.
        /// </summary>
        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            InputActionMap found = mapList.FirstOrDefault(map => string.Equals(map.name, nameOrId, StringComparison.OrdinalIgnoreCase) || map.id.ToString() == nameOrId?.Trim('{', '}'));
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException("Cannot find action map '" + nameOrId + "' in '" + name + "'", nameof(nameOrId));
            }
            return found;
        }

        /// <summary>
        /// A null actionNameOrId returns null here, or throws ArgumentException when
        /// throwIfNotFound is set, unlike Unity, which throws ArgumentNullException.
        /// </summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = null;
            int slash = actionNameOrId?.IndexOf('/') ?? -1;
            if (slash > 0)
            {
                found = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            }
            else if (actionNameOrId != null)
            {
                found = mapList.Select(map => map.FindAction(actionNameOrId)).FirstOrDefault(action => action != null);
            }
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException("No action '" + actionNameOrId + "' in '" + name + "'", nameof(actionNameOrId));
            }
            return found;
        }

        public InputControlScheme? FindControlScheme(string name)
        {
            int index = schemeList.FindIndex(scheme => string.Equals(scheme.name, name, StringComparison.OrdinalIgnoreCase));
            return index < 0 ? (InputControlScheme?)null : schemeList[index];
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            return mapList.SelectMany(map => map.actionList).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static InputActionAsset FromJson(string json)
        {
            InputActionAsset asset = CreateInstance<InputActionAsset>();
            asset.LoadFromJson(json);
            return asset;
        }

        public void LoadFromJson(string json)
        {
            Disable();
            mapList.Clear();
            schemeList.Clear();
            JObject root = JObject.Parse(json);
            name = (string)root["name"] ?? name;
            foreach (JObject mapJson in root["maps"] ?? new JArray())
            {
                InputActionMap map = new InputActionMap((string)mapJson["name"]) { owner = this };
                map.id = ParseId(mapJson["id"]);
                foreach (JObject actionJson in mapJson["actions"] ?? new JArray())
                {
                    InputAction action = new InputAction((string)actionJson["name"]) { map = map };
                    action.id = ParseId(actionJson["id"]);
                    action.type = Enum.TryParse((string)actionJson["type"], true, out InputActionType type) ? type : InputActionType.Value;
                    action.expectedControlType = (string)actionJson["expectedControlType"];
                    map.actionList.Add(action);
                }
                foreach (JObject bindingJson in mapJson["bindings"] ?? new JArray())
                {
                    InputBinding binding = new InputBinding((string)bindingJson["path"], (string)bindingJson["action"], (string)bindingJson["groups"], (string)bindingJson["processors"], (string)bindingJson["interactions"], (string)bindingJson["name"])
                    {
                        id = ParseId(bindingJson["id"]),
                        isComposite = (bool?)bindingJson["isComposite"] ?? false,
                        isPartOfComposite = (bool?)bindingJson["isPartOfComposite"] ?? false
                    };
                    string actionName = binding.action ?? string.Empty;
                    actionName = actionName.Substring(actionName.IndexOf('/') + 1);
                    InputAction target = map.FindAction(actionName);
                    // A binding whose action is not in its map is dropped with a warning here, so
                    // ToJson no longer writes it back; Unity keeps such bindings in the map's
                    // binding list.
                    if (target == null)
                    {
                        Debug.LogWarning("Binding '" + binding.path + "' in map '" + map.name + "' refers to no action '" + binding.action + "'");
                        continue;
                    }
                    target.bindingList.Add(binding);
                }
                mapList.Add(map);
            }
            foreach (JObject schemeJson in root["controlSchemes"] ?? new JArray())
            {
                // Only each scheme's name and binding group are read, and ToJson writes only these
                // two, so the devices list of a scheme in the .inputactions JSON is lost; Unity
                // keeps it as the scheme's device requirements.
                schemeList.Add(new InputControlScheme((string)schemeJson["name"], (string)schemeJson["bindingGroup"]));
            }
            InputSystem.bindingVersion++;
        }

        static Guid ParseId(JToken token)
        {
            return Guid.TryParse((string)token, out Guid id) ? id : Guid.NewGuid();
        }

        public string ToJson()
        {
            JObject root = new JObject
            {
                ["name"] = name,
                ["maps"] = new JArray(mapList.Select(map => new JObject
                {
                    ["name"] = map.name,
                    ["id"] = map.id.ToString(),
                    ["actions"] = new JArray(map.actionList.Select(action => new JObject
                    {
                        ["name"] = action.name,
                        ["type"] = action.type.ToString(),
                        ["id"] = action.id.ToString(),
                        ["expectedControlType"] = action.expectedControlType ?? string.Empty
                    })),
                    ["bindings"] = new JArray(map.actionList.SelectMany(action => action.bindingList.Select(binding => new JObject
                    {
                        ["name"] = binding.name ?? string.Empty,
                        ["id"] = binding.id.ToString(),
                        ["path"] = binding.path ?? string.Empty,
                        ["interactions"] = binding.interactions ?? string.Empty,
                        ["processors"] = binding.processors ?? string.Empty,
                        ["groups"] = binding.groups ?? string.Empty,
                        ["action"] = action.name,
                        ["isComposite"] = binding.isComposite,
                        ["isPartOfComposite"] = binding.isPartOfComposite
                    })))
                })),
                ["controlSchemes"] = new JArray(schemeList.Select(scheme => new JObject
                {
                    ["name"] = scheme.name,
                    ["bindingGroup"] = scheme.bindingGroup
                }))
            };
            return root.ToString(Formatting.Indented);
        }

        // A separate copy with the same maps, ids and binding overrides, as PlayerInput makes for each player.
        internal InputActionAsset Copy()
        {
            InputActionAsset copy = FromJson(ToJson());
            copy.name = name;
            InputAction[] own = this.ToArray();
            InputAction[] copied = copy.ToArray();
            for (int index = 0; index < own.Length; index++)
            {
                for (int bindingIndex = 0; bindingIndex < own[index].bindingList.Count; bindingIndex++)
                {
                    copied[index].bindingList[bindingIndex] = own[index].bindingList[bindingIndex];
                }
            }
            copy.mask = mask;
            return copy;
        }
    }
}
