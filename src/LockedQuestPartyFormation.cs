/*
 * Configures party formation for a quest battle in which mercenaries are turned off.
 * StorePartyData packs the chosen party into a dictionary and starts the quest battle scene
 * without waiting. SortPlayerCharacterIcons moves the icons that fail the restriction check to the
 * front of the list and records where each one sat. Reset then puts them back, so it only has an
 * effect after a sort has run.
 */
namespace Saga
{
	public class LockedQuestPartyFormation : IPartyFormationStrategy
	{
		private PartyFormation2 partyFormation;

		/// <summary>
		/// Maps each moved icon's original sibling index to that icon; it is filled by
		/// SortPlayerCharacterIcons and read by Reset.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, PartyListUIView.CharacterListSimpleIcon> limitedCharacters;

		public LockedQuestPartyFormation(System.Collections.Generic.Dictionary<string, object> _data, PartyFormation2 _partyFormation)
		{
			// Only the null check reads _data; its contents are never used.
			if (_data == null)
			{
				return;
			}
			partyFormation = _partyFormation;
		}

		System.Collections.IEnumerator IPartyFormationStrategy.StorePartyData(System.Collections.Generic.List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot)
		{
			// The same dictionary is passed both to Quest and to the scene load.
			System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
			dictionary.Add("battleId", 30);
            dictionary.Add("characterIds", _characters);
            dictionary.Add("otherPlayer", _otherPlayer);
            dictionary.Add("rentalSort", _sort);
            dictionary.Add("slot", _slot);

			Singleton<Quest>.Instance.SetBattleInitializeData(dictionary);
			SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, dictionary);
			// The coroutine finishes on its first MoveNext, with the scene load already requested.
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
			partyFormation.OnRecommendProgress();
		}

		bool IPartyFormationStrategy.IsBulkSave()
		{
			return false;
		}

		void IPartyFormationStrategy.UnitUpdated(System.Collections.Generic.List<PartyFormation2.PartyUnit> _characters)
		{
		}

		void IPartyFormationStrategy.IconUpdate(CharacterIcon _icon)
		{
		}

		void IPartyFormationStrategy.MercenaryIconUpdate(CharacterIcon _icon)
		{
		}

		bool IPartyFormationStrategy.IsMercenaryEnable()
		{
			return false;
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
			// Mercenary data is still reset through partyHolder even though IsMercenaryEnable
			// returns false.
			GameManager.Instance.partyHolder.InitializeMercenary();
		}

		void IPartyFormationStrategy.UpdateMercenaryText()
		{
		}

		void IPartyFormationStrategy.SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, System.Collections.Generic.Dictionary<string, CharacterBattleData> _characterParams)
		{
			// Keeps only the icons whose character data makes CheckRestrictions return false.
			System.Collections.Generic.List<PartyListUIView.CharacterListSimpleIcon> list = _iconList.GetIcons().FindAll((PartyListUIView.CharacterListSimpleIcon icon) => !partyFormation.CheckRestrictions(icon.GetCharacterData()));
			if (limitedCharacters == null)
			{
				limitedCharacters = new System.Collections.Generic.Dictionary<int, PartyListUIView.CharacterListSimpleIcon>();
			}
			// Clears entries from earlier sorts, so Reset only restores the icons moved by the
			// latest sort.
			limitedCharacters.Clear();
			if (list == null || list.Count == 0)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				int siblingIndex = list[i].GetIconObject().transform.GetSiblingIndex();
				// If two icons share a sibling index, only the first one is kept.
				if (!limitedCharacters.ContainsKey(siblingIndex))
				{
					limitedCharacters.Add(siblingIndex, list[i]);
				}
			}
			list.Sort((PartyListUIView.CharacterListSimpleIcon a, PartyListUIView.CharacterListSimpleIcon b) => Saga.Characters.HorizonScrollCharacters.CharacterSort.Default(a.GetCharacterData(), b.GetCharacterData()));
			// Each SetAsFirstSibling call pushes the previous icons back, so the result is in
			// reverse order: sorted [A, B] ends up as B, A, then the rest.
			foreach (PartyListUIView.CharacterListSimpleIcon current in list)
			{
				UnityEngine.GameObject iconObject = current.GetIconObject();
				if (!(iconObject == null))
				{
					iconObject.transform.SetAsFirstSibling();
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

		void IPartyFormationStrategy.Reset()
		{
			if (limitedCharacters == null || limitedCharacters.Count == 0)
			{
				return;
			}
			// The map is not cleared here, so a second Reset sets the same indices again.
			foreach (System.Collections.Generic.KeyValuePair<int, PartyListUIView.CharacterListSimpleIcon> pair in limitedCharacters)
			{
				int key = pair.Key;
				PartyListUIView.CharacterListSimpleIcon value = pair.Value;
				if (value != null)
				{
					UnityEngine.GameObject iconObject = value.GetIconObject();
					if (!(iconObject == null))
					{
						iconObject.transform.SetSiblingIndex(key);
					}
				}
			}
		}
	}
}
