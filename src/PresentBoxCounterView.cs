/*
 * Holds a fixed row of icons and lights the first N of them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class PresentBoxCounterView : Page
    {
        [SerializeField] private Transform      iconParent;
        [SerializeField] private TreasureIcon   prefab;

        private readonly List<TreasureIcon> icons = new List<TreasureIcon>();

        public void CreateIcons(int count)
        {
            for (int i = 0; i < count; i++)
            {
                icons.Add(Instantiate(prefab, iconParent));
            }
        }

        /// <summary>
        /// Icons whose index is below obtainedCount are enabled. A count of 0 or less disables
        /// every icon, and a count above the icon total enables all of them.
        /// </summary>
        public void SetCount(int obtainedCount)
        {
            for (int i = 0; i < icons.Count; i++)
            {
                var enableIconImage = i < obtainedCount;
                icons[i].SetEnableIconImage(enableIconImage);
            }
        }

        private void OnDestroy()
        {
            icons.Clear();
        }
    }
}
