/*
 * Outputs the Collider components of a chosen GameObject as a List, reusing one list instance that
 * is created on the first calculation. When the object equals colliderObjectCash, the list is
 * output as it is; otherwise GetComponents refills it from the object.
 */
using Arbor;
using Zenject;
using UnityEngine;
using TMPro;
using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// コライダーのリストを返す
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/ColliderListGet")]
    public class ColliderListGet : Calculator
    {
        [SerializeField] private FlexibleGameObject colliderObject = new FlexibleGameObject(FlexibleHierarchyType.Constant);
        [SerializeField] private OutputSlot<List<Collider>> outColliders;
        private List<Collider> colliderList;
        private GameObject colliderObjectCash;


        public override void OnCalculate()
        {
            if (colliderList == null)
            {
                colliderList = new List<Collider>();
            }

            var obj = colliderObject.value;
            // colliderObjectCash starts null, so an unset object takes this branch and, on the
            // first call, outputs the empty list.
            if (colliderObjectCash == obj)
            {
                outColliders.SetValue(colliderList);
            }
            else
            {
                colliderObject.value.GetComponents(colliderList);
                outColliders.SetValue(colliderList);
            }
        }
    }
}
