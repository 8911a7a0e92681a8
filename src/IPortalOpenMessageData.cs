/*
 * Holds the portal opening messages, split by whether the portal lies in the current area.
 */
namespace Gardador.SBW
{
    public interface IPortalOpenMessageData
    {
        /// <summary>現在のエリアポータルのメッセージ</summary>
        IMessageData CurrentAreaPortalOpenMessageData { get; }

        /// <summary>他のエリアポータルのメッセージ</summary>
        IMessageData OtherAreaPortalOpenMessageData { get; }
    }
}
