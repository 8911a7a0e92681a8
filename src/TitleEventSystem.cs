/*
 * Spawns the title event system prefab as a child on Start and logs an error when the spawned
 * object has no InputSystemUIInputModule.
 */
using UnityEngine;
using UnityEngine.InputSystem.UI;

namespace Gardador.SBW
{
	public class TitleEventSystem : MonoBehaviour
	{
		[SerializeField]
		private GameObject titleEventSystemPrefab = default;

		private void Start()
		{
			InputSystemUIInputModule inputSystemUIInputModule = Instantiate(titleEventSystemPrefab, transform).GetComponent<InputSystemUIInputModule>();
			if (inputSystemUIInputModule == null)
			{
				Debug.LogError("inputSystem is null");
				return;
			}
		}
	}
}
