/*
 * Instantiates a prefab at a position and rotation under a parent and returns it as an object of
 * the requested type, so the caller must cast the result and handle a null return.
 */
namespace Gardador.SBW
{
    public interface IEnemyPrefabInstantiator
    {
        /// <summary>
        /// プレハブを複製して 指定の型で返す
        /// 複製したプレハブが指定の型でない場合は、複製したプレハブを破棄しnullを返す
        /// </summary>
        /// <param name="concreteType">返したい型</param>
        /// <param name="prefab">複製するプレハブ</param>
        public object InstantiatePrefabForComponent(System.Type concreteType, UnityEngine.Object prefab, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, UnityEngine.Transform parentTransform);
    }
}
