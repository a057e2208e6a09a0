/*
 * An Image that fetches its sprite from the current locale's image folder, both in Awake and
 * whenever SetSprite gets a new path. The sprite arrives in an asynchronous callback, which sets
 * isLoaded and then runs loadedAction. A failed load makes the image fully transparent but keeps
 * the earlier color, so a later successful load can restore it.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

namespace Saga
{
    public class I18nImage : Image
    {
        public bool isLoaded;
        public Action loadedAction;
        public string filePath = string.Empty;
        private bool loadFailed;
        private Color colorBeforeFail;

        protected override void Awake()
        {
            base.Awake();
            SetSprite();
        }

        public void SetSprite(string _filePath)
        {
            // The old sprite is cleared first, so the image shows nothing until the new sprite
            // arrives.
            UnloadImage();
            filePath = _filePath;
            SetSprite();
        }

        public void SetSprite()
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            string path = I18n.Instance.GetImagePath(filePath);
            Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.SPRITE, true, (UnityEngine.Object bundle) => {
                // The callback can run after the component is destroyed, and Unity's overloaded
                // equality then makes this compare as null.
                if (this == null)
                {
                    return;
                }
                Sprite loadedSprite = bundle as Sprite;
                if (loadedSprite != null)
                {
                    sprite = loadedSprite;
                    if (loadFailed)
                    {
                        color = colorBeforeFail;
                        loadFailed = false;
                    }
                }
                else
                {
                    // The color is saved only on the first failure, so a repeated failure never
                    // stores the transparent color as the one to restore.
                    if (!loadFailed)
                    {
                        colorBeforeFail = color;
                        loadFailed = true;
                    }
                    color = new Color(0f, 0f, 0f, 0f);
                }
                isLoaded = true;
                if (loadedAction != null)
                {
                    loadedAction();
                }
            }, false);
        }

        void UnloadImage()
        {
            sprite = null;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnloadImage();
        }
    }
}
