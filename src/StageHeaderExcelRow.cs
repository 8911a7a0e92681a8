using System;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class StageHeaderExcelRow
    {
        /// <summary>
        /// Only the first header row of a table is read for world, stage and time limit.
        /// </summary>
        public int world;
        public int stage;
        public float timeLimit;
    }
}
