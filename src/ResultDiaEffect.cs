using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// The gems that stand for the result stars of a scenario quest; their sprite shows the
	/// quest's difficulty.
	/// </summary>
	public class ResultDiaEffect : MonoBehaviour
	{
		const int GEM_MAX = 3;

		/// <summary>
		/// Sets the sprite "gem_{difficulty}" of the atlas on gem_base_0 to gem_base_2; a gem or
		/// sprite that is missing keeps what it had.
		/// </summary>
		public void Initialize(int _difficulty, Dictionary<string, Sprite> _atlas)
		{
			Sprite sprite = null;
			if (_atlas == null || !_atlas.TryGetValue(string.Format("gem_{0}", _difficulty), out sprite)) {
				return;
			}
			for (int i = 0; i < GEM_MAX; ++i) {
				Transform gem = transform.Find("gem_base_" + i);
				Image image = gem != null ? gem.GetComponent<Image>() : null;
				if (image != null) {
					image.sprite = sprite;
				}
			}
		}
	}
}
