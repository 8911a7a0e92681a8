/*
 * IWrapable adapter whose break, wrap and add behaviour comes from callbacks passed to Initialize.
 * It exposes the wrapped object and its parent. Breaks are forwarded only while the component is
 * active and enabled. TryWrap returns false until a wrap callback is set. OnDestroy drops every
 * callback, so this component no longer keeps the objects they capture.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyWrapper : MonoBehaviour, IWrapable
    {
        private GameObject wrapObj;
        private Transform wrapParent;

        private Action<Damage> onBreak;

        private Func<bool> onTryWarp;

        private Action<SnowBallWrapper> onAdd;

        public GameObject WrapObj => wrapObj;
        public Transform WrapParent => wrapParent;

        /// <summary>
        /// Always true, for every enemy wrapper.
        /// </summary>
        public bool IsAddComboOnBreak => true;

        public void Initialize(
            GameObject wrapObj,
            Transform wrapParent,
            Action<Damage> onBreak,
            Func<bool> onTryWarp,
            Action<SnowBallWrapper> onAdd)
        {
            this.wrapObj = wrapObj;
            this.wrapParent = wrapParent;
            this.onBreak = onBreak;
            this.onTryWarp = onTryWarp;
            this.onAdd = onAdd;
        }

        public void OnBreak(Damage damage)
        {
            if (isActiveAndEnabled)
            {
                onBreak?.Invoke(damage);
            }
        }

        public bool TryWrap()
        {
            return onTryWarp != null && onTryWarp.Invoke();
        }

        public void OnAddedWrapper(SnowBallWrapper wrapper)
        {
            onAdd.Invoke(wrapper);
        }

        /// <summary>
        /// Replaces the parent given to Initialize; later reads of WrapParent return the new one.
        /// </summary>
        public void SetWrapParent(Transform wrapParent)
        {
            this.wrapParent = wrapParent;
        }
        private void OnDestroy()
        {
            onBreak = null;
            onTryWarp = null;
            onAdd = null;
        }
    }
}
