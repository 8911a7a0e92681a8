/*
 * Draws a debug overlay with IMGUI in debug builds: a button that toggles the registered windows,
 * plus a pause toggle. Other code registers windows with AddEntry. The index it returns is also
 * the window ID passed to the window function, so GetEntry can find the entry from inside that
 * function. Drawing is scaled so positions are in guiScreenSize units whatever the real
 * resolution.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador
{
    public class IMGUIWindowOwner : SingletonMonoBehaviour<IMGUIWindowOwner>
    {
        /// <summary>
        /// A registered window; rect is overwritten each frame with the result of GUILayout.Window,
        /// so a dragged window keeps its new place.
        /// </summary>
        public class Entry
        {
            public Rect rect;
            public GUI.WindowFunction func;
            public string name = "";
            public bool visible = true;

            public Entry(Rect rect, string name, GUI.WindowFunction func)
            {
                this.rect = rect;
                this.name = name;
                this.func = func;
            }
        }

        [SerializeField] private bool isAdjustScale = true;
        [SerializeField] private Vector2 guiScreenSize = new Vector2(1600, 900);
        [SerializeField] private Vector2 screenSize = Vector2.zero;
        [SerializeField] private Vector2 screenScale = Vector2.one;

        private bool visibleWindows = false;
        private List<Entry> entries = new List<Entry>();
        /// <summary>
        /// OnGUI draws nothing while this is false.
        /// </summary>
        private bool isShow = false;

        /// <summary>
        /// カスタムGUIスキン
        /// </summary>
        public static void EnableCustomGUISkin()
        {
            GUI.skin.box.fontSize = 40;
            GUI.skin.button.fontSize = 40;
            GUI.skin.toggle.fontSize = 40;
            GUI.skin.label.fontSize = 40;
            GUI.skin.window.fontSize = 20;
        }

        public Vector2 GuiScreenSize => this.guiScreenSize;

        public bool VisibleWindows
        {
            get => this.visibleWindows; set => visibleWindows = value;
        }

        /// <summary>
        /// Debug.isDebugBuild is true in the editor and in development builds.
        /// </summary>
        private bool IsEnabled => Debug.isDebugBuild;

        #region MonoBehaviour functions

        void Start()
        {
        }

        void OnGUI()
        {
            if (!this.IsEnabled)
            {
                return;
            }
            if (!this.isShow)
            {
                return;
            }

            this.BeginDrawGUI();

            if (GUI.Button(new Rect(20, 20, 180, 70), "Debug"))
            {
                this.visibleWindows = !this.visibleWindows;
            }

            if (this.visibleWindows)
            {
                // The loop index is the window ID, matching the value AddEntry returned for each
                // entry.
                for (int i = 0; i < this.entries.Count; ++i)
                {
                    var e = this.entries[i];
                    if (e.visible)
                    {
                        e.rect = GUILayout.Window(i, e.rect, e.func, e.name);
                    }
                }

                if (GUI.Button(new Rect(20, 100, 300, 70), "Pause"))
                {
                    // Toggles through the PauseManager singleton, which counts Pause and UnPause
                    // calls.
                    if (SingletonMonoBehaviour<PauseManager>.Instance.IsPause())
                    {
                        SingletonMonoBehaviour<PauseManager>.Instance.UnPause();
                    }
                    else
                    {
                        SingletonMonoBehaviour<PauseManager>.Instance.Pause();
                    }
                }
            }

            this.EndDrawGUI();
        }

        #endregion

        private void BeginDrawGUI()
        {
            this.screenSize = new Vector2(Screen.width, Screen.height);
            // Example: a 3200x1800 screen over the 1600x900 GUI size gives a scale of (2, 2), so a
            // button placed at (20, 20) appears at (40, 40) in pixels.
            this.screenScale = this.isAdjustScale ? new Vector2(this.screenSize.x / this.guiScreenSize.x, this.screenSize.y / this.guiScreenSize.y) : Vector2.one;
            GUIUtility.ScaleAroundPivot(this.screenScale, Vector2.zero);

            IMGUIWindowOwner.EnableCustomGUISkin();
        }

        private void EndDrawGUI()
        {
            // Resets the matrix so later IMGUI drawing is not scaled.
            GUI.matrix = Matrix4x4.identity;
        }

        /// <summary>
        /// エントリ
        /// </summary>
        public int AddEntry(Entry entry)
        {
            // Entries are never removed, so each returned index stays valid as a window ID.
            this.entries.Add(entry);

            return this.entries.Count - 1;
        }

        public Entry GetEntry(int windowID)
        {
            return this.entries[windowID];
        }
    }
}
