/*
 * Creates the crown from the prefab under this transform the first time it is shown, and after
 * that only toggles it active. Hiding it before any show does nothing, and IsVisible stays false
 * until the crown has been spawned.
 */
using UnityEngine;
namespace Gardador.SBW
{
    public class PlayerCrown : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefab;

        private GameObject spawnedObj;

        public bool IsVisible => spawnedObj != null && spawnedObj.activeInHierarchy;

        public void SetObjectVisibility(bool isShow)
        {
            if (isShow && spawnedObj == null)
            {
                spawnedObj = Instantiate(prefab, transform);
            }

            if (spawnedObj != null)
            {
                spawnedObj.SetActive(isShow);
            }
        }
    }
}
