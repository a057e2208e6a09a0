/*
 * Fills a profile panel with another player's arena or grand arena standing: group number, current
 * rank drawn as digit sprites, best rank, total power and up to three rows of character icons.
 * SetArenaInformation and SetGrandArenaInformation store an OtherPlayer and read its parties
 * dictionary. SetGrandArenaHistoryInformation reads a raw history record instead and never sets
 * otherPlayer. ChangeArenaTab and ChangeGrandArenaTab reuse the stored otherPlayer, so one of the
 * first two setters must have run before either tab method. All paths share SetRanking and
 * SetHighestRanking, and every path except history builds icons through CreateIcons, whose tap
 * handler also reads popupRoot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class OtherPlayerPartyInformationUIView : MonoBehaviour
	{
		/// <summary>
		/// One party row. The emitter is the parent that receives the icons, and emptyPanel with
		/// its emptyIcons slots sits behind them. The loops below index emptyIcons 0 to 4, so each
		/// array needs at least five entries.
		/// </summary>
		[System.Serializable]
		public class PartyPanel
		{
			[SerializeField]
			public Transform emitter;
			[SerializeField]
			public I18nText textPowerLabel;
			[SerializeField]
			public GameObject power;
			[SerializeField]
			public StyledText textPower;
			[SerializeField]
			public GameObject partyNo;
			[SerializeField]
			public StyledText textPartyNo;
			[SerializeField]
			public GameObject emptyPanel;
			[SerializeField]
			public Transform[] emptyIcons;
		}

		/// <summary>
		/// SetRanking indexes this list by decimal digit, so it needs ten entries, with entry n
		/// drawing the digit n.
		/// </summary>
		public List<Sprite> numberSprites;
		[SerializeField]
		private StyledText textBestRanking;
		[SerializeField]
		private StyledText textGroupNumber;
		[SerializeField]
		private StyledText textTotalPower;
		[SerializeField]
		private Transform frameParty;
		[SerializeField]
		private Transform rankingImage;
		[SerializeField]
		private GameObject ranking;
		[SerializeField]
		private StyledText textNoRank;
		[SerializeField]
		private I18nText textRankLabel;
		[SerializeField]
		private I18nText textArenaTab;
		[SerializeField]
		private I18nText textGrandArenaTab;
		[SerializeField]
		private Toggle toggleGrandArena;
		[SerializeField]
		private PartyPanel[] partyPanels;
		/// <summary>
		/// The selected tab label gets STYLE_C and the other tab label gets STYLE_E.
		/// </summary>
		private StyledText.COLORS colorStyleC = StyledText.COLORS.STYLE_C;
		private StyledText.COLORS colorStyleE = StyledText.COLORS.STYLE_E;
		/// <summary>
		/// Its parent is where CharacterDetailPopup opens when an icon is tapped.
		/// </summary>
		private Transform popupRoot;
		/// <summary>
		/// The two arena setters assign this field, and both tab methods and the icon tap callbacks
		/// read it.
		/// </summary>
		private OtherPlayer otherPlayer;

		public void SetArenaInformation(OtherPlayer _otherPlayer, bool _isCenter, Transform _popupRoot)
		{
			otherPlayer = _otherPlayer;
			popupRoot = _popupRoot;
			// Requires the arena defense entry to be a dictionary holding total_power and
			// characters keys.
			Dictionary<string, object> dictionary = _otherPlayer.parties[CommonConst.PARTY_ID_ARENA_DEFENSE] as Dictionary<string, object>;
			textRankLabel.text = I18n.Instance.t("arena_rank");
			SetHighestRanking(_otherPlayer.latestArenaBestRanking, _otherPlayer.latestArenaBestGroupNo, _otherPlayer.isNpcPlayer);
			// Group and rank keys are optional. A missing group shows "-" through the same format
			// string, and a missing rank stays 0, which SetRanking turns into the no-rank text.
			if (dictionary.ContainsKey("arena_group_no"))
			{
				textGroupNumber.text = string.Format(I18n.Instance.t("group"), dictionary["arena_group_no"].ToInt());
			}
			else
			{
				textGroupNumber.text = string.Format(I18n.Instance.t("group"), "-");
			}
			textTotalPower.text = dictionary["total_power"].ToString();
			int ranking = 0;
			if (dictionary.ContainsKey("arena_ranking"))
			{
				ranking = dictionary["arena_ranking"].ToInt();
			}
			SetRanking(rankingImage, ranking, _isCenter);
			List<Dictionary<string, object>> list = dictionary["characters"] as List<Dictionary<string, object>>;
			if (list != null)
			{
				// The arena view uses a single row, panel 0.
				CreateIcons(list, 0);
			}
			// When the player has no party under key 16, the grand arena toggle is made
			// non-interactive.
			if (toggleGrandArena != null && !otherPlayer.parties.ContainsKey(16))
			{
				toggleGrandArena.interactable = false;
			}
		}

		public void SetGrandArenaInformation(OtherPlayer _otherPlayer, bool _isCenter, Transform _popupRoot)
		{
			otherPlayer = _otherPlayer;
			popupRoot = _popupRoot;
			// The frame grows to 820x370 to hold three stacked rows, against the 240-high frame
			// that ChangeArenaTab uses.
			RectTransform component = frameParty.GetComponent<RectTransform>();
			component.anchoredPosition = new Vector2(0f, -30f);
			component.sizeDelta = new Vector2(820f, 370f);
			textRankLabel.text = I18n.Instance.t("grand_arena_rank");
			textGroupNumber.text = string.Format(I18n.Instance.t("group"), "-");
			// A value of 0 means none here: the group stays "-" and a rank of 0 hides the digits.
			if (_otherPlayer.grandArenaGroupNo != 0)
			{
				textGroupNumber.text = string.Format(I18n.Instance.t("group"), _otherPlayer.grandArenaGroupNo);
			}
			int ranking = 0;
			if (_otherPlayer.grandArenaRanking != 0)
			{
				ranking = _otherPlayer.grandArenaRanking;
			}
			SetRanking(rankingImage, ranking, _isCenter);
			SetHighestRanking(_otherPlayer.latestGrandArenaBestRanking, _otherPlayer.latestGrandArenaBestGroupNo, _otherPlayer.isNpcPlayer);
			textTotalPower.text = _otherPlayer.grandArenaTotalPower.ToString();
			for (int i = 0; i < 3; i++)
			{
				// Rows sit 105 units apart from y=85, giving 85, -20 and -125. The layout is
				// applied before the skip, so rows without a party still move.
				RectTransform rowRect = partyPanels[i].emitter.GetComponent<RectTransform>();
				rowRect.anchoredPosition = new Vector2(0f, 85 - 105 * i);
				rowRect.sizeDelta = new Vector2(800f, 100f);
				if (!_otherPlayer.parties.ContainsKey(16 + i))
				{
					continue;
				}
				Dictionary<string, object> dictionary = _otherPlayer.parties[CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1 + i] as Dictionary<string, object>;
				List<Dictionary<string, object>> list = dictionary["characters"] as List<Dictionary<string, object>>;
				if (list != null)
				{
					CreateIcons(list, i, PlayerInformation.InformationType.GRANDARENA);
				}
				partyPanels[i].textPowerLabel.gameObject.SetActive(false);
				partyPanels[i].power.SetActive(false);
				// A negative party power shows as "?". For example, -1 gives "?" and 5230 gives
				// "5230".
				partyPanels[i].textPower.text = ((dictionary["total_power"].ToInt() >= 0) ? dictionary["total_power"].ToString() : "?");
				partyPanels[i].partyNo.SetActive(true);
				partyPanels[i].textPartyNo.text = (i + 1).ToString();
			}
		}

		/// <summary>
		/// Builds the grand arena layout from a battle history record. Icons made here get no tap
		/// handler, and otherPlayer is left untouched.
		/// </summary>
		public void SetGrandArenaHistoryInformation(Dictionary<string, object> _data, bool _isCenter, Transform _popupRoot)
		{
			popupRoot = _popupRoot;
			RectTransform component = frameParty.GetComponent<RectTransform>();
			component.anchoredPosition = new Vector2(0f, -30f);
			component.sizeDelta = new Vector2(820f, 370f);
			textRankLabel.text = I18n.Instance.t("grand_arena_rank");
			// Without rival_player_info, only the frame and the rank label change, and the other
			// widgets keep their earlier contents.
			if (!_data.ContainsKey("rival_player_info"))
			{
				return;
			}
			Dictionary<string, object> dictionary = _data["rival_player_info"] as Dictionary<string, object>;
			if (dictionary != null)
			{
				textGroupNumber.text = string.Format(I18n.Instance.t("group"), "-");
				if (dictionary["rival_player_group_no"].ToInt() != 0)
				{
					textGroupNumber.text = string.Format(I18n.Instance.t("group"), dictionary["rival_player_group_no"].ToInt());
				}
				int ranking = 0;
				if (dictionary["rival_player_ranking"].ToInt() != 0)
				{
					ranking = dictionary["rival_player_ranking"].ToInt();
				}
				SetRanking(rankingImage, ranking, _isCenter);
				// rival_is_player is an integer flag. Convert.ToBoolean turns 0 into false, so the
				// rival is passed as an NPC and the best rank shows "-".
				SetHighestRanking(dictionary["rival_player_best_ranking"].ToInt(), dictionary["rival_player_best_ranking_group_no"].ToInt(), !System.Convert.ToBoolean(dictionary["rival_is_player"].ToInt()));
				textTotalPower.text = dictionary["rival_player_total_power"].ToString();
				List<object> list = _data["rival_player_party_info"] as List<object>;
				if (list == null)
				{
					return;
				}
				// One row is built per entry in rival_player_party_info, so partyPanels must hold
				// at least list.Count panels.
				for (int i = 0; i < list.Count; i++)
				{
					RectTransform rowRect = partyPanels[i].emitter.GetComponent<RectTransform>();
					rowRect.anchoredPosition = new Vector2(0f, 85 - 105 * i);
					rowRect.sizeDelta = new Vector2(800f, 100f);
					partyPanels[i].emptyPanel.SetActive(true);
					rowRect = partyPanels[i].emptyPanel.GetComponent<RectTransform>();
					rowRect.sizeDelta = new Vector2(800f, 100f);
					// Five 100-square empty slots are placed at x = 290 - 105j, which gives 290,
					// 185, 80, -25 and -130.
					for (int j = 0; j < 5; j++)
					{
						RectTransform emptyIconRect = partyPanels[i].emptyIcons[j].GetComponent<RectTransform>();
						emptyIconRect.sizeDelta = new Vector2(100f, 100f);
						emptyIconRect.transform.localPosition = new Vector3(290 - 105 * j, 0f, 0f);
					}
					// Each party is a plain object list. Its items are cast one by one, so an item
					// that is not a dictionary becomes null.
					List<object> partyEntries = list[i] as List<object>;
					List<Dictionary<string, object>> characters = new List<Dictionary<string, object>>();
					for (int k = 0; k < partyEntries.Count; k++)
					{
						characters.Add(partyEntries[k] as Dictionary<string, object>);
					}
					if (characters != null)
					{
						// Sorts ascending by the sort field. The lowest value lands at x=290, and
						// each later icon moves 105 units left.
						characters.Sort((Dictionary<string, object> a, Dictionary<string, object> b) => a["sort"].ToInt() - b["sort"].ToInt());
						int num = 0;
						for (int l = 0; l < characters.Count; l++)
						{
							Dictionary<string, object> characterEntry = characters[l];
							// Only these five fields are passed on as ints. When Character.Create
							// returns null the character is skipped without using a slot, because
							// num only advances for placed icons.
							Dictionary<string, object> data = new Dictionary<string, object>
							{
								{
									"character_id",
									characterEntry["character_id"].ToInt()
								},
								{
									"star",
									characterEntry["star"].ToInt()
								},
								{
									"level",
									characterEntry["level"].ToInt()
								},
								{
									"grade",
									characterEntry["grade"].ToInt()
								},
								{
									"type",
									characterEntry["type"].ToInt()
								}
							};
							Character character = Character.Create(data);
							if (character == null)
							{
								continue;
							}
							CharacterRawIcon characterRawIcon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.BASIC_ICON);
							if (characterRawIcon != null)
							{
								characterRawIcon.ChangeScale(1f);
								characterRawIcon.gameObject.transform.SetParent(partyPanels[i].emitter, false);
								characterRawIcon.gameObject.transform.localPosition = new Vector3(290 - 105 * num, 0f, 0f);
								num++;
							}
						}
					}
					partyPanels[i].textPowerLabel.gameObject.SetActive(false);
					partyPanels[i].power.SetActive(false);
					// No per-party power is read on this path, so the row power text is blanked.
					partyPanels[i].textPower.text = string.Empty;
					partyPanels[i].partyNo.SetActive(true);
					partyPanels[i].textPartyNo.text = (i + 1).ToString();
				}
			}
		}

		/// <summary>
		/// NPCs and players whose best rank is 0 or below show "-". Otherwise the group string has
		/// {0} replaced and the rank is appended after a space, so group 3 and rank 12 give the
		/// group text for 3 followed by " 12".
		/// </summary>
		private void SetHighestRanking(int _highestRanking, int _highestRankingGroupNo, bool _isNpc)
		{
			if (_isNpc)
			{
				if (textBestRanking != null)
				{
					textBestRanking.text = "-";
				}
			}
			else if (textBestRanking != null)
			{
				string str = "-";
				if (_highestRanking > 0)
				{
					str = I18n.Instance.t("group").Replace("{0}", _highestRankingGroupNo.ToString());
					str += " ";
					str += _highestRanking.ToString();
				}
				textBestRanking.text = str;
			}
		}

		/// <summary>
		/// Draws the rank with child images named "1" to "5", where "1" is the ones digit. For 347,
		/// digitCount is floor(log10 347)+1 = 3. Children "5" and "4" are reset to sprite 0 and
		/// hidden. Then 7 goes to "1", 4 to "2" and 3 to "3". A rank of 0 hides the digits and
		/// shows textNoRank instead.
		/// </summary>
		private void SetRanking(Transform _transform, int _ranking, bool _isCenter)
		{
			int remaining = _ranking;
			int digitCount = 1;
			if (remaining == 0)
			{
				rankingImage.gameObject.SetActive(false);
				textNoRank.gameObject.SetActive(true);
				return;
			}
			rankingImage.gameObject.SetActive(true);
			textNoRank.gameObject.SetActive(false);
			digitCount = (int)Mathf.Log10(remaining) + 1;
			int place = 5;
			for (int unusedPlace = place; unusedPlace > digitCount; unusedPlace--)
			{
				Image image = _transform.Find(unusedPlace.ToString()).GetComponent<Image>();
				image.sprite = numberSprites[0];
				image.gameObject.SetActive(false);
			}
			place = 1;
			while (remaining != 0)
			{
				int index = remaining % 10;
				remaining /= 10;
				Image digitImage = _transform.Find(place.ToString()).GetComponent<Image>();
				digitImage.sprite = numberSprites[index];
				digitImage.gameObject.SetActive(true);
				place++;
			}
		}

		/// <summary>
		/// The party id sent with a character detail request is 6 for arena and 16 for grand arena,
		/// whatever the row index.
		/// </summary>
		private void CreateIcons(List<Dictionary<string, object>> _characters, int _index, PlayerInformation.InformationType _type = PlayerInformation.InformationType.ARENA)
		{
			int partyId = 6;
			if (_type == PlayerInformation.InformationType.GRANDARENA)
			{
				partyId = 16;
			}
			partyPanels[_index].emptyPanel.SetActive(true);
			// Arena slots are 140 square and 160 apart, starting at x=320 (320, 160, 0, -160,
			// -320). Grand arena slots are 100 square and 105 apart from x=290, and emptyPanel is
			// also resized on each pass.
			for (int i = 0; i < 5; i++)
			{
				RectTransform component = partyPanels[_index].emptyIcons[i].GetComponent<RectTransform>();
				if (_type == PlayerInformation.InformationType.ARENA)
				{
					component.sizeDelta = new Vector2(140f, 140f);
					component.transform.localPosition = new Vector3(320 - 160 * i, 0f, 0f);
					continue;
				}
				RectTransform rowRect = partyPanels[_index].emptyPanel.GetComponent<RectTransform>();
				rowRect.sizeDelta = new Vector2(800f, 100f);
				component.sizeDelta = new Vector2(100f, 100f);
				component.transform.localPosition = new Vector3(290 - 105 * i, 0f, 0f);
			}
			// Sorts the caller's list in place, in ascending order of the sort field.
			_characters.Sort((Dictionary<string, object> a, Dictionary<string, object> b) => a["sort"].ToInt() - b["sort"].ToInt());
			int num = 0;
			for (int j = 0; j < _characters.Count; j++)
			{
				Dictionary<string, object> dictionary = _characters[j];
				Dictionary<string, object> data = new Dictionary<string, object>
				{
					{
						"character_id",
						dictionary["character_id"].ToInt()
					},
					{
						"star",
						dictionary["star"].ToInt()
					},
					{
						"level",
						dictionary["level"].ToInt()
					},
					{
						"grade",
						dictionary["grade"].ToInt()
					},
					{
						"type",
						dictionary["type"].ToInt()
					}
				};
				Character character = Character.Create(data);
				if (character == null)
				{
					continue;
				}
				CharacterRawIcon characterRawIcon = null;
				// Icons are plain in the arena scene. Elsewhere, a tap shows the loading overlay,
				// fetches the character and its equipment through otherPlayer, and opens the
				// detail popup. The callback reads the otherPlayer and popupRoot fields at tap
				// time, so a later setter call changes which player is queried.
				if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.ARENA)
				{
					characterRawIcon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.BASIC_ICON);
				}
				else
				{
					characterRawIcon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.BASIC_ICON, delegate(Character _chara)
					{
						LoadingManager.Instance.ShowLoading(1f);
						otherPlayer.GetCharacter(_chara.characterId, delegate(Dictionary<string, object> _characterData, Dictionary<string, object> _equipmentData)
						{
							// The response is keyed by the character id as a string. Equipment is
							// attached under "equipments" before the Character is rebuilt, and
							// HideLoading runs only inside this callback.
							Dictionary<string, object> characterEntry = _characterData[_chara.characterId.ToString()] as Dictionary<string, object>;
							characterEntry.Add("equipments", _equipmentData);
							LoadingManager.Instance.HideLoading();
							CharacterDetailPopup.Show(Character.Create(characterEntry), popupRoot.parent);
						}, partyId);
					}, false);
				}
				if (characterRawIcon != null)
				{
					// Icons take the same positions as the empty slots above: scale 1.4 with 160
					// spacing for arena, and scale 1 with 105 spacing for grand arena.
					if (_type == PlayerInformation.InformationType.ARENA)
					{
						characterRawIcon.ChangeScale(1.4f);
						characterRawIcon.gameObject.transform.SetParent(partyPanels[_index].emitter, false);
						characterRawIcon.gameObject.transform.localPosition = new Vector3(320 - 160 * num, 0f, 0f);
					}
					else
					{
						characterRawIcon.ChangeScale(1f);
						characterRawIcon.gameObject.transform.SetParent(partyPanels[_index].emitter, false);
						characterRawIcon.gameObject.transform.localPosition = new Vector3(290 - 105 * num, 0f, 0f);
					}
					num++;
				}
			}
		}

		/// <summary>
		/// Needs otherPlayer set by a setter. The frame shrinks to 240 high at y=-90, all three
		/// rows move to y=-24 at 150 high, and only row 0 is refilled.
		/// </summary>
		public void ChangeArenaTab()
		{
			if (textArenaTab != null)
			{
				textArenaTab.SetColor(colorStyleC);
			}
			if (textGrandArenaTab != null)
			{
				textGrandArenaTab.SetColor(colorStyleE);
			}
			RectTransform component = frameParty.GetComponent<RectTransform>();
			component.anchoredPosition = new Vector2(0f, -90f);
			component.sizeDelta = new Vector2(820f, 240f);
			Dictionary<string, object> dictionary = otherPlayer.parties[CommonConst.PARTY_ID_ARENA_DEFENSE] as Dictionary<string, object>;
			if (dictionary.ContainsKey("arena_group_no"))
			{
				textGroupNumber.text = string.Format(I18n.Instance.t("group"), dictionary["arena_group_no"].ToInt());
			}
			else
			{
				textGroupNumber.text = string.Format(I18n.Instance.t("group"), "-");
			}
			textTotalPower.text = dictionary["total_power"].ToString();
			int ranking = 0;
			if (dictionary.ContainsKey("arena_ranking"))
			{
				ranking = dictionary["arena_ranking"].ToInt();
			}
			SetRanking(rankingImage, ranking, _isCenter: true);
			for (int i = 0; i < 3; i++)
			{
				RectTransform rowRect = partyPanels[i].emitter.GetComponent<RectTransform>();
				rowRect.anchoredPosition = new Vector2(0f, -24f);
				rowRect.sizeDelta = new Vector2(800f, 150f);
				// Removes earlier icons by destroying every emitter child except the fixed ones
				// named here. Unity's Destroy takes effect at the end of the frame, so the old
				// icons remain children while new ones are added.
				foreach (Transform item in partyPanels[i].emitter)
				{
					if (!item.name.Equals("LabelPartyPower") && !item.name.Equals("PartyPower") && !item.name.Equals("PartyNo") && !item.name.Equals("Bg"))
					{
						UnityEngine.Object.Destroy(item.gameObject);
					}
				}
				partyPanels[i].emptyPanel.SetActive(false);
				partyPanels[i].textPowerLabel.gameObject.SetActive(false);
				partyPanels[i].power.SetActive(false);
				partyPanels[i].partyNo.SetActive(false);
				// Rows after the first, or every row when the arena defense party is absent, stay
				// cleared and hidden.
				if (i > 0 || !otherPlayer.parties.ContainsKey(CommonConst.PARTY_ID_ARENA_DEFENSE))
				{
					continue;
				}
				Dictionary<string, object> arenaParty = otherPlayer.parties[CommonConst.PARTY_ID_ARENA_DEFENSE] as Dictionary<string, object>;
				List<Dictionary<string, object>> list = arenaParty["characters"] as List<Dictionary<string, object>>;
				if (list != null)
				{
					CreateIcons(list, i);
				}
			}
		}

		/// <summary>
		/// Restores the three-row grand arena layout from the stored otherPlayer. Old icons are
		/// cleared the same way as in ChangeArenaTab before each row is refilled.
		/// </summary>
		public void ChangeGrandArenaTab()
		{
			if (textArenaTab != null)
			{
				textArenaTab.SetColor(colorStyleE);
			}
			if (textGrandArenaTab != null)
			{
				textGrandArenaTab.SetColor(colorStyleC);
			}
			RectTransform component = frameParty.GetComponent<RectTransform>();
			component.anchoredPosition = new Vector2(0f, -110f);
			component.sizeDelta = new Vector2(820f, 370f);
			textGroupNumber.text = string.Format(I18n.Instance.t("group"), "-");
			if (otherPlayer.grandArenaGroupNo != 0)
			{
				textGroupNumber.text = string.Format(I18n.Instance.t("group"), otherPlayer.grandArenaGroupNo);
			}
			int ranking = 0;
			if (otherPlayer.grandArenaRanking != 0)
			{
				ranking = otherPlayer.grandArenaRanking;
			}
			SetRanking(rankingImage, ranking, _isCenter: true);
			for (int i = 0; i < 3; i++)
			{
				RectTransform rowRect = partyPanels[i].emitter.GetComponent<RectTransform>();
				rowRect.anchoredPosition = new Vector2(0f, 85 - 105 * i);
				rowRect.sizeDelta = new Vector2(800f, 100f);
				foreach (Transform item in partyPanels[i].emitter)
				{
					if (!item.name.Equals("LabelPartyPower") && !item.name.Equals("PartyPower") && !item.name.Equals("PartyNo") && !item.name.Equals("Bg"))
					{
						UnityEngine.Object.Destroy(item.gameObject);
					}
				}
				// A row without a grand arena party keeps its new layout but gets no icons, power
				// or number.
				if (!otherPlayer.parties.ContainsKey(16 + i))
				{
					continue;
				}
				Dictionary<string, object> dictionary = otherPlayer.parties[CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1 + i] as Dictionary<string, object>;
				List<Dictionary<string, object>> list = dictionary["characters"] as List<Dictionary<string, object>>;
				if (list != null)
				{
					CreateIcons(list, i, PlayerInformation.InformationType.GRANDARENA);
				}
				partyPanels[i].emptyPanel.SetActive(true);
				partyPanels[i].textPowerLabel.gameObject.SetActive(false);
				partyPanels[i].power.SetActive(false);
				// As in SetGrandArenaInformation, a negative party power shows as "?".
				partyPanels[i].textPower.text = ((dictionary["total_power"].ToInt() >= 0) ? dictionary["total_power"].ToString() : "?");
				partyPanels[i].partyNo.SetActive(true);
				partyPanels[i].textPartyNo.text = (i + 1).ToString();
			}
			textTotalPower.text = otherPlayer.grandArenaTotalPower.ToString();
		}
	}
}
