/*
 * Swaps a target Image to a localized sprite, looking first under the current locale's folder and
 * then under Localized/global. If neither holds the path, the component removes itself. Awake
 * loads a plain sprite asset when atlasName or atlasSpriteName is empty, and otherwise a named
 * sprite from a sprite sheet. Both paths hide the image until the asset callback shows it, then
 * destroy the component.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;

namespace Saga
{
    public class I18nImageChanger : MonoBehaviour
    {
        [SerializeField]
        Image targetImage;

        public string path;
        public string atlasName;
        public string atlasSpriteName;

        [SerializeField]
        bool includeJp;

        string localizedPath;

        void Awake()
        {
            localizedPath = I18n.GetI18nPath("Localized/{LCID}/") + path;
            // Example: with code zh_CN and path title, Localized/zh_CN/title is tried before
            // Localized/global/title.
            if (Singleton<ResourceManager>.Instance.IsExist(localizedPath) == false)
            {
                if (Singleton<ResourceManager>.Instance.IsExist("Localized/global/" + path))
                {
                    localizedPath = "Localized/global/" + path;
                }
                else
                {
                    Destroy(this);
                    return;
                }
            }

            if (string.IsNullOrEmpty(atlasName) || string.IsNullOrEmpty(atlasSpriteName))
            {
                ChangeImageWithSprite();
            }
            else
            {
                ChangeImageWithAtlas();
            }
        }

        void ChangeImageWithSprite()
        {
            targetImage.enabled = false;
            Singleton<ResourceManager>.Instance.GetAssetBundle(localizedPath, AssetType.SPRITE, false, (UnityEngine.Object _object) => {
                if (this == null)
                {
                    return;
                }
                if (_object != null)
                {
                    Sprite sprite = _object as Sprite;
                    if (sprite != null)
                    {
                        SetImage(sprite);
                    }
                }
                // The component is removed whatever the outcome. If no sprite arrived, the image
                // stays disabled.
                Destroy(this);
            }, false);
        }

        void ChangeImageWithAtlas()
        {
            targetImage.enabled = false;
            Singleton<ResourceManager>.Instance.GetAssetBundle(localizedPath, AssetType.SPRITESHEET, false, (UnityEngine.Object _object) => {
                if (this == null)
                {
                    return;
                }
                UnityEngine.Object[] sprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(localizedPath, atlasName);
                if (sprites != null)
                {
                    // The sprite is matched by exact name among the sheet's sub-assets. No match
                    // leaves the image hidden.
                    Sprite sprite = Array.Find(sprites, res => res.name == atlasSpriteName) as Sprite;
                    if (sprite != null)
                    {
                        SetImage(sprite);
                    }
                }
                Destroy(this);
            }, false);
        }

        void SetImage(Sprite _sprite)
        {
            if (targetImage != null)
            {
                targetImage.sprite = _sprite;
                targetImage.enabled = true;
            }
        }

        /// <summary>
        /// Coroutine that requests an asset and yields each frame until its callback has run, so
        /// callers can wait for a bundle before using it.
        /// </summary>
        public static IEnumerator PreLoad(string _path, AssetType _assetType)
        {
            bool isLoaded = false;
            Singleton<ResourceManager>.Instance.GetAssetBundle(_path, _assetType, false, (UnityEngine.Object _object) => {
                isLoaded = true;
            }, false);

            while (isLoaded == false) {
                yield return null;
            }
        }
    }
}
