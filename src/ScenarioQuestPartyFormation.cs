	/*
	 * Party formation strategy for scenario quests. StorePartyData looks up the current quest in
	 * the event's scenario maps to decide whether it is a large quest. It then passes the party,
	 * together with the Quest singleton's rental, quest, chapter, event, difficulty and module
	 * values, to the battle scene load. IconUpdate adds the event badge to character icons, and
	 * SortPlayerCharacterIcons moves event-limited and special characters to the top of the list
	 * for event parties. Reset does nothing, so those moves stay. Other hooks are empty or return
	 * fixed answers, with mercenaries and rentals enabled.
	 */
	namespace Saga
{
	using System.Collections;
	using System.Collections.Generic;

	public class ScenarioQuestPartyFormation : IPartyFormationStrategy
	{
		#region members

		private PartyFormation2 partyFormation;

		#endregion

		public ScenarioQuestPartyFormation(Dictionary<string, object> _data, PartyFormation2 _partyFormation)
		{
			// A null data argument returns before the party formation is stored.
			if (_data == null)
			{
				return;
			}

			this.partyFormation = _partyFormation;
		}

		IEnumerator IPartyFormationStrategy.StorePartyData(List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot)
		{
			var isLarge = false;
			// Walks from the scenario maps of the current event and difficulty to the chapter, and
			// then to the quest whose symbol id sets isLarge.
			var scenarioMaps = GameManager.Instance.questMapHolder.GetScenarioQuestMaps(Singleton<Quest>.Instance.eventId.Value, Singleton<Quest>.Instance.difficulty.Value);
			var chapter = scenarioMaps.Get(Singleton<Quest>.Instance.chapterId);
			var quest = chapter.GetQuestInformation(Singleton<Quest>.Instance.questId);
			
			// シンボル番号が10以上は大型クエスト
			isLarge = quest.symbolId >= 10;
			
			var questCommonData = new Dictionary<string, object>
				                      {
					                      { "battleId", 20 },
					                      { "characterIds", _characters },
					                      { "otherPlayer", _otherPlayer },
					                      { "rentalSort", _sort },
					                      { "rental_player_id", Singleton<Quest>.Instance.rentalPlayerId },
					                      { "rental_character_id", Singleton<Quest>.Instance.rentalCharacterId },
					                      { "questId", Singleton<Quest>.Instance.questId },
					                      { "chapter_id", Singleton<Quest>.Instance.chapterId },
					                      { "event_id", Singleton<Quest>.Instance.eventId },
					                      { "difficulty", Singleton<Quest>.Instance.difficulty },
					                      { "module_id", Singleton<Quest>.Instance.moduleId },
					                      { "isLargeQuest", isLarge },
										  { "slot", _slot }
				                      };
			// Co-op battles use battle id 21 instead of 20. Here the data goes only to the scene
			// load, not to Quest.SetBattleInitializeData.
			if (Singleton<Quest>.Instance.battleType == (int)Quest.BattleType.COOP)
			{
				questCommonData["battleId"] = 21;
			}
			SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, questCommonData);
			yield break;
		}

		void IPartyFormationStrategy.OnUpdate()
		{
		}

		void IPartyFormationStrategy.ReceivePacket(IMessage _msg)
		{
		}

		void IPartyFormationStrategy.OnOpen()
		{
		}

		void IPartyFormationStrategy.UnitUpdated(List<PartyFormation2.PartyUnit> _characters)
		{
		}

		void IPartyFormationStrategy.IconUpdate(CharacterIcon _icon)
		{
			// Turns on the event icon part, with its image chosen from the current event id.
			var obj = CharacterRawIcon.DefineParts.EVENT_ICON;
			_icon.SetImages(obj, Singleton<Quest>.Instance.eventId.ToInt());
			_icon.SetActives(true, obj);
		}

		void IPartyFormationStrategy.MercenaryIconUpdate(CharacterIcon _icon)
		{
		}

		bool IPartyFormationStrategy.IsBulkSave()
		{
			return false;
		}

		bool IPartyFormationStrategy.IsMercenaryEnable()
		{
			return true;
		}

		bool IPartyFormationStrategy.IsPossibleToRental()
		{
			return true;
		}

		void IPartyFormationStrategy.SwitchMercenary(bool _isMercenaryTab)
		{
		}

		void IPartyFormationStrategy.InitializeMercenary(int _eventId)
		{
			GameManager.Instance.partyHolder.InitializeMercenary();
		}

		void IPartyFormationStrategy.UpdateMercenaryText()
		{
		}

		void IPartyFormationStrategy.SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, Dictionary<string, CharacterBattleData> _characterParams)
		{
			// Runs only for event parties; an EventId of 0 leaves the list order untouched.
			if (this.partyFormation.EventId != 0)
			{
				var limitedIcons = new List<PartyListUIView.CharacterListSimpleIcon>();
				var specialIcons = new List<PartyListUIView.CharacterListSimpleIcon>();
				
				foreach (var icon in _iconList.GetIcons())
				{
					// A limited icon needs both a limit for this event and a disabled character,
					// and one icon can land in both lists.
					if (icon.GetCharacterData().IsLimitedCharacter(this.partyFormation.EventId)
						&& icon.GetCharacterData().IsDisabled)
					{
						limitedIcons.Add(icon);
					}

					if (icon.GetCharacterData().GetSpecialType(this.partyFormation.EventId) > 0)
					{
						specialIcons.Add(icon);
					}
				}
				
				// Bubble sort by special type, descending: each inner pass carries the largest
				// remaining value forward to position i-1, so types 1, 3, 2 become 3, 2, 1.
				for (int i = 1; i < specialIcons.Count; i++)
				{
					for (int j = specialIcons.Count - 1; j >= i; j--)
					{
						if (specialIcons[j - 1].GetCharacterData().GetSpecialType(this.partyFormation.EventId) < specialIcons[j].GetCharacterData().GetSpecialType(this.partyFormation.EventId))
						{
							var swapSpecialIcon = specialIcons[j - 1];
							specialIcons[j - 1] = specialIcons[j];
							specialIcons[j] = swapSpecialIcon;
						}
					}
				}

				// Moving each icon to first reverses their order, so the list is reversed
				// beforehand; after the loop the highest special type is on top, for example 3, 2,
				// 1.
				specialIcons.Reverse();
				foreach (var icon in specialIcons)
				{
					var go = icon.GetIconObject();
					go.transform.SetAsFirstSibling();
				}

				// Limited icons move last, so they end above the special ones in reverse of
				// collection order, and an icon in both lists ends in this group.
				foreach (var icon in limitedIcons)
				{
					var go = icon.GetIconObject();
					go.transform.SetAsFirstSibling();
				}
			}
		}

		bool IPartyFormationStrategy.IsActiveIcon(PartyListUIView.SelectableIcon _icon)
		{
			return true;
		}

		bool IPartyFormationStrategy.IsChangeSlotButtonEnable()
		{
			return true;
		}

		void IPartyFormationStrategy.OnSelected(bool _isRestricted)
		{
		}

		/// <summary>
		/// The sort's sibling moves are not undone by this strategy.
		/// </summary>
		void IPartyFormationStrategy.Reset()
		{
		}
	}
}
