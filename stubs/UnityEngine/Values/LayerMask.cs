// Working replacement for Unity's LayerMask: a 32-bit layer set; with no project layer table, a new name takes the next free user layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Layer names live in one static, locked 32-slot table. In Unity, NameToLayer gives -1 for a
    /// name the project does not define; here that name claims a free slot, so GetMask sets a bit
    /// for it.
    /// </summary>
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] layerNames = new string[32];
        private static readonly object layerLock = new object();

        static LayerMask()
        {
            layerNames[0] = "Default";
            layerNames[1] = "TransparentFX";
            layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water";
            layerNames[5] = "UI";
        }

        [SerializeField] private int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32)
            {
                return string.Empty;
            }
            lock (layerLock)
            {
                return layerNames[layer] ?? string.Empty;
            }
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (layerLock)
            {
                int index = Array.IndexOf(layerNames, layerName);
                if (index >= 0)
                {
                    return index;
                }
                for (int layer = 8; layer < 32; layer++)
                {
                    if (layerNames[layer] == null)
                    {
                        layerNames[layer] = layerName;
                        return layer;
                    }
                }
                return -1;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        public override string ToString() => m_Mask.ToString();
    }
}
