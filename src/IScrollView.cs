/*
 * Declares what callers can do with a scroll view: read its buttons, content transform and
 * reactive selected index, create or destroy buttons, attach a multiplayer event system, and
 * scroll to and select by index.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem.UI;

namespace Gardador.SBW
{
    public interface IScrollView : IScrollViewSetter
    {
        IReadOnlyList<IUIButtonSetter> Buttons { get; }

        IReadOnlyReactiveProperty<int> SelectButtonIndex { get; }

        Transform Content { get; }

        void Initialize(GameObject buttonPrefab, IReadOnlyList<IUIButtonSetter> buttons);


        IReadOnlyList<IUIButtonSetter> CreateButtons(IUIButtonSetter buttonPrefab, int buttonCount);


        void DestroyButtons();


        void SetMultiplayerEventSystem(MultiplayerEventSystem multiplayerEventSystem);


        void Scroll(int index, bool isPlayAnimation);


        void SelectButton(int index);


        void SetSelectIndex(int index);
    }
}
