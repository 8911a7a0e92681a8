// Stand-in for Unity's Gizmos, immediate-mode GUI (GUI, GUILayout, GUIUtility, GUISkin, GUIStyle) and UnityEngine.Assertions.Assert: drawing calls
// draw nothing; labels and buttons are recorded and a button or toggle answers a click through StandIn.Imgui; a window calls its function;
// assertions log their failures.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        /// <summary>
        /// This and the other Draw methods draw nothing here. They also ignore color and matrix,
        /// whereas Unity draws gizmos in the scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle window { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption(string kind, float value)
        {
            Kind = kind;
            Value = value;
        }

        internal string Kind { get; }
        internal float Value { get; }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin currentSkin;

        public static GUISkin skin
        {
            get => currentSkin ??= ScriptableObject.CreateInstance<GUISkin>();
            set => currentSkin = value;
        }

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }

        public static bool Button(Rect position, string text) => Imgui.Button(text);

        public static void Label(Rect position, string text)
        {
            Imgui.Label(text);
        }

        public static void Box(Rect position, string text)
        {
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption("Width", width);
        public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption("MinWidth", minWidth);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("Height", height);
        public static GUILayoutOption MinHeight(float minHeight) => new GUILayoutOption("MinHeight", minHeight);

        public static void Label(string text, params GUILayoutOption[] options)
        {
            Imgui.Label(text);
        }

        public static bool Button(string text, params GUILayoutOption[] options) => Imgui.Button(text);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => Imgui.Button(text) ? !value : value;
        /// <summary>
        /// This returns the text unchanged because no typing reaches it here. In Unity it returns
        /// the text as edited by the user.
        /// </summary>
        public static string TextField(string text, params GUILayoutOption[] options) => text;

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        /// <summary>
        /// This returns the given position unchanged. Unity returns the position as scrolled by the
        /// user.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;

        public static void EndScrollView()
        {
        }

        public static void Space(float pixels)
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => GUI.Window(id, screenRect, func, text);
    }

    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) =>
            GUI.matrix = Matrix4x4.Translate(pivotPoint) * Matrix4x4.Scale(new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.Translate(-(Vector3)pivotPoint) * GUI.matrix;
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage)
            : base(userMessage == null ? message : message + "\n" + userMessage)
        {
        }
    }

    /// <summary>
    /// These methods carry no Conditional attribute, so every call runs. Unity's Assert calls are
    /// compiled out unless UNITY_ASSERTIONS is defined.
    /// </summary>
    public static class Assert
    {
        public static bool raiseExceptions { get; set; }

        private static void Fail(string message, string userMessage)
        {
            AssertionException exception = new AssertionException(message, userMessage);
            if (raiseExceptions)
            {
                throw exception;
            }
            Debug.LogError(exception.Message);
        }

        public static void IsTrue(bool condition) => IsTrue(condition, null);

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
            {
                Fail("Assertion failed. Value was False\nExpected: True", message);
            }
        }

        public static void IsFalse(bool condition, string message = null)
        {
            if (condition)
            {
                Fail("Assertion failed. Value was True\nExpected: False", message);
            }
        }

        public static void IsNotNull(object value, string message = null)
        {
            if (value == null || (value is Object unityObject && unityObject == null))
            {
                Fail("Assertion failed. Value was Null\nExpected: Value was not Null", message);
            }
        }

        public static void IsNull(object value, string message = null)
        {
            if (!(value == null || (value is Object unityObject && unityObject == null)))
            {
                Fail($"Assertion failed. Value was not Null\nExpected: Value was Null ({value})", message);
            }
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(expected, actual))
            {
                Fail($"Assertion failed. Values are not equal.\nExpected: {expected} == {actual}", message);
            }
        }
    }
}
