/*
 * Switches the attached Image between named sprites from one atlas, chosen by index. The first
 * Change call loads the atlas and resolves every name into the elements array; later calls only
 * swap the sprite. An index past the array hides the image, and a name with no match shows a
 * transparent image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
[RequireComponent(typeof(Image))]
public class AtlasAssetImageChanger : MonoBehaviour {
	[SerializeField] string atlasPath;
	[SerializeField] string atlasName;

	[SerializeField] int currentIndex;
	[SerializeField] string[] assetNames;
	static Color COLOR_NONE = new Color(1f, 1f, 1f, 0f);
	static Color COLOR_NORMAL = new Color(1f, 1f, 1f, 1f);

	Sprite[] elements;
	Image image;

	void Init(int _index) {
		int count = assetNames.Length;
		elements = new Sprite[assetNames.Length];
		image = gameObject.GetComponent<Image>();
		image.enabled = false;
		ResourceManager.Instance.GetAssetBundle(atlasPath, AssetType.SPRITESHEET, true, (_paths) => {
			UnityEngine.Object[] sprites = ResourceManager.Instance.FetchWithSubAssets<Sprite>(atlasPath, atlasName);

			if (sprites != null) {
				for (int i = 0; i < count; i++) {
					elements[i] = System.Array.Find(sprites, res => res.name == assetNames[i]) as Sprite;
				}

				SetImageParam(_index);
			}

			sprites = null;
		});
	}

	public void Change(int _index) {
		if (elements != null) {
			// This check only applies once elements exists, so the first call always goes to Init
			// whatever currentIndex holds.
			if (currentIndex == _index) {
				return;
			}
			SetImageParam(_index);
		} else {
			Init(_index);
		}
		currentIndex = _index;
	}

	private void SetImageParam(int _index) {
		if (elements.Length <= _index) {
			image.enabled = false;
			return;
		}

		image.color = elements[_index] == null ? COLOR_NONE : COLOR_NORMAL;
		image.sprite = elements[_index];
		image.enabled = true;
	}
}
}
