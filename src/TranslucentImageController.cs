/*
 * Forces the TranslucentImageSource on the main camera on while this component is enabled. On
 * disable, it restores the enabled state the source had before.
 */
using LeTai.Asset.TranslucentImage;
using UnityEngine;

namespace Gardador.SBW
{
    public class TranslucentImageController : MonoBehaviour
    {
        private TranslucentImageSource translucentImageSource;
        private TranslucentImageSource TranslucentImageSource => translucentImageSource.NullCast() ?? (translucentImageSource = Camera.main.GetComponent<TranslucentImageSource>());

        private bool previousEnabled;

        private void OnEnable()
        {
            SetEnableTranslucentImageSource(true);
        }

        private void OnDisable()
        {
            SetEnableTranslucentImageSource(false);
        }

        private void SetEnableTranslucentImageSource(bool enabled)
        {
            if (TranslucentImageSource == null)
            {
                return;
            }

            if (!enabled)
            {
                TranslucentImageSource.enabled = previousEnabled;
                return;
            }

            // Saved before forcing the source on so OnDisable can put back its old state, e.g. a
            // source that was disabled before goes back to disabled.
            previousEnabled = TranslucentImageSource.enabled;
            TranslucentImageSource.enabled = true;
        }
    }
}
