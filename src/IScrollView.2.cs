/*
 * Read side of a scroll view: the reactive index of the selected button, the Content transform,
 * and the buttons as a read-only list.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{

    public interface IScrollView
    {
        IReadOnlyReactiveProperty<int> SelectButtonIndex { get; }
        Transform Content { get; }
        IReadOnlyList<IUIButtonSetter> Buttons { get; }
    }

}
