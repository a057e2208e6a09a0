using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Saga;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Saga
{
	public class TowerPartyFormation : IPartyFormationStrategy
	{
		private PartyFormation2 partyFormation;
		private int eventId;
		private int towerId;
		private List<Character> characters;
		private OtherPlayer	otherPlayer;
		private int	rentalSort;
		private Dictionary<string,CharacterBattleData> characterParams;
		private Dictionary<string,CharacterBattleData>	enemyParams;
		private TowerMain towerMain = null;
		private List<Tower.Floor> prevFloorList = new List<Tower.Floor>();

		private UnityEngine.GameObject towerRecoverIcon = null;
		private UnityEngine.GameObject specialRecoverText = null;

		private StyledText rentalLimitText = null;
		private StyledText rentalLimitCountText = null;

		public TowerPartyFormation(Dictionary<string,object> _data, PartyFormation2 _partyFormation)
		{
			if (_data == null)
			{
				return;
			}

			eventId = _data["event_id"].ToInt();
			towerId = _data["tower_id"].ToInt();
			if (_data.ContainsKey("tower_main"))
			{
				towerMain = _data["tower_main"] as TowerMain;
			}
			characterParams = (Dictionary<string, CharacterBattleData>)_data["character_params"];
			enemyParams		= (Dictionary<string, CharacterBattleData>)_data["enemy_params"];
			prevFloorList = (List<Tower.Floor>)_data["prev_floor_list"];

			partyFormation = _partyFormation;

			if (towerMain != null)
			{
				towerMain.StartCoroutine(PrepareLayout());
			}
		}

		private IEnumerator PrepareLayout()
		{
			bool isCreating = true;
			bool isCreatingText = true;
			GameObject prefab = null;
			GameObject textPrefab = null;

			Transform t = partyFormation.gameObject.transform.Find("ScrollUnitContainer/ScrollUnitArea/ViewPort/CharacterList/UnlockCharacters/RecoverIcon");
			if (t != null) {
				this.towerRecoverIcon = t.gameObject;
				isCreating = false;
			} else {
				Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/Tower/RecoverIcon", AssetType.COMMON, true, (UnityEngine.Object asset) => {
					if (asset != null && (asset as UnityEngine.GameObject) != null) {
						prefab = (asset as UnityEngine.GameObject);
					}
					isCreating = false;
				});
			}

			t = partyFormation.gameObject.transform.Find("ScrollUnitContainer/RecoverIconText");
			if (t != null) {
				this.specialRecoverText = t.gameObject;
				isCreatingText = false;
			} else {
				Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/Tower/RecoverIconText", AssetType.COMMON, true, (UnityEngine.Object asset) => {
					if (asset != null && (asset as UnityEngine.GameObject) != null) {
						textPrefab = (asset as UnityEngine.GameObject);
					}
					isCreatingText = false;
				});
			}
			while (isCreating || isCreatingText) {
				yield return null;
			}

			UnityEngine.GameObject recoverIconRoot = partyFormation.gameObject.transform.Find("ScrollUnitContainer").gameObject;
			UnityEngine.GameObject textInstance;
			if (specialRecoverText == null) {
				textInstance = GameObject.Instantiate(textPrefab) as UnityEngine.GameObject;
				textInstance.name = "RecoverIconText";
			} else {
				textInstance = specialRecoverText;
			}
			if (recoverIconRoot != null && textInstance != null)
			{
				textInstance.transform.SetParent(recoverIconRoot.transform, false);
				StyledText text = textInstance.GetComponent<StyledText>();
				if (text != null && towerMain.tower.AmountSpecialCharacters > 0) {
					text.text = I18n.Instance.t(string.Format("recover_sepcial_text_{0}", towerMain.tower.AmountSpecialCharacters), "tower");
				}
			}
			specialRecoverText = textInstance;

			UnityEngine.GameObject unlockedGrid = partyFormation.transform.Find("ScrollUnitContainer/ScrollUnitArea/ViewPort/CharacterList/UnlockCharacters").gameObject;
			if (unlockedGrid != null)
			{
				UnityEngine.GameObject instance;
				if (towerRecoverIcon == null) {
					int size = 20;
					UnityEngine.GameObject parentGrid = unlockedGrid.transform.parent.gameObject;
					UnityEngine.UI.VerticalLayoutGroup layout = parentGrid.GetComponent<UnityEngine.UI.VerticalLayoutGroup>();
					layout.padding.top += size;

					UnityEngine.UI.GridLayoutGroup grid = unlockedGrid.GetComponent<UnityEngine.UI.GridLayoutGroup>();
					Vector2 spacing = grid.spacing;
					spacing.y += size;
					grid.spacing = spacing;

					instance = GameObject.Instantiate(prefab) as UnityEngine.GameObject;
					instance.name = "RecoverIcon";
					instance.transform.SetParent(unlockedGrid.transform, false);
					instance.transform.SetAsFirstSibling();

				} else {
					instance = towerRecoverIcon;
					instance.transform.SetAsFirstSibling();
				}

				TowerRecoverIcon towerIcons = null;
				towerIcons = instance.GetComponent<TowerRecoverIcon>();
				towerIcons.Initialize(towerMain, () => {
					towerMain.StartCoroutine(this.RecoverAllCharacters());
				});
				towerRecoverIcon = instance;
            }
        }

		IEnumerator IPartyFormationStrategy.StorePartyData (List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot)
		{
			characters = _characters;
			if (characters == null)
			{
				throw new Exception(I18n.Instance.t("error_character_info", "error"));
			}

			Dictionary<string, object> args = new Dictionary<string, object>()
			{
				{"eventId", eventId},
				{"towerId", towerId},
				{"battleId", 7},
				{"characterIds", characters},
				{"otherPlayer", _otherPlayer},
				{"rentalSort", _sort},
				{"character_params", characterParams},
				{"enemy_params", enemyParams},
				{"prev_floor_list", prevFloorList},
				{"slot", _slot}
			};
			SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, args);
			
			yield break;
		}

		void IPartyFormationStrategy.OnUpdate ()
		{
		}
		void IPartyFormationStrategy.ReceivePacket (IMessage _msg)
		{
		}

		void IPartyFormationStrategy.OnOpen()
		{
		}

		bool IPartyFormationStrategy.IsBulkSave()
		{
			return false;
		}

		void IPartyFormationStrategy.UnitUpdated(List<PartyFormation2.PartyUnit> _characters)
		{
			int playerId = GameManager.GetPlayer().playerId;
			foreach (PartyFormation2.PartyUnit unit in _characters)
			{
				Character character = unit.icon.character;
				if (character.ownerPlayerId != playerId){ continue; }
				CharacterIcon icon = unit.icon;
				int hp = character.hp;
				int ac = partyFormation.GetInitAc();
				if (characterParams.ContainsKey(character.characterId.ToString()))
				{
					CharacterBattleData data = characterParams[character.characterId.ToString()];
					if (data.hp >= 0)
					{
						hp = (int)data.hp;
					}
					else
					{
						hp = character.hp;
					}
					ac = (int)data.ac;
				}
				icon.SetCharacterParams(hp, ac);
				icon.SetImages(CharacterRawIcon.DefineParts.TOWER_ICON | CharacterRawIcon.DefineParts.BASIC_ICON);
			}
		}

		void IPartyFormationStrategy.IconUpdate(CharacterIcon _icon)
		{
			CharacterRawIcon.DefineParts part = CharacterRawIcon.DefineParts.TOWER_ICON;
			if (_icon.character.IsDefeat)
			{
				part |= CharacterRawIcon.DefineParts.DEFEAT;
			}

			if (_icon.character.ownerPlayerId != GameManager.GetPlayer().playerId)
			{
				part = CharacterRawIcon.DefineParts.BASIC_ICON;
			}
			_icon.SetImages(part);

			_icon.SetActives(true, part);
		}

		void IPartyFormationStrategy.MercenaryIconUpdate(CharacterIcon _icon)
		{
			CharacterRawIcon.DefineParts part = CharacterRawIcon.DefineParts.TOWER_ICON;

			if (_icon.character.ownerPlayerId != GameManager.GetPlayer().playerId)
			{
				part = CharacterRawIcon.DefineParts.BASIC_ICON;
			}
			_icon.SetImages(part);

			_icon.SetActives(true, part);

			PartyHolder holder = GameManager.Instance.partyHolder;
			if (holder.MercenaryRentalMaxCount <= holder.MercenaryRentalCount)
			{
				_icon.SetIconColor(Color.gray, !_icon.isLoading);
			}
		}

		bool IPartyFormationStrategy.IsMercenaryEnable()
		{
			return true;
		}

		bool IPartyFormationStrategy.IsPossibleToRental()
		{
			PartyHolder holder = GameManager.Instance.partyHolder;
			if (towerMain != null && holder.MercenaryRentalMaxCount <= holder.MercenaryRentalCount)
			{
				MessageBox.Show(I18n.Instance.t("rental_limit_message", "tower"), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
				return false;
			}
			return true;
		}

		void IPartyFormationStrategy.InitializeMercenary(int _eventId)
		{
			GameManager.Instance.partyHolder.InitializeTowerMercenary(_eventId);
		}

		void IPartyFormationStrategy.SwitchMercenary(bool _isMercenaryTab)
		{
			if (specialRecoverText != null) {
				specialRecoverText.gameObject.SetActive(!_isMercenaryTab);
			}
			if (rentalLimitText != null) {
				rentalLimitText.gameObject.SetActive(_isMercenaryTab);
			}

			if (rentalLimitCountText != null) {
				rentalLimitCountText.gameObject.SetActive(_isMercenaryTab);
			}
		}

		void IPartyFormationStrategy.UpdateMercenaryText()
		{
			PartyHolder holder = GameManager.Instance.partyHolder;
			StyledText baseText = partyFormation.gameObject.transform.Find("RentalText").GetComponent<StyledText>();
			rentalLimitText = partyFormation.gameObject.transform.Find("ScrollUnitContainer/RentalLimitText").GetComponent<StyledText>();
			rentalLimitCountText = partyFormation.gameObject.transform.Find("ScrollUnitContainer/RentalLimitCountText").GetComponent<StyledText>();
			baseText.gameObject.SetActive(false);

			rentalLimitText.gameObject.SetActive(true);

			rentalLimitCountText.text = String.Format("{0}/{1}", (holder.MercenaryRentalMaxCount - holder.MercenaryRentalCount), holder.MercenaryRentalMaxCount);
			rentalLimitCountText.gameObject.SetActive(true);
		}

		void IPartyFormationStrategy.SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, Dictionary<string, CharacterBattleData> _characterParams)
		{
			if (partyFormation.EventId != 0)
			{
				List<PartyListUIView.CharacterListSimpleIcon> enableIcons = new List<PartyListUIView.CharacterListSimpleIcon>();
				List<PartyListUIView.CharacterListSimpleIcon> disableIcons = new List<PartyListUIView.CharacterListSimpleIcon>();
				foreach (PartyListUIView.CharacterListSimpleIcon icon in _iconList.GetIcons())
				{
					if (!partyFormation.CheckRestrictions(icon.GetCharacterData()))
					{
						enableIcons.Add(icon);
						continue;
					}

					disableIcons.Add(icon);
				}

				foreach (PartyListUIView.CharacterListSimpleIcon icon in enableIcons)
				{
					UnityEngine.GameObject instance = icon.GetIconObject();
					instance.transform.SetAsLastSibling();
				}

				foreach (PartyListUIView.CharacterListSimpleIcon icon in disableIcons)
				{
					UnityEngine.GameObject instance = icon.GetIconObject();
					instance.transform.SetAsLastSibling();
				}
			}
		}

		bool IPartyFormationStrategy.IsActiveIcon(PartyListUIView.SelectableIcon _icon)
		{
			Character character = _icon.GetCharacterData();
			if (character.ownerPlayerId != GameManager.GetPlayer().playerId)
			{
				PartyHolder holder = GameManager.Instance.partyHolder;
				if (towerMain != null && holder.MercenaryRentalMaxCount <= holder.MercenaryRentalCount)
				{
					MessageBox.Show(I18n.Instance.t("rental_limit_message", "tower"), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
					return false;
				}
			}

			return !character.IsDefeat;
		}

		void IPartyFormationStrategy.OnSelected(bool _isRestricted)
		{
		}

		bool IPartyFormationStrategy.IsChangeSlotButtonEnable()
		{
			return true;
		}

		private IEnumerator RecoverAllCharacters()
		{
			yield return towerMain.RecoverAllCharacters();
			characterParams = towerMain.tower.GetCharacterParams();
			partyFormation.SetInitAc(towerMain.tower.InitAc);

			GameManager.Instance.partyHolder.MercenaryRentalCount = 0;
			partyFormation.SetPlayerCharacterIconStatus();
			partyFormation.SortCharacterIcons();
			partyFormation.SetMercenaryIconStatus();
			partyFormation.SetUnitIconStatus();
			partyFormation.ResettingSelectUnit();
		}

		void IPartyFormationStrategy.Reset ()
		{
		}
	}
}
