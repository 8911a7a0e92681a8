/*
 * Relays two reset requests that carry no data, one for the title menu button list and one for the
 * title menu cursor, from the reset methods to subscribers of the matching observables. A Subject
 * does not replay, so only current subscribers receive a request.
 */
using System;
using Cinemachine;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class TitleSubMenuModel:ITitleSubMenuModelSetter,ITitleSubMenuModel
    {
        private readonly Subject<Unit> onResetTitleMenuButtonList = new Subject<Unit>();
        public IObservable<Unit> OnResetTitleMenuButtonList => onResetTitleMenuButtonList;

        private readonly Subject<Unit> onResetTitleMenuCursor = new Subject<Unit>();
        public IObservable<Unit> OnResetTitleMenuCursor => onResetTitleMenuCursor;

        public void ResetTitleMenuButtonList()
        {
            onResetTitleMenuButtonList.OnNext(Unit.Default);
        }

        public void ResetTitleMenuCursor()
        {
            onResetTitleMenuCursor.OnNext(Unit.Default);
        }
    }
}
