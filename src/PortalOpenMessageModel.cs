/*
 * Maps each portal boot event to a message: one message for a portal in the current area, another
 * for a portal elsewhere.
 */
using System;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     ポータルステージ開放時のメッセージ機能： MVPパターンのModel
    /// </summary>
    public class PortalOpenMessageModel : IPortalOpenMessageModel
    {
        [Inject] private IPortalBootEvent portalBootEvent;
        [Inject] private ICurrentArea currentArea;
        [Inject] private IPortalOpenMessageData messageData;
        
        /// <summary>
        /// Each read builds a new mapped stream, and the area comparison happens as each event
        /// arrives, not at subscribe time.
        /// </summary>
        public IObservable<IMessageData> OnUnlockRequested
        {
            get
            {
                return portalBootEvent.OnBootTriggered.Select(
                    portalAddress => GetMessageData(portalAddress.Area));
            }
        }

        private IMessageData GetMessageData(int area)
        {
            if (area != currentArea.Area)
            {
                return messageData.OtherAreaPortalOpenMessageData;
            }

            return messageData.CurrentAreaPortalOpenMessageData;
        }
    }
}
