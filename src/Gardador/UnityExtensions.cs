/*
 * Helpers for null-checking Unity objects and emptying a PositionConstraint.
 */
using UnityEngine;
using UnityEngine.Animations;

namespace Gardador
{
  public static class UnityExtensions
  {
    /// <summary>
    /// 空の時、Nullに置き換える
    /// </summary>
    public static T NullCast<T>(this T obj) where T : Object
    {
      // Unity's overloaded != treats destroyed objects as null, so they come back as a real null.
      return (obj != null ? obj : null) as T;
    }

    /// <summary>
    /// PositionConstraintの制約をクリアする
    /// </summary>
    public static void Clear(this PositionConstraint constraint)
    {
      // Removing from the last index down keeps unvisited indices from shifting.
      for (int i = constraint.sourceCount - 1; 0 <= i; --i)
      {
        constraint.RemoveSource(i);
      }
    }
  }
}
