using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    /// <summary>
    /// Pushes the scene's first page into its page container when the scene starts.
    /// </summary>
    public class FirstPagePusher : MonoBehaviour
    {
        [SerializeField] private string pageContainerKey;
        [SerializeField] private string pageKey;

        private void Start()
        {
            PageContainer.Find(pageContainerKey).Push(pageKey, false);
        }
    }
}
