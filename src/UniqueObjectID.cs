/*
 * Derives an integer ID from the scene name plus each object's name and sibling index up the
 * hierarchy, so an unchanged hierarchy builds the same path string. Awake always regenerates the
 * ID, and the ID getter generates it on demand while the stored value is still 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// アタッチされたゲームオブジェクトの階層を元に固有のIDを生成し、
    /// 保持する（アタッチされたオブジェクトは、シーン中の階層が固有であること）
    /// </summary>
    public class UniqueObjectID : MonoBehaviour
    {
        // 生成されたID
        [SerializeField] private int id;
        public int ID
        {
            get
            {
                // 0 means not yet generated, for example when ID is read before Awake.
                if (id == 0)
                    id = GenerateID();

                return id;
            }
        }

        private void Awake()
        {
            id = GenerateID();
        }

        private int GenerateID()
        {
            string path = "";

            // 親がいなくなるまでどんどん上へ遡る
            for (Transform transform = this.transform; transform != null; transform = transform.parent)
            {
                // Example: an object named Enemy at sibling index 2 under a root named Stage at
                // index 0 builds /Stage0/Enemy2.
                int siblingIndex = transform.GetSiblingIndex();

                // GameObject名 + 兄弟順並び内でのインデックス
                path = "/" + transform.name + siblingIndex + path;
            }

            // ルートから、GameObjectのnameや処理順番(siblingIndex)が変わらない規則性のあるパス文字列が出来上がる
            // ある程度管理・デバッグしやすいようにシーン名も含ませておく
            var scene = gameObject.scene.name;

            // With the scene prefix, the example string becomes /Main/Stage0/Enemy2 in a scene
            // named Main, and the hash of that string is the ID.
            return ("/" + scene + path).GetHashCode();
        }
    }
}
