/*
 * Stores one area's saved state: gimmick conditions keyed by integer id, and a list of field item
 * conditions that is rebuilt by clearing it and then adding entries.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
	public class AreaCondition
	{
		private readonly Dictionary<int, GimmickCondition> gimmickConditionDictionary = new Dictionary<int, GimmickCondition>();
		private readonly List<FieldItemCondition> itemConditionList = new List<FieldItemCondition>();
		public IReadOnlyList<FieldItemCondition> ItemContionList => itemConditionList.AsReadOnly();

		public bool TryGetGimmickCondition(int id, out GimmickCondition condition)
		{
			return gimmickConditionDictionary.TryGetValue(id, out condition);
		}

		public bool TryAddGimmickCondition(int id, GimmickCondition condition)
		{
			// A second add for the same id returns false and keeps the first condition.
			return gimmickConditionDictionary.TryAdd(id, condition);
		}

		public void AddItemCondition(FieldItemCondition condition)
		{
			itemConditionList.Add(condition);
		}

		public void ClearItemCondition()
		{
			itemConditionList.Clear();
		}
	}
}
