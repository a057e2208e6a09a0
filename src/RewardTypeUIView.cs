/*
 * Shows a reward type sprite; SetRewardTypeImage ignores a null sprite, otherwise assigns it and
 * enables the image.
 */
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// 報酬区分表示
	/// </summary>
	public class RewardTypeUIView : MonoBehaviour
	{
		[SerializeField]
		private UnityEngine.UI.Image rewardTypeImage = null;		// 報酬区分イメージ

		public void SetRewardTypeImage(Sprite _sprite)
		{
			if(_sprite == null) {
				return;
			}

			if(rewardTypeImage != null)
			{
				rewardTypeImage.sprite = _sprite;
				rewardTypeImage.enabled = true;
			}
		}
	}
}
