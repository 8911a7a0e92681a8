/*
 * Serializable holder of a scene path string that converts implicitly to and from string, so it
 * can be passed wherever a scene path is expected.
 */
using UnityEngine;

namespace Gardador
{
    /// <summary>
    /// ドラッグ＆ドロップでシーンオブジェクトを登録できるクラス
    /// </summary>
    [System.Serializable]
    public class SceneField
    {
        [SerializeField]
        private string scenePath = "";

        // SceneFieldからstringを代入できるようにする
        public static implicit operator string(SceneField sceneField)
        {
            // Converting a null SceneField throws NullReferenceException.
            return sceneField.scenePath;
        }

        // stringからSceneFieldを代入できるようにする
        public static implicit operator SceneField(string scenePath)
        {
            var sceneField = new SceneField();
            sceneField.scenePath = scenePath;
            return sceneField;
        }
    }
}
