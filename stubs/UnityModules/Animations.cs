// Working replacement for Unity's PositionConstraint: each frame after Update an active constraint moves its object to the weighted sources' position plus its offset (a MonoBehaviour here, so the loop drives it).
using System;
using System.Collections.Generic;

namespace UnityEngine.Animations
{
    [Serializable]
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    public class PositionConstraint : MonoBehaviour
    {
        [SerializeField]
        List<ConstraintSource> sources = new List<ConstraintSource>();

        public bool constraintActive { get; set; }
        public float weight { get; set; } = 1f;
        public Vector3 translationOffset { get; set; }
        public Vector3 translationAtRest { get; set; }
        public bool locked { get; set; }
        public int sourceCount => sources.Count;

        public int AddSource(ConstraintSource source)
        {
            sources.Add(source);
            return sources.Count - 1;
        }

        public void RemoveSource(int index)
        {
            sources.RemoveAt(index);
        }

        public ConstraintSource GetSource(int index)
        {
            return sources[index];
        }

        public void SetSource(int index, ConstraintSource source)
        {
            sources[index] = source;
        }

        public void GetSources(List<ConstraintSource> sourceList)
        {
            sourceList.Clear();
            sourceList.AddRange(sources);
        }

        public void SetSources(List<ConstraintSource> sourceList)
        {
            sources.Clear();
            sources.AddRange(sourceList);
        }

        void LateUpdate()
        {
            if (!constraintActive || locked)
            {
                return;
            }
            Vector3 sum = Vector3.zero;
            float totalWeight = 0f;
            foreach (ConstraintSource source in sources)
            {
                if (source.sourceTransform != null && source.weight > 0f)
                {
                    sum += source.sourceTransform.position * source.weight;
                    totalWeight += source.weight;
                }
            }
            if (totalWeight > 0f)
            {
                // All three axes follow the sources; Unity's translationAxis, which can leave some
                // axes free, has no counterpart here.
                transform.position = Vector3.Lerp(translationAtRest, sum / totalWeight + translationOffset, weight);
            }
        }
    }
}
