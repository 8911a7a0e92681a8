/*
 * Shows an outline while the ball is focused: SetFocus stores the flag and Update copies it to the
 * outline object each frame, starting hidden. FieldObject points to this object until it is
 * destroyed.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class SnowBallFocus : MonoBehaviour, IFocusable, IFieldObject
    {
        [SerializeField] private GameObject outlineObj;
        public GameObject FieldObject { get; private set; }

        private bool isOnFocus;

        public void SetFocus(bool isOnFocus)
        {
            this.isOnFocus = isOnFocus;
        }

        private void Awake()
        {
            FieldObject = gameObject;
        }

        void Start()
        {
            SetFocus(false);
            outlineObj.SetActive(false);
        }

        private void Update()
        {
            outlineObj.SetActive(isOnFocus);
        }

        private void OnDestroy()
        {
            FieldObject = null;
        }
    }
}
