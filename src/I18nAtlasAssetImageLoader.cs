/*
 * Loads an atlas from the current locale's folder by prefixing atlasPath with Localized/{code}/.
 * When loadJa is off and the locale is Japanese, it removes itself instead.
 */
using UnityEngine;

namespace Saga
{
    public class I18nAtlasAssetImageLoader : AtlasAssetImageLoader
    {
        [SerializeField]
        bool loadJa = true;

        public override void Init(bool _isDestroy = true)
        {
            if (loadJa == false && I18n.Instance.isJapanese)
            {
                Destroy(this);
                return;
            }

            string path = I18n.GetI18nPath("Localized/{LCID}/") + atlasPath;
            LoadAsset(path, _isDestroy);
        }
    }
}
