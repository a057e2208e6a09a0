/*
 * Switches a control between its normal look and a disabled look by changing a StyledText's preset
 * and swapping an Image's sprite or material. The first SetActive call records the text's current
 * preset and the image's sprite and material as the normal look. So that first call must happen
 * while the targets still show that look. Later calls switch between that record and the off
 * settings.
 */
using UnityEngine;

namespace Saga
{
    public class ToggleDisableButton : MonoBehaviour
    {
        [SerializeField] StyledText.COLORS colorOff = StyledText.COLORS.STYLE_E;
        [SerializeField] Sprite spriteOff;
        [SerializeField] StyledText textTarget;
        [SerializeField] UnityEngine.UI.Image imageTarget;

        private StyledText.COLORS defaultColor;
        private Sprite defaultSprite;
        private Material defaultMaterial;
        /// <summary>
        /// Guards the one-time capture of the normal look, so later disabled states are never
        /// recorded as defaults.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// true restores the recorded look. false applies colorOff, plus spriteOff when one is set
        /// or a grayscale material otherwise. Either target may be left unset and is then skipped.
        /// </summary>
        public void SetActive(bool _bool)
        {
            if (!isInitialized)
            {
                if (textTarget != null)
                {
                    defaultColor = textTarget.colorType;
                }

                if (imageTarget != null)
                {
                    defaultSprite = imageTarget.sprite;
                    defaultMaterial = imageTarget.material;
                }

                isInitialized = true;
            }

            if (textTarget != null)
            {
                textTarget.SetColor(_bool == true ? defaultColor : colorOff);
            }

            if (imageTarget != null)
            {
                if (spriteOff != null)
                {
                    imageTarget.sprite = (_bool == true ? defaultSprite : spriteOff);
                }
                else
                {
                    // Without an off sprite, the grayscale material is applied for the disabled look,
                    // and a new instance is made each time.
                    imageTarget.material = (_bool == true ? defaultMaterial : (Material)Instantiate(Resources.Load("QuestBattle/GrayScale")));
                }
            }
        }

    }

}
