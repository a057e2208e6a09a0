/*
 * On Awake, swaps the RawImage's texture for a same-named texture from the locale's image folder
 * in Resources. If no such texture exists, the original is kept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class I18nRawImage : RawImage
    {
        public string folderPath = string.Empty;

        protected override void Awake()
        {
            base.Awake();
            SetTexture();
        }

        public void SetTexture()
        {
            string path = folderPath;
            // Example: folder ui and texture bg load Image/ui/bg, while an empty folder loads
            // Image/bg.
            if (path != string.Empty)
            {
                path = folderPath + "/";
            }

            Texture localizedTexture = Resources.Load<Texture>(I18n.Instance.GetImagePath(path + texture.name));
            if (localizedTexture != null)
            {
                texture = localizedTexture;
            }
        }
    }
}
