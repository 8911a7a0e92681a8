/*
 * Shows the build date, branch and revision in a TextMeshPro label in debug builds. In other
 * builds Awake destroys the object. In debug builds the object survives scene loads.
 */
using System.Text;
using TMPro;
using UnityEngine;

namespace Gardador
{
    public class BuildInformationDrawer : MonoBehaviour
    {
        [SerializeField] TMP_Text text;

        BuildInformation buildInformation;

        string buildInfoText = "";

        private void Awake()
        {
            if (!Debug.isDebugBuild)
            {
                Destroy(gameObject);
                return;
            }
            
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            text.enabled = true;

            buildInformation = BuildInformation.Load();

            // Load yields null when the asset is missing, so a fixed message is shown instead.
            if (buildInformation != null)
            {
                buildInfoText =
 string.Format("{0} {1} {2}", buildInformation.date, buildInformation.branchName, buildInformation.revision);
            }
            else
            {
                buildInfoText = "BuildInformation not find";
            }

            UpdateText();
        }

        void UpdateText()
        {
            if (!text.enabled)
            {
                return;
            }

            // The builder is reused across calls, so it is cleared before each write.
            stringBuilder.Clear();

            stringBuilder.Append(buildInfoText);

            text.SetText(stringBuilder);
        }

        StringBuilder stringBuilder = new StringBuilder(100);
    }
}
