/*
 * Defines the icon types used in party formation character lists and a generic list that puts them
 * into the scene. CharacterListContent builds each icon's GameObject and parents it under a grid
 * found by name. For mercenary icons it also sets follow markers and a gold reward label. It
 * offers lookups by character id, with or without the owner id. SelectableIcon keeps a selection
 * flag tied to the icon's check mark. The simple icon is a bare character icon, while the
 * mercenary icon nests one inside an instantiated frame with the owner's name and a coin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Saga {
	public class PartyListUIView : MonoBehaviour, IEventSystemHandler {

		/// <summary>
		/// 汎用のキャラリスト
		/// </summary>
		public class CharacterListContent<T> : UIUnitsListBase<T>
			where T : UnitIconBase, new(){

			///<summary>
			/// コンストラクタ
			/// </summary>
			public CharacterListContent(List<Character> _characters) : base(_characters) {}

			/// <summary>
			/// キャラリストの作成
			/// </summary>
			public override void CreateList(GameObject unlockedGrid=null, GameObject mercenaryGrid=null, int _eventId=0) {
				// Grids not passed in are looked up by name, and GameObject.Find only returns
				// active objects, so those grids must exist and be active.
				if(unlockedGrid == null) {
					unlockedGrid = GameObject.Find("UnlockCharacters");
				}

				if(mercenaryGrid == null) {
					mercenaryGrid = GameObject.Find("MercenaryCharacters");
				}

				GameObject parentGrid = null;

				List<T> icons = GetIcons();

				foreach(T icon in icons) {
					// The grid is chosen from the first icon's type and reused for every later
					// icon. One call therefore places every icon under the same grid, whatever
					// their individual types.
					if(parentGrid == null) {
						parentGrid = icon.GetType() == typeof(CharacterListMercenaryIcon) ? mercenaryGrid : unlockedGrid;
					}

					// CreateIconObject has to run first, because the mercenary updates below read
					// the iconObject and CharacterIcon it sets.
					var iconGo = icon.CreateIconObject(_eventId);
					iconGo.transform.SetParent(parentGrid.transform, false);

					// An exact type comparison, so a subclass of CharacterListMercenaryIcon would
					// not take this branch.
					if(icon.GetType() == typeof(CharacterListMercenaryIcon)) {
						var characterOwner = GameManager.Instance.partyHolder.GetMercenaryOwnerPlayer(icon.GetCharacterData().ownerPlayerId);
						var mercenary = icon as CharacterListMercenaryIcon;
						// When the owner player is not found, both follow markers are hidden
						// rather than left as the prefab has them.
						if(characterOwner != null) {
							mercenary.UpdateFollowIcon(characterOwner.state.follow);
							mercenary.UpdateFollowerIcon(characterOwner.state.follower);
						}
						else {
							mercenary.UpdateFollowIcon(false);
							mercenary.UpdateFollowerIcon(false);
						}

						var rentalCharacter = mercenary.GetCharacterIcon().character;
						// The reward is looked up by owner player id and character id. For
						// example, 120 is shown as "＋120" with a full-width plus sign.
						int gold = GameManager.Instance.partyHolder.GetMercenaryReward(rentalCharacter.ownerPlayerId, rentalCharacter.characterId);
						Text txtGold = icon.GetIconObject().transform.Find("TxtGold").GetComponent<Text>();
						txtGold.text = "＋" + gold.ToString();
					}
				}
			}

			/// <summary>
			/// 指定キャラクターIDのアイコンを渡す
			/// </summary>
			public T GetIcon(int _id) {
				// A linear search that returns the earliest icon in list order whose character id
				// matches, or null when none match. Mercenaries of the same character from
				// different owners need the overload below, which also checks the owner.
				List<T> icons = GetIcons();
				for (var i=0; i < icons.Count; i++) {
					if(icons[i].GetCharacterData().characterId == _id) {
						return icons[i];
					}
				}
				return null;
			}

			/// <summary>
			/// 指定キャラクターIDかつ所持者IDのアイコンを渡す
			/// </summary>
			public T GetIcon(int _id, int _playerId) {
				List<T> icons = GetIcons();
				for (var i=0; i < icons.Count; i++) {
					if(icons[i].GetCharacterData().characterId == _id && icons[i].GetCharacterData().ownerPlayerId == _playerId) {
						return icons[i];
					}
				}
				return null;
			}

			public void ClearMercenaryList(GameObject mercenaryGrid = null) {
				// Same name lookup as in CreateList, so the grid must be active when none is
				// passed.
				if(mercenaryGrid == null) {
					mercenaryGrid = GameObject.Find("MercenaryCharacters");
				}

				// Destroy takes effect at the end of the frame, so DetachChildren also removes the
				// children from the grid at once. Otherwise they would still be counted and
				// iterated during the same frame.
				foreach (Transform child in mercenaryGrid.transform) {
					Destroy(child.gameObject);
				}
				mercenaryGrid.transform.DetachChildren();
			}
		}


		public abstract class SelectableIcon : UnitIconBase {
			/// <summary>
			/// キャラアイコン
			/// </summary>
			protected CharacterIcon icon = null;

			/// <summary>
			/// 選択されているか
			/// </summary>
			public bool isSelected { get; protected set; }

			/// <summary>
			/// 選択の切り替え
			/// </summary>
			public virtual void Select(bool _isSelect) {
				// Keeps the flag and the check mark part in step. It needs icon to be set by
				// CreateIconObject first.
				isSelected = _isSelect;
				this.icon.SetActives(_isSelect, CharacterRawIcon.DefineParts.CHECK_MARK);
			}

			public CharacterIcon GetCharacterIcon() {
				return icon;
			}
		}


		/// <summary>
		/// シンプルなキャラのアイコン
		/// </summary>
		public class CharacterListSimpleIcon : SelectableIcon {
			public override void Bind(IconBindDelegate _call) {
				// Handlers receive this wrapper rather than the character the icon reports, so
				// they can read and change its selection.
				icon.notifyClicked = (_chara)=>{
					_call(this);
				};
			}

			public override void BindLongPressAction(IconBindDelegate _call) {
				icon.longPressedAction = (_chara)=>{
					_call(this);
				};
			}

			public override GameObject CreateIconObject() {
				return this.CreateIconObject(0);
			}

			public override GameObject CreateIconObject(int _eventId) {
				// Each call builds a new CharacterIcon and replaces icon and iconObject.
				// Select(false) then hides the check mark so new icons start unselected.
				this.icon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.PARTY_FORMATION_ICON, false);
				this.icon.ChangeScale(1.4f);
				iconObject = this.icon.gameObject;
				this.Select(false);
				return iconObject;
			}

			public override CharacterConst.FormationType GetFormationType() {
				return character.type;
			}
		}

		/// <summary>
		/// 助っ人用のキャラのアイコン
		/// </summary>
		public class CharacterListMercenaryIcon : SelectableIcon {
			public override void Bind(IconBindDelegate _call) {
				icon.notifyClicked = (_chara)=>{
					_call(this);
				};
			}

			public override void BindLongPressAction(IconBindDelegate _call) {
				icon.longPressedAction = (_chara)=>{
					_call(this);
				};
			}

			public override GameObject CreateIconObject() {
				return this.CreateIconObject(0);
			}

			public override GameObject CreateIconObject(int _eventId) {
				// Here iconObject is the outer MercenaryBase prefab loaded from Resources, not the
				// character icon. Follow markers and TxtGold are therefore searched for in the
				// prefab.
				this.icon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.PARTY_FORMATION_ICON, false);
				this.icon.ChangeScale(1.4f);
				icon.SetImages(CharacterRawIcon.DefineParts.PARTY_FORMATION_ICON, _eventId);

				var iconObj = (GameObject) GameObject.Instantiate(Resources.Load<GameObject>("Quests/MercenaryBase"));

				var ownerName = iconObj.transform.Find("TxtName").GetComponent<Text>();
				var iconPosition = iconObj.transform.Find("IconPosition");
				var token = iconObj.transform.Find("Token");

				ownerName.text = character.ownerPlayerName;

				this.icon.transform.SetParent(iconPosition, false);

				// A coin item icon is created and parented under the prefab's Token child.
				var coin = ItemHelper.CreateIcon(5, 5009);
				coin.ChangeScale(0.46f);
				coin.transform.SetParent(token, false);

				iconObject = iconObj;
				this.Select(false);
				return iconObject;
			}

			public void UpdateFollowIcon(bool _follow) {
				// Searches the outer prefab, so this only works after CreateIconObject has run.
				var iconFollow = this.iconObject.transform.Find("IconFollow").gameObject;
				iconFollow.SetActive(_follow);
			}

			public void UpdateFollowerIcon(bool _follower) {
				var iconFollow = this.iconObject.transform.Find("IconFollower").gameObject;
				iconFollow.SetActive(_follower);
			}

			public override CharacterConst.FormationType GetFormationType() {
				return character.type;
			}
		}
	}
}
