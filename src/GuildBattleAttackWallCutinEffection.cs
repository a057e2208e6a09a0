/*
 * Plays a character cut-in for a wall attack. Show creates the effect from a resource path and
 * passes it to the callback. Play sets the name and shows a loading indicator until the
 * character's standing material has loaded, and only then starts the animation. The material and
 * an unload action for the standing images are kept in fields so that OnDestroy can release both.
 * SetBackgroundOnly and ForceClose let the caller switch to the backdrop and close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 壁を攻撃するキャラクターのカットイン。終わったらフキダシの背景だけ残し、呼び出し側が閉じる。
	/// </summary>
	public class GuildBattleAttackWallCutinEffection : UIEffectionBase
	{
		[SerializeField] private RawImage characterImage;
		[SerializeField] private Text characterNameText;
		[SerializeField] private GameObject cutinRoot;
		[SerializeField] private GameObject backgroundRoot;

		private Material standingMaterial;
		private Action unloadStandingImages;

		/// <summary>カットインのアニメーションが終わったか</summary>
		public bool isAnimationEnd { get; private set; }

		public static void Show(Transform _root, Action<GuildBattleAttackWallCutinEffection> _callback)
		{
			UIEffectionBase.Create("Additional/GuildBattle/Effection/AttackWallCutinEffection", _root, _callback);
		}

		public void Play(Character _character)
		{
			isAnimationEnd = false;
			characterNameText.text = _character.characterName;
			int characterId = _character.characterId;
			int displayLevel = _character.DisplayLevel;
			LoadingManager.Instance.ShowLoading(1f);
			standingMaterial = Character.CreateStandingMaterial(characterId, displayLevel, () => {
				LoadingManager.Instance.HideLoading();
				// The unload action captures the id and level copied into locals, so OnDestroy
				// unloads the images that this Play loaded.
				unloadStandingImages = () => Character.UnloadStandingImages(characterId, displayLevel);
				characterImage.material = standingMaterial;
				PlayAnimation();
			});
		}

		/// <summary>フキダシの背景だけを残す</summary>
		public void SetBackgroundOnly()
		{
			cutinRoot.SetActive(false);
			backgroundRoot.SetActive(true);
		}

		/// <summary>演出の終わりを待たずに閉じる</summary>
		public void ForceClose()
		{
			Close();
		}

		protected override void OnDestroy()
		{
			characterImage.material = null;
			if (standingMaterial != null)
			{
				UnityEngine.Object.Destroy(standingMaterial);
				standingMaterial = null;
			}
			if (unloadStandingImages != null)
			{
				unloadStandingImages();
				unloadStandingImages = null;
			}
			base.OnDestroy();
		}
	}
}
