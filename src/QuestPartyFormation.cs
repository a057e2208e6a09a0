/*
 * Party formation strategy for regular quests. StorePartyData packs the chosen characters, rental
 * player, sort and slot into a dictionary, registers it with the Quest singleton and loads the
 * quest battle scene. For restricted party ids, SortPlayerCharacterIcons pulls the characters that
 * fail the party's restrictions to the top of the list and records where each one was, and Reset
 * puts them back, so the two work as a pair. Most other strategy hooks are empty or return fixed
 * answers, with mercenaries and rentals enabled and bulk saving off.
 */
namespace Saga
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	public class QuestPartyFormation : IPartyFormationStrategy
	{
		#region members

		private PartyFormation2 partyFormation;

		#endregion

		#region properties

		/// <summary>
		/// Maps each moved character's original sibling index to its icon; SortPlayerCharacterIcons
		/// fills it and Reset reads it.
		/// </summary>
		private Dictionary<int, PartyListUIView.CharacterListSimpleIcon> limitedCharacters;

		#endregion

		public QuestPartyFormation(Dictionary<string, object> _data, PartyFormation2 _partyFormation)
		{
			this.partyFormation = _partyFormation;
			if (_data == null)
			{
				return;
			}
		}
		
		/// <summary>
		/// Runs as a coroutine that finishes in its first step without waiting.
		/// </summary>
		IEnumerator IPartyFormationStrategy.StorePartyData(List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot)
		{
			var data = new Dictionary<string, object>
				           {
					           { "battleId", 1 },
					           { "characterIds", _characters },
					           { "otherPlayer", _otherPlayer },
					           { "rentalSort", _sort },
							   { "slot", _slot }
				           };
			// Co-op battles overwrite the battle id with 2, and every other battle type keeps 1.
			if (Singleton<Quest>.Instance.battleType == (int)Quest.BattleType.COOP)
			{
				data["battleId"] = 2;
			}
			Singleton<Quest>.Instance.SetBattleInitializeData(data);
			SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, data);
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

		/// <summary>
		/// Applies only to party ids in (20000, 40000] or (50000, 60000], because &amp;&amp; binds
		/// tighter than ||; for example, 30000 and 55000 qualify, while 20000 and 45000 change
		/// nothing.
		/// </summary>
		void IPartyFormationStrategy.SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, Dictionary<string, CharacterBattleData> _characterParams)
		{
			// 制約付きのパーティが選択された場合、制約の効いたキャラクタを先頭に移動させる
			if (partyFormation.PartyId > 20000 && partyFormation.PartyId <= 40000 || partyFormation.PartyId > 50000 && partyFormation.PartyId <= 60000)
			{
				// Collects the icons whose character fails CheckRestrictions.
				var limitedIcons = _iconList.GetIcons().FindAll(icon => !this.partyFormation.CheckRestrictions(icon.GetCharacterData()));
				if (this.limitedCharacters == null)
				{
					this.limitedCharacters = new Dictionary<int, PartyListUIView.CharacterListSimpleIcon>();
				}
				// Cleared on every qualifying call, so Reset restores only the positions from the
				// latest sort.
				this.limitedCharacters.Clear();
				if (limitedIcons == null || limitedIcons.Count == 0)
				{
					return;
				}
				for (int i = 0; i < limitedIcons.Count; ++i)
				{
					var siblingIndex = limitedIcons[i].GetIconObject().transform.GetSiblingIndex();
					// The first icon recorded for an index is kept, and a duplicate index is
					// skipped instead of throwing.
					if (!this.limitedCharacters.ContainsKey(siblingIndex))
					{
						this.limitedCharacters.Add(siblingIndex, limitedIcons[i]);
					}
				}
				
				// Orders the moved icons by the shared default character sort before placing them.
				limitedIcons.Sort((a, b) =>
				{
					var c1 = a.GetCharacterData();
					var c2 = b.GetCharacterData();

					return Saga.Characters.HorizonScrollCharacters.CharacterSort.Default(c1, c2);
				});
				
				for (int i = 0; i < limitedIcons.Count; ++i)
				{
					var icon = limitedIcons[i];
					var obj = icon.GetIconObject();
					if (obj != null)
					{
						// Placing icon i at index i stacks the limited icons at the top in sorted
						// order and pushes the rest down.
						obj.transform.SetSiblingIndex(i);
					}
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
		/// Uses the same id ranges as the sort and moves each recorded icon back to its saved
		/// index; it does nothing if no sort recorded any icon.
		/// </summary>
		void IPartyFormationStrategy.Reset()
		{
			// 制約下で移動させたキャラクタを元の位置に戻す
			if (partyFormation.PartyId > 20000 && partyFormation.PartyId <= 40000 || partyFormation.PartyId > 50000 && partyFormation.PartyId <= 60000)
			{
				if (this.limitedCharacters == null
				    || this.limitedCharacters.Count == 0)
				{
					return;
				}

				foreach (var limitedCharacter in this.limitedCharacters)
				{
					var index = limitedCharacter.Key;
					var icon = limitedCharacter.Value;
					// Destroyed icons or icon objects are skipped.
					if (icon != null)
					{
						var obj = icon.GetIconObject();
						if (obj != null)
						{
							obj.transform.SetSiblingIndex(index);
						}
					}
				}
			}
		}
	}
}
