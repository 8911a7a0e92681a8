/*
 * Groups triggers under their group asset in a dictionary of lists. Initialize collects triggers
 * from a hierarchy. The other two methods enable or disable a whole group, or disable every group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
	public static class TriggerGroupDictionaryExtension
	{
		public static void Initialize<GroupType, Trigger>( this Dictionary<GroupType, List<Trigger>> dictionary, GameObject gameObject )
			where GroupType	: ScriptableObject
			where Trigger	: MonoBehaviour, ITriggerGroupBelonger<GroupType>
		{
			// Passing true also collects triggers on inactive children.
			var triggers = gameObject.GetComponentsInChildren<Trigger>( true );
			foreach( var trigger in triggers )
			{
				// A trigger without a group is logged and left out.
				if( trigger.Group == null )
				{
					Debug.LogError( "トリガーグループの指定がNULLです。" + " objectName=" + trigger.gameObject.name );
					continue;
				}

				// Lists are appended without clearing, so calling Initialize again on the same
				// dictionary adds each trigger a second time.
				if( dictionary.TryGetValue( trigger.Group, out List<Trigger> triggerList ) )
				{
					triggerList.Add( trigger );
				}
				else
				{
					var newTriggerList = new List<Trigger>();
					newTriggerList.Add( trigger );
					dictionary.Add( trigger.Group, newTriggerList );
				}
			}
		}

		public static void SetEnableTrigger<GroupType, Trigger>( this Dictionary<GroupType, List<Trigger>> dictionary, GroupType group, bool enabled )
			where GroupType	: ScriptableObject
			where Trigger	: MonoBehaviour, ITriggerGroupBelonger<GroupType>
		{
			// An unknown group is ignored without an error.
			if( dictionary.TryGetValue(group, out List<Trigger> list ) )
			{
				foreach( var trigger in list )
				{
					// Unity's null check also skips triggers that were destroyed after they were
					// collected.
					if( trigger == null )
					{
						continue;
					}
					
					trigger.SetEnableTriggers( enabled );
				}
			}
		}

		public static void DisableAllTrigger<GroupType, Trigger>( this Dictionary<GroupType, List<Trigger>> dictionary )
			where GroupType	: ScriptableObject
			where Trigger	: MonoBehaviour, ITriggerGroupBelonger<GroupType>
		{
			foreach( var kvp in dictionary )
			{
				foreach( var trigger in kvp.Value )
				{
					if( trigger == null )
					{
						continue;
					}
					
					trigger.SetEnableTriggers( false );
				}
			}
		}
	}
}
