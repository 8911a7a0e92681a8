/*
 * Hands out one AreaCondition per area number and creates an empty one on first request, so
 * repeated calls for an area return the same object.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
	public class AreaConditionRepository : IAreaConditionRepository
	{
		private Dictionary<int, AreaCondition> dictionary = new Dictionary<int, AreaCondition>();

		public AreaCondition GetCondition(int area)
		{
			AreaCondition cond = null;
			if (!dictionary.TryGetValue(area, out cond))
			{
				cond = new AreaCondition();
				dictionary.Add(area, cond);
			}
			return cond;
		}

		public bool HasCondition(int area)
		{
			return dictionary.ContainsKey(area);
		}

	}
}
