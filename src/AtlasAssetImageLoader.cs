/*
 * Loads one atlas bundle and gives each configured image the sprite whose name matches. isInit is
 * false while the load is pending and becomes true once the callback has run, even if no sprites
 * came back. Subclasses can override Init and reuse LoadAsset with another path.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace Saga
{
public class AtlasAssetImageLoader : MonoBehaviour {
	[Serializable]
	class ImageRef {
		[SerializeField] public Image image;
		[SerializeField] public string name;
	}

	[SerializeField] bool initOnAwake;
	[SerializeField] bool isUnload;
	[SerializeField] protected string atlasPath;
	[SerializeField] string atlasName;
	[SerializeField] ImageRef[] assetNames;
	[HideInInspector] public bool isInit;
	[SerializeField] bool enableAfterSet = true;

	void Awake() {
		if (initOnAwake) {
			Init();
		}
	}

	public virtual void Init(bool _isDestroy = true) {
		LoadAsset(atlasPath, _isDestroy);
	}

	protected void LoadAsset(string _path, bool _isDestroy) {
		isInit = false; 
		ResourceManager.Instance.GetAssetBundle(_path, AssetType.SPRITESHEET, isUnload, (_paths) => {
			UnityEngine.Object[] sprites = ResourceManager.Instance.FetchWithSubAssets<Sprite>(_path, atlasName);

			if (sprites != null) {
				SetImages(sprites);
			}

			sprites = null;

			isInit = true; 

			if (_isDestroy) {
				Destroy(this);
			}
		});
	}

	void SetImages(UnityEngine.Object[] _sprites) {
		int count = assetNames.Length;

		for (int i = 0; i < count; i++) {
			ImageRef imageRef = assetNames[i];

			// Array.Find takes the first sprite with an equal name. Images with no match keep
			// their current sprite and enabled state.
			Sprite sprite = System.Array.Find(_sprites, res => {
				return (res.name == imageRef.name);
			}) as Sprite;

			if (sprite != null && imageRef != null && imageRef.image != null) {
				imageRef.image.sprite = sprite;
				// With enableAfterSet off, the sprite is changed but the image's visibility is
				// left as it was.
				if (enableAfterSet) {
					imageRef.image.enabled = true;
				}
			}
		}
	}
}
}
