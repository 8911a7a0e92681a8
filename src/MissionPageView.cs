/*
 * Shows mission entries as nodes drawn from one of two object pools: one for free missions and one
 * for main missions. Start builds both pools and preloads each with two nodes, so the pools are
 * null until Start has run. AddMissonNode takes a node from a pool, sets it up hidden and records
 * it in missonNodes. RemoveMissionNode hides a node and, only when asked to release it, drops it
 * from that list and returns it to its pool. SetAlpha fades the whole page through its canvas
 * group.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Pool;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    public class MissionPageView : Page
    {
        #region USER_VARIABLES
        public IReadOnlyList<IMissionNodeSetter> MissonNodes => missonNodes;

        /// <summary>
        /// Counts only shown nodes; missonNodes also keeps hidden ones.
        /// </summary>
        public int ActiveMissionNodesCount()
        {
            var count = 0;
            for (var i = 0; i < missonNodes.Count; i++)
            {
                // activeSelf is the node's own flag, so a node counts even when an ancestor is
                // inactive.
                if (missonNodes[i].gameObject.activeSelf)
                {
                    count++;
                }
            }

            return count;
        }

        public float MissionAppendWaitTimeSeconds => missionAppendWaitTimeSeconds;
        public float MissionRemoveWaitTimeSeconds => missionRemoveWaitTimeSeconds;

        [SerializeField] float alphaDuration = 0.25f;
        #endregion

        #region SERIALIZE_FIELD
        [SerializeField] MissionNode mainMissionNodePrefab;
        [SerializeField] MissionNode freeMissionNodePrefab;
        [SerializeField] Transform missionNodeRoot;
        [SerializeField] CanvasGroup canvasGroup;
        [SerializeField] float missionAppendWaitTimeSeconds;
        [SerializeField] float missionRemoveWaitTimeSeconds;
        #endregion

        #region VARIABLES
        /// <summary>
        /// Holds every node taken from a pool and not yet released, in the order it was added,
        /// whether shown or hidden.
        /// </summary>
        readonly List<MissionNode> missonNodes = new();

        [Inject] DiContainer container;

        /// <summary>
        /// Kept so that a new fade can stop the one still running.
        /// </summary>
        Tweener alphaTweener;

        #region OBJECT_POOLING
        IObjectPool<MissionNode> mainMissionNodePool;
        IObjectPool<MissionNode> freeMissionNodePool;
        #endregion
        #endregion

        #region USER_FUNCTIONS
        public IMissionNodeSetter FindMissionNode(string id)
        {
            // Returns null when no ID matches; with duplicate IDs the node added first wins, even
            // if it is hidden.
            return missonNodes.FirstOrDefault(x => x.MissionData.ID == id);
        }

        public IMissionNodeSetter AddMissonNode(MissionData missionData)
        {
            // RemoveMissionNode uses the same IsFreeMission test, read from the node's
            // MissionData, to pick the pool the node goes back to.
            IObjectPool<MissionNode> pool = missionData.IsFreeMission ? freeMissionNodePool : mainMissionNodePool;
            var node = pool.Get();
            // The pool's get action has already reparented the node under missionNodeRoot, so this
            // places it at that root's origin with no leftover scale from an earlier use.
            node.transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
            node.transform.localScale = Vector3.one;

            node.Initialize(missionData);
            node.ChangeDefaultIcon();
            // Nothing here shows the node; it stays inactive until a caller activates it.
            node.SetActive(false);
            node.SetActiveSecretMissionText(missionData.IsSecretMission);
            node.SetActiveNoDamageMissionText(missionData.IsNoDamageMission);
            node.SetEnableCloseLine(false);
            node.SetDescription();
            missonNodes.Add(node);
            return node;
        }

        public void ResetMission(IMissionNodeSetter node)
        {

            node.ChangeDefaultIcon();
            node.SetEnableCloseLine(false);
            node.PlayEnterAnimation(false);
        }

        public void SetItemIcon(IMissionNodeSetter node, Sprite sprite)
        {
            node.SetActiveItemIcon(true);
            node.SetItemIconSprite(sprite);
        }

        public void RemoveMissionNode(IMissionNodeSetter node, bool isAnimation, bool isRelease)
        {
            if (isAnimation)
            {
                // The exit animation's callback calls this method again without animation, so
                // hiding and releasing happen once the animation finishes. The node stays in
                // missonNodes unless it is released.
                node.PlayExitAnimation(() =>
                {
                    RemoveMissionNode(node, false, isRelease);
                });
            }
            else
            {
                // Hiding before the release means the pooled node goes back inactive.
                node.SetActive(false);

                if (isRelease)
                {
                    var pool = node.MissionData.IsFreeMission ? freeMissionNodePool : mainMissionNodePool;
                    // The cast assumes the node came from AddMissonNode; a node of another type
                    // would turn into null here.
                    missonNodes.Remove(node as MissionNode);
                    pool.Release(node as MissionNode);
                }
            }
        }

        public void SetAlpha(float value)
        {
            // Without the kill, two fades would fight over the alpha. For example, SetAlpha(1)
            // called during a fade to 0 starts from the current alpha and takes alphaDuration
            // (0.25 s by default).
            alphaTweener?.Kill();
            alphaTweener = canvasGroup.DOFade(value, alphaDuration);
        }
        #endregion

        #region UNITY_FUNCTIONS
        void Start()
        {
            CreateMissionNodePools();
        }

        void OnDestroy()
        {
            // Clear destroys only the idle nodes held in the pools; nodes still in missonNodes are
            // not destroyed here.
            mainMissionNodePool.Clear();
            freeMissionNodePool.Clear();
            Utility.KillTween(ref alphaTweener, false);
            container = null;
        }
        #endregion

        #region OTHER_FUNCTIONS
        void CreateMissionNodePools()
        {
            var poolRoot = new GameObject("MissionNodePool");
            // The pool root is a sibling of missionNodeRoot, so idle nodes sit outside the visible
            // list but stay on this page.
            poolRoot.transform.SetParent(missionNodeRoot.parent);

            const int DEFAULT_POOL_SIZE = 4;
            const int MAXIMUM_POOL_SIZE = 12;
            const int PRELOAD_POOL_SIZE = 2;
            // The get action moves a node into the list and the release action parks it under the
            // pool root. The destroy action runs when more than 12 nodes are released, or on
            // Clear. Collection checking reports a node released twice.
            mainMissionNodePool = new ObjectPool<MissionNode>(
                () => CreateNode(false),
                target => target.transform.SetParent(missionNodeRoot),
                target => target.transform.SetParent(poolRoot.transform),
                target => Object.Destroy(target.gameObject),
                true,
                DEFAULT_POOL_SIZE,
                MAXIMUM_POOL_SIZE
            );

            freeMissionNodePool = new ObjectPool<MissionNode>(
                () => CreateNode(true),
                target => target.transform.SetParent(missionNodeRoot),
                target => target.transform.SetParent(poolRoot.transform),
                target => Object.Destroy(target.gameObject),
                true,
                DEFAULT_POOL_SIZE,
                MAXIMUM_POOL_SIZE
            );

            void Preload(IObjectPool<MissionNode> objectPool, int size)
            {
                // Taking all nodes before releasing any creates size separate instances; releasing
                // each one right after getting it would reuse a single instance.
                var list = new List<MissionNode>(size);

                for (int i = 0; i < size; i++)
                {
                    list.Add(objectPool.Get());
                }

                for (int i = 0; i < size; ++i)
                {
                    objectPool.Release(list[i]);
                }
            }

            Preload(mainMissionNodePool, PRELOAD_POOL_SIZE);
            Preload(freeMissionNodePool, PRELOAD_POOL_SIZE);
            return;

            MissionNode CreateNode(bool isFree)
            {
                MissionNode prefab = isFree ? freeMissionNodePrefab : mainMissionNodePrefab;
                // Creating the node through the container lets Zenject inject its dependencies; it
                // starts under the pool root and is hidden.
                var node = container.InstantiatePrefabForComponent<MissionNode>(prefab, poolRoot.transform);
                node.SetActive(false);
                return node;
            }
        }
        #endregion
    }
}
