/*
 * Drives a TextMeshProUGUI from a LocalizedString and lets the key-guide formatter be aimed at a
 * given controller type, player slot or PlayerInput for this text only. Those overrides are static
 * fields on InputGuideFormatter and are shared by every text. So each method copies this
 * component's three properties into them, performs the table, entry, refresh or subscription step
 * that can format the string, and then resets them to null so other texts format for the default
 * player. Formatted results arrive through StringChanged and are written to the text component.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Localization.Tables;

namespace Gardador.SBW
{
    [UnityEngine.RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalizeString : LocalizedMonoBehaviour
    {
        public TextMeshProUGUI TextMeshPro { get { return textMeshPro; } }
        /// <summary>
        /// These are null unless set; null leaves that formatter override off. They take effect
        /// only while a method below has copied them into the statics.
        /// </summary>
        public InputGuideFormatter.ControllerType? KeyGuideControllerType { get; set; }
        public int? KeyGuideForPlayerSlot { get; set; }
        public PlayerInput KeyGuidePlayerInput { get; set; }
        [UnityEngine.SerializeField]
        LocalizedString stringReference = new();
        TextMeshProUGUI textMeshPro;


        /// <summary>
        /// The overrides exist only for the duration of stringReference.RefreshString, so only
        /// formatting done within that call sees them.
        /// </summary>
        public void RefreshString()
        {
            // set key guide settings
            InputGuideFormatter.showAsDevice = KeyGuideControllerType;
            InputGuideFormatter.showAsSlot = KeyGuideForPlayerSlot;
            InputGuideFormatter.showAsPlayerInput = KeyGuidePlayerInput;
            // refresh
            stringReference.RefreshString();
            // reset
            InputGuideFormatter.showAsDevice = null;
            InputGuideFormatter.showAsSlot = null;
            InputGuideFormatter.showAsPlayerInput = null;
        }
        
        /// <summary>
        /// Sets the entry and formats it with the overrides in place; ScenarioCutPlayer calls this
        /// for each line of a cut.
        /// </summary>
        public void RefreshString(string entryName)
        {
            // set key guide settings
            InputGuideFormatter.showAsDevice = KeyGuideControllerType;
            InputGuideFormatter.showAsSlot = KeyGuideForPlayerSlot;
            InputGuideFormatter.showAsPlayerInput = KeyGuidePlayerInput;
            // set sentence key
            stringReference.TableEntryReference = entryName;
            // refresh
            stringReference.RefreshString();
            // reset
            InputGuideFormatter.showAsDevice = null;
            InputGuideFormatter.showAsSlot = null;
            InputGuideFormatter.showAsPlayerInput = null;
        }
        
        /// <summary>
        /// Only assigns the entry; any formatting the setter triggers sees the overrides, but a
        /// later refresh needs RefreshString.
        /// </summary>
        public void SetEntry(string entryName)
        {
            // set key guide settings
            InputGuideFormatter.showAsDevice = KeyGuideControllerType;
            InputGuideFormatter.showAsSlot = KeyGuideForPlayerSlot;
            InputGuideFormatter.showAsPlayerInput = KeyGuidePlayerInput;
            // set string
            stringReference.TableEntryReference = entryName;
            // reset
            InputGuideFormatter.showAsDevice = null;
            InputGuideFormatter.showAsSlot = null;
            InputGuideFormatter.showAsPlayerInput = null;
        }
        
        public void SetEntry(string entryName, Dictionary<string, object> arguments = null)
        {
            // A null or empty name returns at once, leaving arguments, entry and text unchanged.
            if (string.IsNullOrEmpty(entryName)) { return; }
            // A Dictionary binds to the IReadOnlyDictionary overload, so it becomes a
            // single-element argument array; arguments are set before the entry so the refresh
            // formats with them.
            if (arguments != null) { SetArguments(arguments); }
            // This call binds to SetEntry(string), not to this overload, because C# prefers the
            // candidate that leaves no optional parameter unfilled.
            SetEntry(entryName);
            RefreshString();
        }

        public void SetTable(string tableReference)
        {
            // set key guide settings
            InputGuideFormatter.showAsDevice = KeyGuideControllerType;
            InputGuideFormatter.showAsSlot = KeyGuideForPlayerSlot;
            InputGuideFormatter.showAsPlayerInput = KeyGuidePlayerInput;
            // set table
            stringReference.TableReference = tableReference;
            // reset
            InputGuideFormatter.showAsDevice = null;
            InputGuideFormatter.showAsSlot = null;
            InputGuideFormatter.showAsPlayerInput = null;
        }
        
        public void SetTable(TableReference tableReference)
        {
            // set key guide settings
            InputGuideFormatter.showAsDevice = KeyGuideControllerType;
            InputGuideFormatter.showAsSlot = KeyGuideForPlayerSlot;
            InputGuideFormatter.showAsPlayerInput = KeyGuidePlayerInput;
            // set table
            stringReference.TableReference = tableReference;
            // reset
            InputGuideFormatter.showAsDevice = null;
            InputGuideFormatter.showAsSlot = null;
            InputGuideFormatter.showAsPlayerInput = null;
        }

        /// <summary>
        /// Change the string reference Arguments to those provided.
        /// </summary>
        /// <param name="arguments">The new arguments to use for formatting.</param>
        public void SetArguments(IList<object> arguments)
        {
            stringReference.Arguments = arguments;
        }
        
        /// <summary>
        /// Change the string reference Arguments to a single IReadOnlyDictionary<string, object> containing the given arguments.
        /// </summary>
        /// <param name="arguments">The new arguments to use for formatting.</param>
        public void SetArguments(IReadOnlyDictionary<string, object> arguments)
        {
            stringReference.Arguments = new object[] { arguments };
        }

        /// <summary>
        /// textMeshPro is only assigned in OnEnable, so this needs the component to have been
        /// enabled at least once.
        /// </summary>
        public void SetEnableText(bool enabled)
        {
            textMeshPro.enabled = enabled;
        }
        
        /// <summary>
        /// The text component is cached before subscribing, so a string delivered during
        /// subscription can be written.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (textMeshPro == null)
            {
                textMeshPro = GetComponent<TextMeshProUGUI>();
            }
            // set key guide settings
            InputGuideFormatter.showAsDevice = KeyGuideControllerType;
            InputGuideFormatter.showAsSlot = KeyGuideForPlayerSlot;
            InputGuideFormatter.showAsPlayerInput = KeyGuidePlayerInput;
            
            // Adding the StringChanged handler can make the LocalizedString format right away, so
            // the overrides surround the subscription.
            RegisterChangeHandler();
            
            // reset
            InputGuideFormatter.showAsDevice = null;
            InputGuideFormatter.showAsSlot = null;
            InputGuideFormatter.showAsPlayerInput = null;
        }

        /// <summary>
        /// Unsubscribes on disable and again on destroy, mirroring the subscription made in
        /// OnEnable.
        /// </summary>
        protected void OnDisable()
        {
            ClearChangeHandler();
        }

        void OnDestroy()
        {
            ClearChangeHandler();
        }

        void RegisterChangeHandler() => stringReference.StringChanged += OnUpdateString;
        void ClearChangeHandler() => stringReference.StringChanged -= OnUpdateString;

        void OnUpdateString(string value)
        {
            if (textMeshPro != null)
            {
                textMeshPro.text = value;
            }
        }
    }
}
