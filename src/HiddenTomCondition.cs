/*
 * Serializable record of whether the hidden Tom in one world has been found; the world is fixed at
 * construction, and only the found flag can change afterwards.
 */
using System;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 隠しトムデータ
    /// </summary>
    [Serializable]
    public class HiddenTomCondition
    {
        [SerializeField] private int world;
        [SerializeField] private bool isFind;

        public int World => world;
        public bool IsFind => isFind;

        public HiddenTomCondition(int world, bool isFind)
        {
            this.world = world;
            this.isFind = isFind;
        }

        public void SetIsFind(bool value)
        {
            isFind = value;
        }
    }
}
