/*
 * Describes a field item with its container, a reactive got flag, its GameObject, a destroyed
 * stream and a stay-on-field flag. Its methods handle pickup, build its container from item data,
 * and set a pickup delay and whether it stays on the field.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IFieldItemObject
    {
        FieldItemContainer Container { get; }
        IReadOnlyReactiveProperty<bool> IsGot { get; }

        GameObject gameObject { get; }
        public IObservable<Unit> OnDestroyed { get; }

        public bool IsStayOnField { get; }

        void OnPickedUp(IItemPickUpper pickUpper);

        void CreateContainer(FieldItemData item);

        void SetPickUpableDelay(float delay);
        void SetIsStayOnField(bool isStayOnField);
    }
}
