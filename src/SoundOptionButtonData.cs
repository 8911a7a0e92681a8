/*
 * Inspector-authored entry for one sound option type, holding its label entry name, default value
 * and max value, exposed through getters only.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    [Serializable]
    public class SoundOptionButtonData
    {
        [SerializeField]
        SoundOptionButtonType type;
        public SoundOptionButtonType SoundOptionButtonType => type;

        [SerializeField]
        private string labelTextEntryName;
        public string LabelTextEntryName => labelTextEntryName;

        [SerializeField]
        int defaultValue;
        public int DefaultValue => defaultValue;

        [SerializeField]
        int maxValue;
        public int MaxValue => maxValue;
    }
}
