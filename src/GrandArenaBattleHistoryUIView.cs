/*
 * Fills a two-panel battle history from one dictionary that holds history_info and the two party
 * lists: panels[0] shows the player and panels[1] the rival. Initialize starts a coroutine that
 * waits for the localized grand arena sprite atlas and takes the victory and failed sprites from
 * it. Only then does it fill both panels, because both read those sprites. Each panel gets an
 * overall result sprite, an avatar icon, a name, one win or lose marker per party, and that
 * party's character icons sorted by their sort value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class GrandArenaBattleHistoryUIView : MonoBehaviour
	{
		/// <summary>
		/// Index 0 is the player's panel and index 1 the rival's; both must be set in the
		/// inspector.
		/// </summary>
		[SerializeField]
		private List<HistoryPanel> panels = new List<HistoryPanel>();
		/// <summary>
		/// Filled from the atlas at runtime; each stays null if the sheet has no sprite named
		/// img_victory or img_failed.
		/// </summary>
		private Sprite imageVictory;
		private Sprite imageFailed;
		[SerializeField]
		private Sprite imageWin;
		[SerializeField]
		private Sprite imageLose;

		public void Initialize(Dictionary<string, object> _battleHistory)
		{
			StartCoroutine(InitializeCoroutine(_battleHistory));
		}

		private IEnumerator InitializeCoroutine(Dictionary<string, object> _battleHistory)
		{
			string atlasPath = I18n.GetI18nPath("Localized/{LCID}/UI/GrandArena/grandarena");
			bool isAtlasLoaded = false;
			// The callback sets isAtlasLoaded even when FetchWithSubAssets returns null, so the
			// loop below ends once the load callback has run.
			Singleton<ResourceManager>.Instance.GetAssetBundle(atlasPath,
				AssetType.SPRITESHEET, false,
				delegate (Object asset)
				{
					Object[] arr = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(atlasPath, "grandarena");
					if (arr != null)
					{
						Object findObject = System.Array.Find(arr, item => item.name == "img_victory");
						if (findObject != null)
						{
							imageVictory = (Sprite)findObject;
						}
						findObject = System.Array.Find(arr, item => item.name == "img_failed");
						if (findObject != null)
						{
							imageFailed = (Sprite)findObject;
						}
					}
					isAtlasLoaded = true;
				}, false);

			// Polls once per frame until the asset callback has run.
			while (isAtlasLoaded == false)
			{
				yield return null;
			}

			SetPlayerResult(_battleHistory);
			SetRivalPlayerResult(_battleHistory);
		}

		private void SetPlayerResult(Dictionary<string, object> _battleHistory)
		{
			var historyHeader = _battleHistory["history_info"] as Dictionary<string, object>;
			var playerParty = _battleHistory["player_party_info"] as List<object>;

			// The panel starts with the failed sprite and switches to victory only for WIN, so a
			// draw also shows failed.
			panels[0].battleResult.sprite = imageFailed;
			if (historyHeader["win_flag_result"].ToInt() == (int)ArenaProtocol.BattleResult.WIN)   // 0:LOSE,1:WIN,2:DROW
			{
				panels[0].battleResult.sprite = imageVictory;
			}

			AvatarIcon playerIcon = AvatarHelper.CreateIcon(historyHeader["player_icon_id"].ToInt(), historyHeader["player_icon_frame_id"].ToInt());
			if (playerIcon != null)
			{
				playerIcon.transform.SetParent(panels[0].iconEmitter, false);
			}

			panels[0].playerName.text = historyHeader["player_name"].ToString();

			// All markers are hidden first, so markers beyond the number of parties stay hidden.
			// results, resultTexts and parties must each have at least as many entries as
			// playerParty.
			for (int i = 0; i < panels[0].results.Length; i++)
			{
				panels[0].results[i].gameObject.SetActive(false);
			}
			if (playerParty != null)
			{
				for (int i = 0; i < (playerParty as List<object>).Count; i++)
				{
					// win_flag_N is read per party and numbered from 1: a value of 0 hides the
					// marker, 1 shows win, and any other value shows lose.
					if (historyHeader[("win_flag_" + (i + 1))].ToInt() == 0)
					{
						panels[0].results[i].gameObject.SetActive(false);
					}
					else
					{
						panels[0].results[i].gameObject.SetActive(true);
						panels[0].results[i].sprite = imageLose;
						panels[0].resultTexts[i].text = I18n.Instance.t("lose", string.Empty);
						if (historyHeader[("win_flag_" + (i + 1))].ToInt() == 1)
						{
							panels[0].results[i].sprite = imageWin;
							panels[0].resultTexts[i].text = I18n.Instance.t("win", string.Empty);
						}
					}

					var partyInfo = playerParty[i] as List<object>;
					List<Dictionary<string, object>> characterList = new List<Dictionary<string, object>>();
					for (int j = 0; j < partyInfo.Count; j++)
					{
						characterList.Add(partyInfo[j] as Dictionary<string, object>);
					}
					if (characterList != null)
					{
						// Characters are ordered by ascending sort value.
						characterList.Sort((a,b)=> { return a["sort"].ToInt() - b["sort"].ToInt(); });
						int characterNum = 0;
						for (int j = 0; j < characterList.Count; j++)
						{
							var characterInfo = characterList[j];
							Character c = Character.Create(
								new Dictionary<string, object>
							{
								{"character_id",characterInfo["character_id"].ToInt()},
								{"star",characterInfo["star"].ToInt()},
								{"level",characterInfo["level"].ToInt()},
								{"grade",characterInfo["grade"].ToInt()},
								{"type",characterInfo["type"].ToInt()},
							});
							if (c == null)
							{
								continue;
							}
							CharacterRawIcon character = CharacterHelper.CreateIcon(c, CharacterRawIcon.DefineParts.BASIC_ICON);
							if (character != null)
							{
								character.ChangeScale(0.8f);
								character.gameObject.transform.SetParent(panels[0].parties[i], false);
								// x starts at 164 and steps left by 82 (164, 82, 0, -82, ...).
								// characterNum advances only for icons that were created, so a
								// skipped character leaves no gap.
								character.gameObject.transform.localPosition = new Vector3(164 - (82 * characterNum), character.gameObject.transform.localPosition.y, 0);
								characterNum++;
							}
						}
					}
				}
			}
		}

		private void SetRivalPlayerResult(Dictionary<string, object> _battleHistory)
		{
			var historyHeader = _battleHistory["history_info"] as Dictionary<string, object>;
			var playerParty = _battleHistory["rival_player_party_info"] as List<object>;

			// The rival panel mirrors the player's result: it shows victory whenever the player's
			// win_flag_result is not WIN, and that includes a draw.
			panels[1].battleResult.sprite = imageFailed;
			if (historyHeader["win_flag_result"].ToInt() != (int)ArenaProtocol.BattleResult.WIN)//0:LOSE,1:WIN,2:DROW
			{
				panels[1].battleResult.sprite = imageVictory;
			}

			AvatarIcon playerIcon = AvatarHelper.CreateIcon(historyHeader["rival_player_icon_id"].ToInt(), historyHeader["rival_player_icon_frame_id"].ToInt());
			if (playerIcon != null)
			{
				playerIcon.transform.SetParent(panels[1].iconEmitter, false);
			}

			panels[1].playerName.text = historyHeader["rival_player_name"].ToString();

			for (int i = 0; i < panels[1].results.Length; i++)
			{
				panels[1].results[i].gameObject.SetActive(false);
			}
			if (playerParty != null)
			{
				for (int i = 0; i < (playerParty as List<object>).Count; i++)
				{
					// Per-party markers are mirrored too: 0 hides the marker, 1 (a player win)
					// shows lose, and any other value shows win.
					if (historyHeader[("win_flag_" + (i + 1))].ToInt() == 0)
					{
						panels[1].results[i].gameObject.SetActive(false);
					}
					else
					{
						panels[1].results[i].gameObject.SetActive(true);
						panels[1].results[i].sprite = imageLose;
						panels[1].resultTexts[i].text = I18n.Instance.t("lose", string.Empty);
						if (historyHeader[("win_flag_" + (i + 1))].ToInt() != 1)
						{
							panels[1].results[i].sprite = imageWin;
							panels[1].resultTexts[i].text = I18n.Instance.t("win", string.Empty);
						}
					}

					var partyInfo = playerParty[i] as List<object>;

					List<Dictionary<string, object>> characterList = new List<Dictionary<string, object>>();
					for (int j = 0; j < partyInfo.Count; j++)
					{
						characterList.Add(partyInfo[j] as Dictionary<string, object>);
					}

					if (characterList != null)
					{
						characterList.Sort((a, b) => { return a["sort"].ToInt() - b["sort"].ToInt(); });

						int characterNum = 0;

						for (int j = 0; j < characterList.Count; j++)
						{
							var characterInfo = characterList[j];

							Character c = Character.Create(
								new Dictionary<string, object>
							{
								{"character_id",characterInfo["character_id"].ToInt()},
								{"star",characterInfo["star"].ToInt()},
								{"level",characterInfo["level"].ToInt()},
								{"grade",characterInfo["grade"].ToInt()},
								{"type",characterInfo["type"].ToInt()},
							});
							if (c == null)
							{
								continue;
							}
							CharacterRawIcon character = CharacterHelper.CreateIcon(c, CharacterRawIcon.DefineParts.BASIC_ICON);
							if (character != null)
							{
								character.ChangeScale(0.8f);
								character.gameObject.transform.SetParent(panels[1].parties[i], false);
								// Mirrored layout: x starts at -164 and steps right by 82.
								character.gameObject.transform.localPosition = new Vector3(-164 + (82 * characterNum), character.gameObject.transform.localPosition.y, 0);
								characterNum++;
							}
						}
					}
				}
			}
		}

		#region SerializeField

		/// <summary>
		/// Inspector-set widgets for one side; the three arrays are indexed by party position.
		/// </summary>
		[System.Serializable]
		public class HistoryPanel
		{
			[SerializeField]
			public Image battleResult;
			/// <summary>
			/// アイコン生成位置
			/// </summary>
			[SerializeField]
			public Transform iconEmitter;
			/// <summary>
			/// 名前
			/// </summary>
			[SerializeField]
			public StyledText playerName;
			[SerializeField]
			public Image[] results;
			[SerializeField]
			public StyledText[] resultTexts;
			[SerializeField]
			public Transform[] parties;
		}
		#endregion
	}
}
