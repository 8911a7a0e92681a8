/*
 * Creates one PortalCondition per PortalAddress on first request and keeps it. Every caller asking
 * for the same address gets the same instance and shares its state, and lookups never return null.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public class PortalConditionRepository : IPortalConditionRepository
    {
        private Dictionary<PortalAddress, PortalCondition> dictionary = new Dictionary<PortalAddress, PortalCondition>();


        public IPortalConditionSetter GetCondition(PortalAddress address)
        {
            return GetOrCreateCondition(address);
        }

        private PortalCondition GetOrCreateCondition(PortalAddress address)
        {
            // Keys depend on PortalAddress equality. An address never asked for before gets a
            // fresh all-false condition here.
            if (!dictionary.TryGetValue(address, out var condition))
            {
                condition = new PortalCondition();
                dictionary.Add(address, condition);
            }

            return condition;
        }
    }
}
