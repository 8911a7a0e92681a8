/*
 * One portal row from the spreadsheet: its area and number, its warp target area and number, its
 * start state, and its mission lists and unlock key as raw text.
 */
using System;

namespace Gardador.SBW
{
    [Serializable]
    public class StagePortalExcelRow
    {
        public string id;
        public int area;
        public int number;
        public int warpArea;
        public int warpNumber;
        public bool isBootedFromTheBeginning;
        public string sleepTriggerMissionsOnStarted;
        public string bootTriggerMissionsOnSucceeded;
        public string bootTriggerMissionsOnFailed;
        public string unlockKey;
    }
}
