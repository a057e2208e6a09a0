/*
 * Loads an achievement option sprite from an asset bundle path built from the action type and a
 * zero-padded option id, e.g. 1 and 2 give icon_1_002. The sprite is assigned in the load callback
 * only if the image still exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class AchievementOptionIcon : MonoBehaviour
	{
		[SerializeField]
		private Image baseImage;
		[SerializeField]
		private Image frameImageBase;

		public void Initialize(int _actionType, int _optionId)
		{
			StartCoroutine(InitializeCroutine(_actionType, _optionId));
		}

		private IEnumerator<YieldInstruction> InitializeCroutine(int _actionType, int _optionId)
		{
			string imagePath = string.Format("Additional/UI/Achievement/icon_{0}_{1:D3}", _actionType, _optionId);
			Singleton<ResourceManager>.Instance.GetAssetBundle(imagePath, AssetType.SPRITE, true, delegate
			{
				if (baseImage != null)
				{
					baseImage.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(imagePath);
				}
			});
			yield break;
		}
	}
}
