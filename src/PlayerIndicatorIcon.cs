/*
 * One player's indicator. It shows the player's face sprite and a key guide for their input, and a
 * balloon image rotated toward the player. Every frame the key guide is kept upright, and its
 * pivot is moved from the balloon's angle so the guide sits on the side opposite the balloon tip.
 */
using UnityEngine;
using UnityEngine.UI;
using Arbor;
using Zenject;

namespace Gardador.SBW
{
    public class PlayerIndicatorIcon : MonoBehaviour
    {
        [SerializeField] Image icon;
        [SerializeField] Image baloon;
        [SerializeField] RectTransform keyGuideTransform;
        [SerializeField] KeyGuide keyGuide;
        [SerializeField] PlayerFaceIconSpriteData faceIconData;

        public void SetPlayerIcon(int index, PlayerCharacterType playerCharacter)
        {
            var data = faceIconData.GetFaceIconSprite(index, playerCharacter);
            icon.sprite = data;
        }

        public void SetPlayerInput(UnityEngine.InputSystem.PlayerInput playerInput)
        {
            keyGuide.keyGuidePlayerInput = playerInput;
            keyGuide.RefreshString();
        }

        public void SetRotation(float iconAngle)
        {
            // Rotates about z only; UpdatePivot reads this rotation back on the next frame.
            baloon.transform.localRotation = Quaternion.AngleAxis(iconAngle, Vector3.forward);
        }

        void UpdatePivot()
        {
            // Zeroes the world rotation so the guide stays upright under any rotated parent.
            keyGuideTransform.eulerAngles = Vector3.zero;
            float angle = Mathf.Repeat(baloon.rectTransform.localRotation.eulerAngles.z, 360);
            // Angle 0 gives pivot (0.5, 1), angle 90 gives (0, 0.5).
            float pivotX = -Mathf.Sin(Mathf.Deg2Rad * angle) / 2 + 0.5f;
            float pivotY = Mathf.Cos(Mathf.Deg2Rad * angle) / 2 + 0.5f;
            keyGuideTransform.pivot = new Vector2(pivotX, pivotY);
        }

        void OnEnable()
        {
            UpdatePivot();
        }

        void Update()
        {
            UpdatePivot();
        }

        void OnDestroy()
        {
            icon.sprite = null;
            // Releases the sprite data used for this icon's face.
            faceIconData.Dispose();
        }
    }
}
