/*
 * Shows a wall's sprite, chosen from how much of its hp remains. SetSourceImage maps the hp ratio
 * to one of four levels and does nothing when the wall and level match the last call. Otherwise it
 * loads the matching sprite asynchronously, and a request counter ensures only the newest load is
 * applied. The image starts transparent in Awake and turns opaque once a sprite has arrived.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class GuildBattleWallIcon : MonoBehaviour
	{
		/// <summary>
		/// "{1,0:D2}" pads the level to two digits. For example, wall 5 at level 1 gives
		/// "..._5_01".
		/// </summary>
		private const string spritePathFormat = "Additional/GuildBattle/WallIcon/guild_battle_wall_{0}_{1,0:D2}";
		private const string spriteBreakPathFormat = "Additional/GuildBattle/WallIcon/guild_battle_wall_break";

		[SerializeField]
		private Image image;

		private int setCount;
		private int wallId;
		private int lv;

		/// <summary>
		/// Both cache fields start at -1, so the first SetSourceImage call never matches them and
		/// always loads a sprite.
		/// </summary>
		public GuildBattleWallIcon() : base()
		{
			this.wallId = -1;
			this.lv = -1;
		}

		public static GuildBattleWallIcon Create()
		{
			GameObject gameObject = GuildBattleResourceManager.Instance.wallIconPrefab;
			return Instantiate<GameObject>(gameObject).GetComponent<GuildBattleWallIcon>();
		}
		private void Awake()
		{
			// The image stays invisible until a sprite is loaded, so an empty or stale image is
			// not seen.
			this.SetImageColorAlpha(0f);
		}
		private void SetImageColorAlpha(float a)
		{
			Color color = this.image.color;
			color.a = a;
			this.image.color = color;
		}

		public void SetSourceImage(int _wallId, int hp, int maxHp)
		{
			int lv = 0;
			// Worked levels: hp 100 of 100 gives ratio 1 and level 0; 60 of 100 gives level 1; 30
			// of 100 gives level 2; 0 gives level 3. Hp above the maximum still counts as level 0.
			float value = (float)hp / (float)maxHp;
			if (1f <= value)
			{
				lv = 0;
			}
			else if (0.5f < value)
			{
				lv = 1;
			}
			else if (0f < value)
			{
				lv = 2;
			}
			else
			{
				lv = 3;
			}

			if (this.wallId == _wallId && this.lv == lv)
			{
				return;
			}

			this.wallId = _wallId;
			this.lv = lv;

			string assetPath;
			// Levels 0 to 2 use per-wall sprites. Level 3 uses one shared broken sprite.
			if (lv < 3)
			{
				assetPath = string.Format(GuildBattleWallIcon.spritePathFormat, _wallId, lv);
			}
			else
			{
				assetPath = GuildBattleWallIcon.spriteBreakPathFormat;
			}

			// Each load gets a sequence number that its callback captures.
			++this.setCount;
			int count = this.setCount;
			Singleton<ResourceManager>.Instance.GetAssetBundle(assetPath, AssetType.SPRITE, false, delegate(UnityEngine.Object _res)
			{
				// A callback applies its sprite only if no newer request has started. If the level
				// changes twice before the first load returns, only the second sprite is shown.
				if (this.image != null && this.setCount == count)
				{
					Sprite sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(assetPath);
					this.image.sprite = sprite;
					this.SetImageColorAlpha(1f);
				}
			}, false);
		}

		public void SetImageMaterial(Material material)
		{
			this.image.material = material;
		}

		/// <summary>
		/// The anchors span the whole parent and the size offset is zero, so the icon fills its
		/// parent rect.
		/// </summary>
		public void StretchParentRect()
		{
			RectTransform iconRect = this.GetComponent<RectTransform>();
			iconRect.anchorMin = new Vector2(0f, 0f);
			iconRect.anchorMax = new Vector2(1f, 1f);
			iconRect.sizeDelta = new Vector2(0f, 0f);
		}
	}
}
