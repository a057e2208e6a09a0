using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Saga.Characters;

namespace Saga
{
	/// <summary>
	/// The reveal screen of one gacha result, played by CharacterEffectionGacha for each result in
	/// turn: a character (type 4) appears as its model at the drawn star, anything else as its
	/// icon; the name, the stars and the new mark follow, and the screen waits for a tap.
	/// </summary>
	public class GachaEffectionUI : MonoBehaviour
	{
		[SerializeField]
		private GameObject goResultRoot;
		[SerializeField]
		private Text textName;
		[SerializeField]
		private Transform starsGrid;
		[SerializeField]
		private GameObject goNew;
		[SerializeField]
		private Transform iconEmitter;

		/// <summary>
		/// Yields until the result is shown and tapped away. _result holds "type", "id", "star",
		/// "is_new" and, for equipment, "sequence_id" as GachaUIView completes them.
		/// </summary>
		public IEnumerable Effect(CharacterEffection _effection, SimpleJSON.JSONNode _result)
		{
			int type = _result["type"].AsInt;
			int id = _result["id"].AsInt;
			int star = _result["star"].AsInt;

			goResultRoot.SetActive(false);
			foreach (Transform child in iconEmitter)
			{
				Destroy(child.gameObject);
			}

			if (type == CommonConst.CONTENT_TYPE_CHARACTER)
			{
				Character owned = GameManager.Instance.charactersHolder.Get(id, false);
				int initStar = owned != null ? owned.initStar : star;
				Character chara = Character.CreateFor3DModel(id, star, initStar);
				var isComplete = _effection.CreateCharacter(chara);
				while (!isComplete())
				{
					yield return null;
				}
				_effection.CharacterAnimation(CharacterConst.CharacterState.WIN);
				textName.text = chara.characterName;
			}
			else
			{
				// Items and equipment show no model.
				_effection.CharacterDispose(false);
				if (type == CommonConst.CONTENT_TYPE_EQUIPMENT)
				{
					Equipment equipment = GameManager.Instance.equipmentHolder.Get(_result["sequence_id"].AsInt);
					if (equipment == null)
					{
						equipment = Equipment.Create(new Dictionary<string, object>() { { "equipment_id", id }, { "star", star } });
					}
					EquipmentIcon icon = EquipmentHelper.CreateIcon(equipment, EquipmentIcon.DefineParts.SIMPLE_ICON, false);
					icon.transform.SetParent(iconEmitter, false);
					textName.text = equipment.itemName;
				}
				else
				{
					Item item = Item.Create(id, _result["amount"].AsInt);
					ItemIcon icon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.FRAME, false);
					icon.transform.SetParent(iconEmitter, false);
					textName.text = item.itemName;
				}
			}

			// Star slots above the drawn star are hidden.
			for (int i = 0; i < starsGrid.childCount; i++)
			{
				starsGrid.GetChild(i).gameObject.SetActive(i < star);
			}
			goNew.SetActive(_result["is_new"].AsBool);
			goResultRoot.SetActive(true);

			SoundPlayer.Instance.PlaySE(GachaUIView.RARITY_SSR <= star ? SoundPlayer.SE.GACHA_JINGLE03 : SoundPlayer.SE.GACHA_JINGLE01);
			yield return new WaitForSeconds(0.5f);

			// Holds the result until a touch ends, or the mouse button is released when there is
			// no touch.
			while (true)
			{
				if (0 < Input.touchCount)
				{
					if (Input.GetTouch(0).phase == TouchPhase.Ended)
					{
						break;
					}
				}
				else if (Input.GetMouseButtonUp(0))
				{
					break;
				}
				yield return null;
			}

			goResultRoot.SetActive(false);
		}
	}
}
