/*
 * Read side of a UI button: its transform and game object, UniRx streams for click, down, up,
 * select, deselect, submit and cancel, and its enabled and selectable flags.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IUIButton
    {
        Transform Transform { get;}
        GameObject GameObject { get; }
        IObservable<Unit> OnClickCallback { get; }
        IObservable<Unit> OnDownCallback { get; }
        IObservable<Unit> OnUpCallback { get; }
        IObservable<Unit> OnSelectCallback { get; }
        IObservable<Unit> OnDeselectCallback { get; }
        IObservable<Unit> OnSubmitCallback { get; }
        IObservable<Unit> OnCancelCallback { get; }
        bool IsEnable { get; }
        bool IsSelectable { get; }
    }
}
