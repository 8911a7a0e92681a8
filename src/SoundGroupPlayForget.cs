/*
 * Service that plays the named sound group at this object's position when the node starts, and
 * keeps no handle that could stop it later.
 */
using UnityEngine;
using Arbor;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
	public class SoundGroupPlayForget : Arbor.BehaviourTree.Service
	{	
		[SerializeField]
		FlexibleString soundGroupName;

		protected override void OnStart()
		{
			var name = soundGroupName.value;
			MasterAudio.PlaySound3DAtVector3AndForget(name, transform.position);
		}
	}
}
