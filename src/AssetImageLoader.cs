/*
 * Loads one sprite per configured image from an asset bundle, assigns it, and makes the image
 * opaque and enabled. A counter shared by all the callbacks tracks finished loads. Once every
 * entry has reported back, the component removes itself if asked to.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace Saga
{
public class AssetImageLoader : MonoBehaviour {
	[Serializable]
	class ImageRef {
		[SerializeField] public Image image;
		[SerializeField] public string path;
	}

	[SerializeField] bool initOnAwake;
	[SerializeField] bool isUnload;

	[SerializeField] ImageRef[] assetPaths;

	int finishCounter;

	void Awake() {
		if (initOnAwake) {
			Init();
		}
	}

	public void Init(bool _isDestroy = true) {
		int itemCount = assetPaths.Length;
		finishCounter = 0;

		for (int i = 0; i < itemCount; i++) {
			ImageRef imageRef = assetPaths[i];
			LoadAssetBundle(imageRef.path, imageRef.image, itemCount, _isDestroy);
		}
	}

	public void LoadAssetBundle(string _path, Image _image, int _count, bool _isDestroy) {
		ResourceManager.Instance.GetAssetBundle(_path, AssetType.SPRITE, isUnload, (_res) => {
			Sprite sprite = ResourceManager.Instance.Fetch<Sprite>(_path);

			if (sprite != null) {
				_image.sprite = sprite;
				_image.color = new Color(1f, 1f, 1f, 1f);
				_image.enabled = true;
			}

			// This counts missing sprites too, so self-removal still happens when a fetch returns
			// null.
			finishCounter++;
			if (finishCounter >= _count && _isDestroy) {
				Destroy(this);
			}
		});
	}
}
}
