/*
 * Static helpers for rounding numbers, finding objects and components by name in the hierarchy or
 * scene, converting world points to render-texture screen points, and clearing DOTween handles. It
 * also provides a Unity-aware null test and an observable that emits one reachability value.
 */
using System;
using System.Collections;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace Gardador
{
    public static class Utility
    {
        public static int RoundOff(float target, int decimalPoint)
        {
            // The scale is 10^max(0, d-1), rounding goes half up, and the int cast drops any
            // fraction. For example, 3.46 with d=2 gives 34.6, then 35, then 3.5, and finally 3.
            // Likewise 2.5 with d=0 gives 3, and -2.5 gives -2.
            float adjuster = Mathf.Pow(10f, Mathf.Max(0, decimalPoint - 1));
            float tmp = target * adjuster;
            float flooring = Mathf.Floor(tmp);

            if (tmp - flooring >= 0.5f)
            {
                flooring += 1;
            }

            return (int) (flooring / adjuster);
        }

        /// <summary>
        /// Depth-first search: each child's name is checked before its subtree is searched, and the
        /// first match is returned, or null when there is none.
        /// </summary>
        public static Transform FindDeepChild(Transform parent, string name, bool includeParent)
        {
            if (includeParent && parent.name == name)
            {
                return parent;
            }

            foreach (Transform child in parent)
            {
                if (child.name == name)
                {
                    return child;
                }

                Transform result = FindDeepChild(child, name, includeParent);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        public static T FindComponent<T>(string name) where T : UnityEngine.Component
        {
            // GameObject.Find only sees active objects, so an inactive or missing object gives
            // null.
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                return null;
            }

            return go.GetComponent<T>();
        }

        public static T FindComponent<T>() where T : UnityEngine.Component
        {
            // The type's name is used as the GameObject name to look up.
            GameObject go = GameObject.Find(typeof(T).Name);
            if (go == null)
            {
                return null;
            }

            return go.GetComponent<T>();
        }

        public static T FindComponentInChildren<T>(string name, bool includeInactive = false)
            where T : UnityEngine.Component
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                return null;
            }

            return go.GetComponentInChildren<T>(includeInactive);
        }

        public static T FindComponentInChildren<T>(bool includeInactive = false) where T : UnityEngine.Component
        {
            GameObject go = GameObject.Find(typeof(T).Name);
            if (go == null)
            {
                return null;
            }

            return go.GetComponentInChildren<T>(includeInactive);
        }

        public static Vector2 WorldToRenderScreenPoint(Camera cam, Vector3 worldPoint, float renderTextureW = 1920,
            float renderTextureH = 1080)
        {
            // The screen point is scaled by the ratio of screen size to render-texture size. For
            // example, a 960x540 screen with the defaults gives a ratio of 0.5, so (1000, 500)
            // becomes (500, 250).
            var screenPoint = RectTransformUtility.WorldToScreenPoint(cam, worldPoint);
            var wRatio = Screen.width / renderTextureW;
            var hRatio = Screen.height / renderTextureH;

            return new Vector2(screenPoint.x * wRatio, screenPoint.y * hRatio);
        }

        public static IObservable<NetworkReachability> SafeInternetReachabilityAsObservable(int retryCount = 5)
        {
            return Observable.FromCoroutine<NetworkReachability>(observer =>
                SafeInternetReachability(observer, retryCount));
        }

        public static void KillTween(ref Tween tween, bool complete = false)
        {
            if (tween != null)
            {
                tween.Kill(complete);
                // Clearing the reference makes repeated calls do nothing.
                tween = null;
            }
        }

        public static void KillTween(ref Tweener tweener, bool complete = false)
        {
            if (tweener != null)
            {
                tweener.Kill(complete);
                tweener = null;
            }
        }

        public static void KillTween(ref Sequence sequence, bool complete = false)
        {
            if (sequence != null)
            {
                sequence.Kill(complete);
                sequence = null;
            }
        }

        public static bool IsNull(this UnityEngine.Object unityObj)
        {
            // Unity's overloaded == also reports destroyed objects as null.
            return unityObj == null;
        }

        private static IEnumerator SafeInternetReachability(IObserver<NetworkReachability> observer,
            int retryCount)
        {
            // After one frame this emits LAN reachability once and then completes.
            var reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

            yield return null;

            observer.OnNext(reachability);
            observer.OnCompleted();
        }
    }
}
