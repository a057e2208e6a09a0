/*
 * Victory effect that shows the player's own guild flag, the guild point change and total, and a
 * standing character image. The shorter Play derives a character id and a display level from the
 * player's icon id and forwards them to the full Play. The full Play fills the texts, loads a
 * standing material asynchronously and starts the animation only after that material is applied. A
 * rank change effect passed in can be triggered later through ShowRankChangeEffection, and
 * OnDestroy releases the material, unloads the images and stops any voice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class GuildBattleVictoryEffection : UIEffectionBase
	{
		[SerializeField] private GuildFlag ownGuildFlag;
		[SerializeField] private Text changedGuildPointText;
		[SerializeField] private Text totalGuildPointText;
		[SerializeField] private List<RawImage> characterRawImages;
		[SerializeField] private bool useStandingOutline = false;

		private GuildBattleRankChangeEffection rankChangeEffection;
		private Material standingMaterial;
		/// <summary>
		/// Assigned only inside the load callback, so it stays null if the object is destroyed
		/// before the images finish loading.
		/// </summary>
		private Action unloadStandingImages;
		private int characterId; // キャラクターの音声再生用
		private int characterDisplayLevel; // キャラクターの画像・音声再生用

		public static void Show(Transform _root, Action<GuildBattleVictoryEffection> _callback)
		{
			UIEffectionBase.Create("Additional/GuildBattle/Effection/VictoryEffection", _root, _callback);
		}

		public void Play(GuildData _ownGuild, int _changedGuildPoint, int _totalGuildPoint, GuildBattleRankChangeEffection _rankChangeEffection = null)
		{
			// An icon id of 0 falls back to 10200101.
			var iconId = GameManager.GetPlayer().iconId != 0 ? GameManager.GetPlayer().iconId : 10200101;
			// For example, iconId 10200101 gives characterId 102001, and 10200101 % 102001 = 1
			// becomes the display level.
			var characterId = iconId / 100; // IDから実際のIDを算出
			var displayLevel = iconId % characterId; // IDから表示レベルを算出
			Play(_ownGuild, _changedGuildPoint, _totalGuildPoint, _rankChangeEffection, characterId, displayLevel);
		}

		public void Play(GuildData _ownGuild, int _changedGuildPoint, int _totalGuildPoint, GuildBattleRankChangeEffection _rankChangeEffection, int _characterId, int _characterDisplayLevel)
		{
			this.characterId = _characterId;
			this.characterDisplayLevel = _characterDisplayLevel;
			rankChangeEffection = _rankChangeEffection;
			ownGuildFlag.Initialize(_ownGuild);
			// Values of zero or more get a "+" sign, so 15 shows "+15", 0 shows "+0" and -3 shows
			// "-3".
			changedGuildPointText.text = (_changedGuildPoint >= 0 ? "+" : string.Empty) + _changedGuildPoint.ToString();
			totalGuildPointText.text = _totalGuildPoint.ToString();
			CharacterOffset characterOffset = GameManager.Instance.master.CharacterOffsetMaster.Data.GetCharacterOffset(_characterId);
			LoadingManager.Instance.ShowLoading(1f);
			// The loading indicator covers the material load; the callback gives each raw image
			// the material, shifts it when the character has an offset entry, and only then starts
			// the animation.
			standingMaterial = CreateStandingMaterial(_characterId, _characterDisplayLevel , () => {
				LoadingManager.Instance.HideLoading();
				for(int i = 0; i < characterRawImages.Count; i++) {
					characterRawImages[i].material = standingMaterial;
					if (characterOffset != null) {
						var tmpRT = characterRawImages[i].GetComponent<RectTransform>();
						tmpRT.anchoredPosition += characterOffset.guildBattleVictoryImageOffset;
					}
				}
				PlayAnimation();
			});
		}

		public void ShowRankChangeEffection()
		{
			if (rankChangeEffection != null)
			{
				rankChangeEffection.Play();
			}
		}

		/// <summary>
		/// 選択中のキャラクターの音声再生
		/// </summary>
		/// <param name="_voiceType">ボイスのタイプ.</param>
		public void PlaySelectedCharacterVoice(CharacterConst.VoiceType _voiceType)
		{
			// The stored display level becomes a flag that is true only when the level equals 2.
			PlayCharacterVoice(characterId, _voiceType, characterDisplayLevel == 2);
		}

		/// <summary>
		/// 立ち絵の生成
		/// </summary>
		/// <returns>立ち絵のマテリアル</returns>
		/// <param name="_characterId">キャラクターのID</param>
		/// <param name="_displayLevel">ガチャ上での表示に使う番号</param>
		/// <param name="_callBack">完了時のコールバック</param>
		private Material CreateStandingMaterial(int _characterId, int _displayLevel, Action _callBack)
		{
			// useStandingOutline selects the outline material together with its matching unload
			// call, and both paths store the unload action before invoking the callback.
			if (useStandingOutline)
			{
				return Character.CreateStandingOutlineMaterial(_characterId, _displayLevel, () => {
					unloadStandingImages = () => Character.UnloadStandingOutlineImages(_characterId, _displayLevel);
					_callBack();
				}, null);
			}
			else
			{
				return Character.CreateStandingMaterial(_characterId, _displayLevel, () => {
					unloadStandingImages = () => Character.UnloadStandingImages(_characterId, _displayLevel);
					_callBack();
				}, null);
			}
		}

		protected override void OnDestroy()
		{
			// Material references are cleared before the material is destroyed, so no image keeps
			// pointing at it.
			for(int i = 0; i < characterRawImages.Count; i++) {
				characterRawImages[i].material = null;
			}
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

			SoundPlayer.Instance.StopVoice();
			base.OnDestroy();
		}
	}
}
