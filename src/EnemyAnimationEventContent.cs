/*
 * Serializable entry pairing an event id with a list of target-and-action pairs; a null target
 * makes the action use the receiving object's transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class EnemyAnimationEventContent
    {
        [SerializeField]
        public string id = null;

        [SerializeField]
        private List<Content> contents = null;

        public string Id => id;

        public List<Content> Contents => contents;

        [Serializable]
        public class Content
        {
            public Transform target;

            public EnemyAnimationEventBase action;
        }
    }
}
