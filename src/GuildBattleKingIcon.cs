/*
 * Shows the king's sprite for a given step, loading it from a bundle path that formats the step as
 * two digits (step 3 gives ..._03). Instances are cloned from a shared prefab by Create.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// マップのキングのアイコン。段階 (step) ごとに画像が変わる。
	/// </summary>
	public class GuildBattleKingIcon : MonoBehaviour
	{
		private const string spritePathFormat = "Additional/GuildBattle/KingIcon/guild_battle_king_{0,0:D2}";

		[SerializeField]
		private Image image;

		private int setCount;
		/// <summary>
		/// Starting at -1 makes the first SetSourceImage call load, unless that call also asks for
		/// step -1.
		/// </summary>
		private int step = -1;

		public static GuildBattleKingIcon Create()
		{
			GameObject gameObject = GuildBattleResourceManager.Instance.kingIconPrefab;
			return Instantiate<GameObject>(gameObject).GetComponent<GuildBattleKingIcon>();
		}

		public void SetSourceImage(int _step)
		{
			// 同じ段階なら読み直さない
			if (this.step == _step)
			{
				return;
			}
			this.step = _step;

			string assetPath = string.Format(GuildBattleKingIcon.spritePathFormat, _step);
			// 最後に頼んだ画像だけを使う
			++this.setCount;
			int count = this.setCount;
			Singleton<ResourceManager>.Instance.GetAssetBundle(assetPath, AssetType.SPRITE, false, delegate(UnityEngine.Object _res)
			{
				// An older load that finishes late sees a larger setCount and leaves the sprite
				// alone. For example, asking for step 1 and then step 2 gives counts 1 and 2, and
				// only the callback holding 2 applies its sprite.
				if (this.image != null && this.setCount == count)
				{
					this.image.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(assetPath);
				}
			}, false);
		}
	}
}
