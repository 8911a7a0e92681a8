/*
 * Holds one serializable boss-entry condition: a world number and whether the condition has been
 * met. The copy constructor copies both fields, so changing the copy's done state leaves the
 * source unchanged.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// StageSelectMap初回登場時ボスゴジラの登場演出を行う条件の1つ
    /// 設定されている条件がすべて満たされたら1度だけ登場演出を行う
    /// </summary>
    [Serializable]
    public class StageSelectMapIntroductionCondition 
    {
        [SerializeField] private int world;
        [SerializeField] private bool isDone;

        public int World => world;
        public bool IsDone => isDone;

        public StageSelectMapIntroductionCondition(int world)
        {
            this.world = world;
        }

        public StageSelectMapIntroductionCondition(StageSelectMapIntroductionCondition src)
        {
            world = src.world;
            SetIsDone(src.IsDone);
        }

        /// <summary>
        /// 条件の達成状態の変更
        /// </summary>
        /// <param name="value">条件達成の状態</param>
        public void SetIsDone(bool value)
        {
            isDone = value;
        }
    }
}
