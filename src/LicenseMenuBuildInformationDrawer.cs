/*
 * On start, shows the application version and build revision as "version-revision", and hides the
 * text object entirely when no build information can be loaded.
 */
using UnityEngine;
using TMPro;

namespace Gardador.SBW
{
    public class LicenseMenuBuildInformationDrawer : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI text;

        private void Start()
        {
            var buildInfo = BuildInformation.Load();
            if (buildInfo == null)
            {
                text.gameObject.SetActive(false);
                return;
            }
            text.text = Application.version + "-" + buildInfo.revision;
        }
    }
}
