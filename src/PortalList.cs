/*
 * Keeps a list of Portal instances without duplicates and finds one by its address.
 */
using System.Collections.Generic;
using System.Linq;

namespace Gardador.SBW
{
    public class PortalList : IPortalListSetter, IPortalList
    {
        private List<Portal> list = new List<Portal>(128);


        /// <summary>
        /// AsReadOnly wraps the live list, so callers see later adds and removes but cannot change
        /// the list.
        /// </summary>
        public IReadOnlyList<Portal> List => list.AsReadOnly();


        public Portal GetPortal(PortalAddress address)
        {
            // A linear search that returns the first portal with an equal address, or null when
            // none matches.
            return list.Where(x => x.Address == address).FirstOrDefault();
        }

        public void Add(Portal portal)
        {
            if (!list.Contains(portal))
            {
                list.Add(portal);
            }
        }

        public void Remove(Portal portal)
        {
            if (list.Contains(portal))
            {
                list.Remove(portal);
            }
        }
    }
}
