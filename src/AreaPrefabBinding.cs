/*
 * Inspector-editable pair that maps one area number to the AreaObject prefab used for that area.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class AreaPrefabBinding
    {
        [SerializeField] private int areaNumber;
        [SerializeField] private AreaObject prefab;

        public int AreaNumber => areaNumber;
        public AreaObject Prefab => prefab;
    }
}
