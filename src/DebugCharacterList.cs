/*
 * Shows a debug grid of character icons and reports which one was clicked. The first Open starts
 * the Initialize coroutine. If skins are wanted, it first asks the server for skin equipment ids
 * and waits until ReceiveSkinEquipmentIds sets isWaiting. It then builds one icon per character
 * plus one per skin and stores them in contents by character id. Later Opens only recolour the
 * existing icons through UpdateCharacterPanels, so isEnemy and hasSkin only shape the first build.
 * A click sends (has, characterId, skinId) to clickCallback, with skinId 0 for a character's base
 * icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

namespace Saga {
	public class DebugCharacterList : MonoBehaviour {
		[SerializeField]
		private GameObject panel = null;
		/// <summary>
		/// Gets the held flag, the character id and the skin equipment id (0 for the base icon).
		/// </summary>
		public System.Action<bool, int, int> clickCallback;
		[SerializeField]
		private GameObject baseImage = null;

		private ScrollRect scrollRect;
		private bool isEnemy;
		private bool hasSkin;

		/// <summary>
		/// Maps each character id to every icon built for it, the base icon first and then one per
		/// skin.
		/// </summary>
		Dictionary<int, List<GameObject>> contents = new Dictionary <int, List<GameObject>> ();
		/// <summary>
		/// Ids added as new Character objects when isEnemy is set and the id is not already in the
		/// holder.
		/// </summary>
		private List<int> enemyCharacterId = new List<int> () {
			106901,
			106902,
			107900,
			107901,
			107902,
			107903,
			203901,
			207900,
			207901,
			207902,
			207971,
			303901,
			307900,
			307901,
			307902,
		};
		/// <summary>
		/// Initial skin table; ReceiveSkinEquipmentIds clears and refills it from the server reply.
		/// </summary>
		private Dictionary<int, List<int>> characterSkinEquipmentIds = new Dictionary<int, List<int>> () {
			{ 102006, new List<int>() { 510159, } },
			{ 201004, new List<int>() { 510160, } },
			{ 102003, new List<int>() { 510189, } },
			{ 102005, new List<int>() { 510190, } },
			{ 101005, new List<int>() { 510193, } },
			{ 302001, new List<int>() { 510205, } },
			{ 302002, new List<int>() { 510206, } },
			{ 205004, new List<int>() { 510232, } },
		};

		bool isInitialized = false;

		/// <summary>
		/// Set by ReceiveSkinEquipmentIds to end Initialize's wait loop, whatever the reply held.
		/// </summary>
		bool isWaiting = false;

		SessionBase.EventHandler packetDispatchHandler;

		public void Open (bool _isEnemy = false, bool _hasSkin = false) {
			isEnemy = _isEnemy;
			hasSkin = _hasSkin;
			this.gameObject.SetActive (true);
			if (!isInitialized) {
				StartCoroutine (Initialize ());
			} else {
				UpdateCharacterPanels ();
			}
		}

		private IEnumerator Initialize () {
			LoadingManager.Instance.ShowLoading (1);

			if (hasSkin) {
				// The handler is created once and reused if Initialize registers it again.
				if (packetDispatchHandler == null) {
					packetDispatchHandler = Network.Instance.GetPacketHandler (this);
				}
				Network.Instance.RegisterPacketHandler (packetDispatchHandler);
				Network.Instance.GameServer.Send (PacketMessage.Create (PacketConst.PK_DEBUG_EQUIPMENT_GET_SKIN_EQUIPMENT_IDS));

				while (!isWaiting) {
					yield return null;
				}
			}

			scrollRect = GetComponent<ScrollRect> ();
			// Works on a copy, so adding enemy entries leaves the shared holder unchanged.
			var newCharacterHolder = new Dictionary<int, Character> (GameManager.Instance.charactersHolder.Gets (false));
			if (isEnemy) {
				for (int i = 0; i < enemyCharacterId.Count; i++) {
					if (newCharacterHolder.ContainsKey (enemyCharacterId [i])) {
						continue;
					}
					var character = new Character ();
					character.Initialize (new Dictionary<string, object> () {
						{ "character_id",  enemyCharacterId [i] },
						{ "equipped_sequence_ids", new Dictionary<string, object> () }
					}, new CharacterEquipmentDisposable (), null);
					newCharacterHolder.Add (enemyCharacterId [i], character);
				}
			}
			// Sorted ascending by characterId, so the icons appear in id order.
			var sortedList = new List<KeyValuePair<int, Character>> (newCharacterHolder);
			sortedList.Sort ((a, b) => {
				return a.Value.characterId - b.Value.characterId;
			});

			foreach (KeyValuePair<int, Character> charaData in sortedList) {
				var chara = charaData.Value;
				// Starts with 0 so every character gets a base icon before its skin icons; for
				// example, 102006 gives [0, 510159].
				var skinIds = new List<int> () { 0 };
				if (characterSkinEquipmentIds != null && characterSkinEquipmentIds.ContainsKey (chara.characterId)) {
					var skins = characterSkinEquipmentIds [chara.characterId];
					for (int i = 0; i < skins.Count; i++) {
						skinIds.Add (skins [i]);
					}
				}
				foreach (int skinId in skinIds) {
					// Per-iteration copy captured by the click listener in SettingCharacterPanel.
					var skinId_ = skinId;
					var newIcon = Instantiate (baseImage);
					SettingCharacterPanel (newIcon, chara, skinId_);

					var characterName = newIcon.transform.FindChild ("Text").GetComponent<Text> ();
					if (skinId == 0) {
						characterName.text = chara.characterName + "\n" + chara.characterId;
					} else {
						characterName.text = "Skin\n" + skinId;
					}

					var image = newIcon.GetComponent<Image> ();
					// Tints the root Image and shows characters that are not held at half grey and
					// half alpha; UpdateCharacterPanels later recolours only the child "Image".
					image.color = chara.Has ? Color.white : new Color (0.5f, 0.5f, 0.5f, 0.5f);
					newIcon.transform.SetParent (panel.transform, false);
					newIcon.gameObject.SetActive (true);
					if (!contents.ContainsKey (chara.characterId)) {
						contents.Add (chara.characterId, new List<GameObject> ());
					}
					contents [chara.characterId].Add (newIcon);
				}
			}

			// The scroll is reset to the top (1) after a 0.1 s wait, before the panels are
			// recoloured.
			yield return new WaitForSeconds (0.1f);
			scrollRect.verticalNormalizedPosition = 1;

			UpdateCharacterPanels ();

			isInitialized = true;
			LoadingManager.Instance.HideLoading ();
		}

		private void UpdateCharacterPanels () {
			var newCharacterHolder = GameManager.Instance.charactersHolder.Gets (false);
			foreach (var characterElem in newCharacterHolder) {
				var chara = characterElem.Value;
				// Only ids in the holder are revisited, so icons added for enemy ids keep their
				// first colour.
				var images = contents [characterElem.Key];
				if (images == null) {
					continue;
				}
				foreach (GameObject image in images) {
					if (image == null) {
						continue;
					}
					var n = image.transform.FindChild ("Image").GetComponent<Image> ();
					n.color = chara.Has ? Color.white : Color.gray;
				}
			}
		}

		void SettingCharacterPanel (GameObject _panel, Character _character, int _skinEquipmentId) {
			// The sprite arrives asynchronously, so the callback checks that this component and
			// the panel still exist.
			ResourceManager.Instance.LoadCharacterIcon (_character.characterId, 1, (_ab) => {
					if (this != null && _panel != null) {
						var image = _panel.transform.FindChild ("Image").GetComponent<Image> ();
						if (image != null) {
							image.sprite = _ab;
						}
					}				
				});
			var button = _panel.GetComponent<Button> ();
			button.GetComponent<Button> ().onClick.AddListener (() => {
					if (clickCallback != null) {
						// Enemy ids always report true as the held flag; other characters report
						// their Has value.
						var hasCharacter = (enemyCharacterId.Contains (_character.characterId)) ? true : _character.Has;
						clickCallback (hasCharacter, _character.characterId, _skinEquipmentId);
					}
				});
		}

		public void OnClose () {
			this.gameObject.SetActive (false);
		}

		public List<int> GetAllCharacterID () {
			// Includes enemy ids whenever they were given icons.
			return new List<int> (contents.Keys);
		}

		public List<int> GetHasCharacterID () {
			// Copies the holder's contents as returned by Gets(true) and lists their keys.
			var newCharacterHolder = new Dictionary<int, Character> (GameManager.Instance.charactersHolder.Gets (true) as Dictionary<int, Character>);
			return new List<int> (newCharacterHolder.Keys);
		}


		[PacketDispatch (PacketConst.PK_DEBUG_EQUIPMENT_GET_SKIN_EQUIPMENT_IDS)]
		public PacketResult ReceiveSkinEquipmentIds (IMessage _msg) {
			// If the state is not OK or the key is missing, the skin table keeps its earlier
			// contents, but isWaiting is still set below.
			if (_msg.IsStateOK && _msg.MessageData.ContainsKey ("skin_equipment_ids")) {
				var ids = _msg.MessageData ["skin_equipment_ids"] as Dictionary<string, object>;
				if (ids != null) {
					if (characterSkinEquipmentIds != null) {
						characterSkinEquipmentIds.Clear ();
					}
					// Makes sure 205004 maps to 510232 even when the server leaves it out.
					if (!ids.ContainsKey ("205004")) {
						ids.Add ("205004", new List<object> () { 510232 });
					}

					foreach (var idBySkin in ids) {
						// Keys arrive as strings; "102006", for example, becomes 102006.
						var characterId = idBySkin.Key.ToInt ();
						var values = idBySkin.Value as List<object>;
						if (values != null && values.Count > 0) {
							if (!characterSkinEquipmentIds.ContainsKey (characterId)) {
								characterSkinEquipmentIds.Add (characterId, new List<int> ());
							}
							for (int i = 0; i < values.Count; i++) {
								var skinId = values [i].ToInt ();
								// A skin id repeated for the same character is added once.
								if (!characterSkinEquipmentIds [characterId].Contains (skinId)) {
									characterSkinEquipmentIds [characterId].Add (skinId);
								}
							}
						}
					}
				}
			}

			isWaiting = true;
			if (packetDispatchHandler != null) {
				// Unregistered after the reply, so Initialize must register the handler again
				// before any later request.
				Network.Instance.UnregisterPacketHandler (packetDispatchHandler);
				packetDispatchHandler = null;
			}
			return PacketResult.SUCCESS;
		}



	}
}
