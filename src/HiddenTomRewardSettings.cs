/*
 * Defines item rewards keyed by how many times the hidden Tom has been found. Each reward holds
 * separate white and gold present box item lists, and a lookup needs an exact count.
 */
using Kogane;
using System;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class HiddenTomReward
    {
        [SerializeField]
        private int numberOfTimesFound;

        [SerializeField, SearchableEnum]
        private ItemID[] whitePresentBoxItems;

        [SerializeField, SearchableEnum]
        private ItemID[] goldPresentBoxItems;

        public int NumberOfTimesFound { get { return numberOfTimesFound; } }
        public ItemID[] WhitePresentBoxItems { get { return whitePresentBoxItems; } }
        public ItemID[] GoldPresentBoxItems { get { return goldPresentBoxItems; } }
    }

    [CreateAssetMenu(menuName = "SnowBros/Settings/Gimmicks/HiddenTom")]
    public class HiddenTomRewardSettings : ScriptableObject, IHiddenTomRewardSettings
    {
        [SerializeField]
        private HiddenTomReward[] rewards;

        /// <summary>
        /// Scans the array in order and returns the first entry whose NumberOfTimesFound equals the
        /// count. A count with no entry gives false and a null reward, not the nearest lower tier;
        /// for example, 4 gives nothing when only 1, 3 and 5 exist.
        /// </summary>
        public bool TryGetReward(int numberOfTimesFound, out HiddenTomReward reward)
        {
            reward = null;

            foreach( var c in rewards)
            {
                if( c.NumberOfTimesFound == numberOfTimesFound)
                {
                    reward = c;
                    return true;
                }
            }

            return false;
        }
    }
}
