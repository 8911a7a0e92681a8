/*
 * Streams the message data for portal unlock requests.
 */
using System;

namespace Gardador.SBW
{
    public interface IPortalOpenMessageModel
    {
        IObservable<IMessageData> OnUnlockRequested { get; }
    }
}
