/*
 * Plays a reward popup for an opened treasure box. Show instantiates the popup under UIRoot,
 * stores the box rank and starts the effect. The effect coroutine replaces the placeholder box
 * with a rank-specific asset-bundle prefab, turns on the open effect and adds one reward row at a
 * time, and only then allows closing. The back key is disabled from the start until the close
 * button destroys the popup. When descriptions are on, tapping a reward icon opens a detail popup
 * under popupRoot.
 */
namespace Saga {

	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	using static QuestMap;

	using UnityEngine.UI;

	public class TresureBoxOpenEffect: MonoBehaviour {

		private const string PrefabPath = "Quests/TreasureBoxOpenEffect";

		private const string AdditionalPrefabPath = "Additional/Quests/treasure_box_";

		[SerializeField]
		private Animator TresureBox;

		[SerializeField]
		private Transform GetItemRoot;

		[SerializeField]
		private Animator GetItemBase;

		[SerializeField]
		private GameObject OpenEffect;

		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private Transform popupRoot;

		/// <summary>
		/// ExecuteEffect adds 1 to this rank for the bundle path, so rank 0 loads the path ending
		/// in treasure_box_1.
		/// </summary>
		private int boxRank;
		/// <summary>
		/// Stays false until every reward row has been added; OnCloseButtonClick ignores clicks
		/// while it is false.
		/// </summary>
		private bool isOpend = false;
		/// <summary>
		/// Set in ExecuteEffect; while it is null, OnDestroy unloads nothing.
		/// </summary>
		private string additionalPrefabPath;

		/// <summary>
		/// boxRank must be assigned before StartEffect, because the coroutine reads it to build the
		/// bundle path before its first yield.
		/// </summary>
		public static TresureBoxOpenEffect Show(List<StarRewardItem> rewards, int boxRank, bool showName = true, bool showDesc = false)
		{
			var prefab = UnityEngine.Resources.Load<TresureBoxOpenEffect>(PrefabPath);
			TresureBoxOpenEffect popup = UnityEngine.Object.Instantiate(prefab) as TresureBoxOpenEffect;
			popup.transform.SetParent(GameObject.Find("UIRoot").transform, false);
			popup.boxRank = boxRank;
			popup.StartEffect(rewards, showName, showDesc);
			return popup;
		}

		public void StartEffect(List<StarRewardItem> rewards, bool showName, bool showDesc)
		{
			SceneManager.Instance.EnableBackKeyEvent(false);
			StartCoroutine(ExecuteEffect(rewards, showName, showDesc));
		}

		IEnumerator ExecuteEffect(List<StarRewardItem> rewards, bool showName, bool showDesc) {
			isOpend = false;
			// The placeholder's parent and sibling index are saved before it is destroyed, so the
			// loaded box takes the same slot in the hierarchy and drawing order.
			Transform tresureBoxParentTransform = TresureBox.transform.parent; // 置換先
			int tresureBoxSiblingIndex = TresureBox.transform.GetSiblingIndex(); // 置換先index
			Object.Destroy(TresureBox.gameObject);
			TresureBox = null;
			Object prefab = null;
			additionalPrefabPath = AdditionalPrefabPath + (boxRank + 1);
			// The load callback fills prefab, and the loop waits one frame at a time until a
			// non-null object arrives.
			Singleton<ResourceManager>.Instance.GetAssetBundle(additionalPrefabPath, AssetType.COMMON, false, (Object obj) => { prefab = obj; });
			while (prefab == null) { yield return null; }
			GameObject tresureBox = Instantiate(prefab) as GameObject;
			tresureBox.transform.SetParent(tresureBoxParentTransform, false);
			tresureBox.transform.SetSiblingIndex(tresureBoxSiblingIndex);
			// The open effect and the rewards start 1.1 s after the new box is placed.
			yield return new WaitForSeconds(1.1f);
			OpenEffect.SetActive(true);

			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ITEM_GET_JINGLE01, null);

			// The jingle covers the first reward, and each later reward plays its own sound. Every
			// reward is followed by 0.4 s, so three rewards take 1.2 s before closing is allowed.
			bool isFirstItem = true;
			foreach (StarRewardItem reward in rewards) {
				InstantiateItem(reward, showName, showDesc);
				if(!isFirstItem) {
					SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_RESULT_GET, null);
				}
				isFirstItem = false;
				yield return new WaitForSeconds(0.4f);
			}
			isOpend = true;
		}

		/// <summary>
		/// Clones the GetItemBase template under GetItemRoot and finds its "Item" and "Text"
		/// children by name. The reward type picks the icon builder and the label. A type not
		/// listed here gets no icon and keeps the template's text.
		/// </summary>
		void InstantiateItem(StarRewardItem reward, bool showName, bool showDesc) {
			var getItemInstance = Instantiate(GetItemBase) as Animator;
			getItemInstance.transform.SetParent(GetItemRoot, false);

			Transform itemParent = getItemInstance.transform.FindChild("Item");
			Text text = getItemInstance.transform.FindChild("Text").GetComponent<Text>();

			switch (reward.type) {
			case 3:
				{
					var item = Item.Create(reward.id, reward.amount);
					// FRAME is always shown, and AMOUNT only with showDesc. showDesc also decides
					// whether a click handler is attached, so without it the icon has no tap
					// action.
					ItemIcon.DefineParts parts = ItemIcon.DefineParts.FRAME;
					if (showDesc) {
						parts |= ItemIcon.DefineParts.AMOUNT;
					}
					GameObject iceon_obj = null;
					if (showDesc) {
						iceon_obj = ItemHelper.CreateIcon(item, parts, NotifyClickedItemIcon, false).gameObject;
					}
					else {
						iceon_obj = ItemHelper.CreateIcon(item, parts, false, false).gameObject;
					}
					iceon_obj.transform.SetParent(itemParent, false);
					text.text = item.itemName;
					break;
				}
			case 5:
				{
					var item = Item.Create(reward.id, reward.amount);
					ItemIcon.DefineParts parts = ItemIcon.DefineParts.FRAME;
					if (showDesc) {
						parts |= ItemIcon.DefineParts.AMOUNT;
					}

					GameObject iceon_obj = null;
					if (showDesc) {
						// This branch builds the icon from type, id and amount, but the label
						// still comes from the item made by Item.Create.
						iceon_obj = ItemHelper.CreateIcon(reward.type, reward.id, reward.amount, parts, false, NotifyClickedTokenIcon).gameObject;
					}
					else {
						iceon_obj = ItemHelper.CreateIcon(reward.type, reward.id, reward.amount, parts, false, (ItemIcon.NotifyClickedIcon)null).gameObject;
					}
					iceon_obj.transform.SetParent(itemParent, false);
					text.text = item.itemName;
					break;
				}
			case 1:
				{
					ItemIcon.DefineParts parts = ItemIcon.DefineParts.FRAME;
					if (showDesc) {
						parts |= ItemIcon.DefineParts.AMOUNT;
					}
					GameObject iceon_obj = null;
					if (showDesc) {
						// The icon is built from a fixed type with id 0, so only the amount
						// varies.
						iceon_obj = ItemHelper.CreateIcon(1, 0, reward.amount, parts, false, NotifyClickedTokenIcon).gameObject;
					}
					else {
						iceon_obj = ItemHelper.CreateIcon(1, 0, reward.amount, parts, false, (ItemIcon.NotifyClickedIcon)null).gameObject;
					}
					iceon_obj.transform.SetParent(itemParent.transform, false);
					// The label is the amount followed by a localized word from the "main" table;
					// for example, an amount of 50 gives "50 " plus the translation of "mana".
					text.text = reward.amount + " " + I18n.Instance.t("mana", "main");
					break;
				}
			case 2:
				{
					ItemIcon.DefineParts parts = ItemIcon.DefineParts.FRAME;
					if (showDesc) {
						parts |= ItemIcon.DefineParts.AMOUNT;
					}

					GameObject iceon_obj = null;
					if (showDesc) {
						iceon_obj = ItemHelper.CreateIcon(2, 0, reward.amount, parts, false, NotifyClickedTokenIcon).gameObject;
					}
					else {
						iceon_obj = ItemHelper.CreateIcon(2, 0, reward.amount, parts, false, (ItemIcon.NotifyClickedIcon)null).gameObject;
					}
					iceon_obj.transform.SetParent(itemParent.transform, false);
					text.text = reward.amount + " " + I18n.Instance.t("gem", "main");
					break;
				}
			case 6:
				{
					ItemIcon.DefineParts parts = ItemIcon.DefineParts.FRAME;
					if (showDesc) {
						parts |= ItemIcon.DefineParts.AMOUNT;
					}

					GameObject iceon_obj = null;
					if (showDesc) {
						iceon_obj = ItemHelper.CreateIcon(6, 0, reward.amount, parts, false, NotifyClickedTokenIcon).gameObject;
					}
					else {
						iceon_obj = ItemHelper.CreateIcon(6, 0, reward.amount, parts, false, (ItemIcon.NotifyClickedIcon)null).gameObject;
					}
					iceon_obj.transform.SetParent(itemParent.transform, false);
					text.text = reward.amount + " " + I18n.Instance.t("stamina", "main");
					break;
				}
			case 8:
				{
					// The equipment is built from a dictionary holding only its id and star, and
					// its icon is resized to 100 by 100.
					Dictionary<string, object> dic = new Dictionary<string, object> {
						{"equipment_id", reward.id},
						{"star", reward.star}
					};
					var e = Equipment.Create(dic);
					EquipmentIcon icon;

					if (showDesc) {
						icon = EquipmentHelper.CreateIcon(e, EquipmentIcon.DefineParts.SIMPLE_ICON, NotifyClickedEquipmentIcon, false);
					}
					else {
						icon = EquipmentHelper.CreateIcon(e, EquipmentIcon.DefineParts.SIMPLE_ICON, false);
					}

					icon.transform.SetParent(itemParent.transform, false);

					icon.ChangeSize(new Vector2(100f, 100f));
					text.text = e.itemName;
					break;
				}
			}
			// Runs after every branch, including unlisted types, so with showName false the label
			// is always blank.
			if (!showName) {
					text.text = string.Empty;
				}
		}

		/// <summary>
		/// Clicks before all rewards have appeared are ignored. After that, the popup is destroyed
		/// and the back key is enabled again.
		/// </summary>
		public void OnCloseButtonClick() {
			if (isOpend) {
				Destroy(gameObject);
				SceneManager.Instance.EnableBackKeyEvent(true);
			}
		}

		// 装備タップ時に詳細表示
		public void NotifyClickedEquipmentIcon(Equipment _equipment) {
			// The loading indicator stays up while GetInformation fetches the details, and the
			// callback hides it before queuing the detail popup.
			LoadingManager.Instance.ShowLoading();
			Transform UIRoot = popupRoot;
			_equipment.GetInformation(_equipment.equipmentId, (Equipment _equip) =>
				{
					LoadingManager.Instance.HideLoading();

					PopupManager.Instance.AddImmediately(() =>
					{

						EquipmentDetailPopup popup = EquipmentDetailPopup.Show();
						popup.transform.SetParent(UIRoot.transform, false);
						popup.SetContents(_equip, null, true, true);
						SoundPlayer.Instance.PlayButtonOK();
						return popup.gameObject;
					}
					);

				});
		}

		// トークンアイコンタップ時に詳細表示
		void NotifyClickedTokenIcon(ItemIcon _icon) {
			// popupRoot is copied to a local, which the queued lambda uses as the parent of the
			// popup.
			Transform UIRoot = popupRoot;
			PopupManager.Instance.AddImmediately(() => {
				ItemInformationPopup popup = ItemInformationPopup.Show(570f, 620f);
				popup.transform.SetParent(UIRoot.transform, false);
				popup.SetContents(_icon.item, _icon.contents);
				SoundPlayer.Instance.PlayButtonOK();
				return popup.gameObject;
			}
			);
		}

		// アイテムアイコンタップ時に詳細表示
		public void NotifyClickedItemIcon(Item _item) {
			Transform UIRoot = popupRoot;
			// Items in the ORB_AND_CORE category use the orb popup through a coroutine; all others
			// open ItemInformationPopup with no extra contents.
			if(_item.category.Equals(ItemConst.Category.ORB_AND_CORE)) {
				StartCoroutine (ShowOrbPopupCoroutine(_item));
			} else {
				PopupManager.Instance.AddImmediately (() => {
					ItemInformationPopup popup = ItemInformationPopup.Show (570f, 620f);
					popup.transform.SetParent (UIRoot.transform, false);
					popup.SetContents(_item, null);
					SoundPlayer.Instance.PlayButtonOK ();
					return popup.gameObject;
				}
				);
			}
		}

		/// <summary>
		/// The orb popup is created and filled at once but is handed to PopupManager only after it
		/// reports isInitialized. The loading indicator covers that wait.
		/// </summary>
		private IEnumerator ShowOrbPopupCoroutine(Item _item) {
			LoadingManager.Instance.ShowLoading();
			Transform UIRoot = popupRoot;
			OrbInformationPopup popup = OrbInformationPopup.Show(570f, 620f);
			popup.SetContents(_item);
			popup.transform.SetParent(UIRoot.transform, false);
			SoundPlayer.Instance.PlayButtonOK();

			while (!popup.isInitialized) {
				yield return null;
			}
			PopupManager.Instance.AddImmediately (() => {
				return popup.gameObject;
			}
			);
			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// Releases the bundle loaded in ExecuteEffect, once its path has been set.
		/// </summary>
		private void OnDestroy() {
			if (additionalPrefabPath != null) {
				Singleton<ResourceManager>.Instance.Unload(additionalPrefabPath);
			}
		}
	}
}
