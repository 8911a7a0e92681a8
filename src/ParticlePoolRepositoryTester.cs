/*
 * Test harness for a particle player pool. The pool is initialised under this transform at Start.
 * In play mode it spawns the serialized object at this object's pose or clears the pool, and it
 * disposes the pool when destroyed.
 */
using UnityEngine;

namespace Gardador.SBW
{
	public class ParticlePoolRepositoryTester : MonoBehaviour
	{
		ParticlePlayerPoolRepository repository = new ParticlePlayerPoolRepository();

		[SerializeField]
		ParticlePlayerSpawnObject particleSpawnObject;

		void Start()
		{
			repository.Initialize( transform );
		}

		void SpawnTest()
		{
			if( !Application.isPlaying )
			{
				return;
			}

			repository.Spawn(
				particleSpawnObject,
				transform.position,
				transform.rotation );
		}

		void Clear()
		{
			if( !Application.isPlaying )
			{
				return;
			}

			repository.Clear();
		}

		void OnDestroy()
		{
			repository.Dispose();
		}
	}
}
