/*
 * Serializable pair of flags for one item: whether it has been obtained and whether that has been
 * confirmed.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    // アイテム取得状況
    [Serializable]
    public class ItemCondition : IItemCondition
    {
        /// <summary>
        /// Both flags start false and are set independently of each other.
        /// </summary>
        [SerializeField] private bool isObstained;
        [SerializeField] private bool isConfirmed;

        public bool IsObtained => isObstained;
        public bool IsConfirmed => isConfirmed;

        public void SetIsObtained(bool value)
        {
            isObstained = value;
        }

        public void SetIsConfirmed(bool value)
        {
            isConfirmed = value;
        }
    }
}
