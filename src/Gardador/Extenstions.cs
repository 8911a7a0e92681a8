/*
 * Extension helpers shared across the game: NaN checks, rotation comparison, random picking and
 * shuffling, PlayableDirector control and alpha changes. The helpers share no state, and the
 * random ones draw from UnityEngine.Random.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;

namespace Gardador
{
    //  汎用的な言語拡張
    public static class Extenstions
    {
        /// <summary>
        /// NaNが含まれていないか
        /// </summary>
        public static bool IsValid(this Vector2 v) => !float.IsNaN(v.x) && !float.IsNaN(v.y);
        /// <summary>
        /// NaNが含まれていないか
        /// </summary>
        public static bool IsValid(this Vector3 v) => !float.IsNaN(v.x) && !float.IsNaN(v.y) && !float.IsNaN(v.z);
        //  2つの回転がほぼ同じか
        public static bool IsApproximatelyEqual(this Quaternion self, Quaternion q2, float precision = 0.001f)
            => Mathf.Abs(Quaternion.Dot(self, q2)) >= 1 - precision;
        /// <summary>
        /// 配列が空かどうか
        /// </summary>
        public static bool IsNullOrEmpty(this System.Array self)
            => self == null || self.Length == 0;
        /// <summary>
        /// リストでランダムに参照する
        /// </summary>
        public static T GetRandom<T>(this System.Collections.Generic.IReadOnlyList<T> self)
            => self[Random.Range(0, self.Count)];
        /// <summary>
        /// HashSetでランダムに参照する
        /// </summary>
        public static T GetRandom<T>(this System.Collections.Generic.HashSet<T> self)
            => self.ElementAt(Random.Range(0, self.Count));

        /// <summary>
        /// リストを混ぜ混ぜ
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> Shuffle<T>(this System.Collections.Generic.IEnumerable<T> collection)
            => collection.OrderBy(i => System.Guid.NewGuid());
        /// <summary>
        /// リストを自分で混ざる
        /// </summary>
        public static System.Collections.Generic.List<T> ShuffleDestructive<T>(this System.Collections.Generic.List<T> list)
        {
            // Visits each slot once and swaps it with a slot picked from the whole list, so the
            // list is rearranged in place and the same instance is returned for chaining.
            for (int i = 0; i < list.Count; i++)
            {
                T tmp = list[i];
                // Random.Range with int arguments excludes the upper bound, so the index lies in 0
                // to Count-1 and may equal i, which leaves that slot as it was.
                int rdmindex= Random.Range(0, list.Count);
                list[i] = list[rdmindex];
                list[rdmindex] = tmp;
            }
            return list;
        }

        /// <summary>
        /// 時間を先頭に戻して評価する
        /// </summary>
        public static void Reset(this PlayableDirector director)
        {
            // Calling Evaluate right after setting time applies the first frame at once, so bound
            // objects show the start pose without waiting for the director's next update.
            director.time = 0f;
            director.Evaluate();
        }
        /// <summary>
        /// State==Playingだけでなく、timeがdurationに達していないかも確認する
        /// </summary>
        public static bool IsPlaying(this PlayableDirector director)
        {
            // A director whose time has reached duration is reported as not playing even while its
            // state still reads Playing.
            return director.state == PlayState.Playing && director.time < director.duration;
        }

        /// <summary>
        /// 色拡張をそのままUnityEngine.Graphicで使えるようにする
        /// </summary>
        public static void SetAlpha(this Graphic self, float alpha)
        {
            // color is a struct property, so it is copied, its alpha changed and the copy assigned
            // back; assigning self.color.a directly would not compile.
            var orig = self.color;
            orig.a = alpha;
            self.color = orig;
        }
        /// <summary>
        /// 色拡張をそのままUnityEngine.SpriteRendererで使えるようにする
        /// </summary>
        public static void SetAlpha(this SpriteRenderer self, float alpha)
        {
            // Same copy, change and assign pattern as the Graphic overload, leaving red, green and
            // blue untouched.
            var orig = self.color;
            orig.a = alpha;
            self.color = orig;
        }
    }
}
