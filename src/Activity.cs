/*
 * Holds a fixed list of six activity ID strings.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public static class Activity
    {
        public static string[] ActivityActualIDs = new string[] {
            "0000", "0001", "0002", "0003", "0004", "0005" 
        };
    }
}
