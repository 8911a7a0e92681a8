using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace Gardador.SBW
{
    /// <summary>
    /// One named argument for a localized mission description.
    /// </summary>
    [Serializable]
    public class LocalVariableData
    {
        [SerializeField] private string key;
        public string Key => key;

        /// <remarks>
        /// For Localization, Localization requires that these types are supported. 
        /// string, bool, byte, sbyte, char, decimal, double, float, int, uint, long, ulong, short, ushort, DateTime, DateTimeOffset, TimeSpan, Vector2, Vector3, Vector4, Rect, Color32, Type, Quaternion
        /// See the Scriptable Variables > Create Scriptable Variables > Variable types page for more information on these types.
        /// </remarks>
        [SerializeReference] private object variable;
        public object Variable => variable;


        public LocalVariableData(string key, object variable)
        {
            this.key = key;
            this.variable = variable;
        }
    }

    /// <summary>
    /// This type stores the localization entry key and its arguments as a list, because Unity
    /// cannot serialize a Dictionary.
    /// </summary>
    [Serializable]
    public class MissionDescriptionData
    {
        [SerializeField] private string entryKey;
        public string EntryKey => entryKey;

        [SerializeField] private List<LocalVariableData> localVariableList = new List<LocalVariableData>();
        public MissionDescriptionData(string entryKey, Dictionary<string, object> localVariables)
        {
            this.entryKey = entryKey;
            // A null argument set leaves the list empty, so the entry is shown with no variables.
            if (localVariables == null)
            {
                return;
            }

            foreach (var (key, variable) in localVariables)
            {
                localVariableList.Add(new LocalVariableData(key, variable));
            }
        }

        /// <summary>
        /// Builds a new dictionary on each call. Because the list is filled only from a dictionary,
        /// keys are unique and Add does not throw.
        /// </summary>
        public Dictionary<string, object> LocalVariablesDictionary()
        {
            var dic = new Dictionary<string, object>();
            foreach (var item in localVariableList)
            {
                var (key, variable) = (item.Key, item.Variable);
                dic.Add(key, variable);
            }

            return dic;
        }
    }
}
