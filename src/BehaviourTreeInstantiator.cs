/*
 * Creates at most one copy of a serialized behaviour tree prefab, optionally under a parent, and
 * caches it so repeated calls return the same instance. Right after instantiation it sets
 * playOnStart and copies the serialized parameter container into the copy's own container. Dispose
 * only drops the cached reference without destroying the object, so a later call creates a fresh
 * copy.
 */
using System;
using Arbor.BehaviourTree;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class BehaviourTreeInstantiator:IDisposable
    {
        [SerializeField] private BehaviourTree tree;
        [SerializeField] private Arbor.ParameterContainer parameter;

        private BehaviourTree behaviourTreeInstance;

        /// <summary>
        /// ビヘイビアツリーを生成、再生する。
        /// </summary>
        public BehaviourTree InstantiateBehaviourTree(Transform parent,bool playOnStart=false)
        {
            // Once an instance exists, later calls return it unchanged and ignore the new parent
            // and playOnStart arguments.
            if (behaviourTreeInstance != null)
            {
                return behaviourTreeInstance;
            }

            if (tree == null)
            {
                return null;
            }

            behaviourTreeInstance = UnityEngine.Object.Instantiate(tree, parent);
            behaviourTreeInstance.playOnStart = playOnStart;
            //生成後にパラメーターを上書きする
            if (parameter != null)
            {
                if (behaviourTreeInstance.parameterContainer != null)
                {
                    behaviourTreeInstance.parameterContainer.OverwriteParameter(parameter);
                }
                else
                {
                    var parentName = parent != null ? parent.gameObject.name : "null";
                    Debug.LogError("parameterContainer が null " + parentName + " " + tree.gameObject.name);
                }
            }

            return behaviourTreeInstance;
        }

        public BehaviourTree Tree => behaviourTreeInstance;
        
        public void Dispose()
        {
            behaviourTreeInstance = null;
        }
    }
}
