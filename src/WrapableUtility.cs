/*
 * Extension check that a wrapable exists and has both its parent and its object set; any missing
 * reference makes it invalid.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public static class WrapableUtility
    {
        /// <summary>
        /// 正常な内容がセットされているのか確認する
        /// </summary>
        public static bool IsValid(this IWrapable wrapable)
        {
            if (wrapable == null) return false;

            if (wrapable.WrapParent == null) return false;
            if (wrapable.WrapObj == null) return false;

            return true;
        }
    }
}
