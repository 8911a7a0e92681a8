/*
 * A list of portals with a lookup by PortalAddress; the setter side adds and removes portals.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface IPortalList
    {
        /// <summary>
        /// ステージ一覧から取得
        /// </summary>
        Portal GetPortal(PortalAddress address);
        IReadOnlyList<Portal> List { get; }
    }
    
    public interface IPortalListSetter : IPortalList
    {
        void Add(Portal portal);
        void Remove(Portal portal);
    }
}
