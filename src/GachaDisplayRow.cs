/*
 * Fills one row of the gacha display scroll with up to COLUMN_COUNT icons. UpdateItem stops
 * running coroutines, destroys the row's children, and starts CreateIcons at the row's first
 * content index. CreateIcons handles one index at a time. Each character or equipment icon is
 * built in a coroutine that waits for loading, scales the icon, parents it to the row, and adds
 * optional New, Limited or RateUp badges. Only then does its callback move on to the next index,
 * so icons appear in index order.
 */
using System.Collections;
using System.Collections.Generic;
using Saga.InfiniteScrolls;
using SimpleJSON;
using UnityEngine;

namespace Saga {
    public class GachaDisplayRow : UnityEngine.EventSystems.UIBehaviour, InfiniteScrolls.Item {
		//-------------------------
		// Inspectors
		//-------------------------
		[SerializeField] GachaDisplay display;

		//-------------------------
		// publics
		//-------------------------
		public void UpdateItem(int count) {
			// Stopping coroutines halts a chain left over from the previous row number, which
			// would otherwise keep adding icons after the row is reassigned.
			StopAllCoroutines();
			// 子要素をクリア
			foreach(Transform child in transform) {
				Destroy(child.gameObject);
			}
            
			// コンテンツ追加
			var index = display.CountToIndex(count, 0);
			// For example, row 3 covers indexes 18 through 23.
			CreateIcons(index, index + GachaDisplay.COLUMN_COUNT - 1);
		}
        
		//---------------------------------------
		// privates
		//---------------------------------------
		/// <summary>
		/// 再帰的にコンテナ生成
		/// </summary>
		/// <param name="index"></param>
		/// <param name="maxIndex"></param>
		void CreateIcons(int index, int maxIndex) {
			
			// Ends the chain at the row's last column or past the last content; for example, with
			// 20 contents the fourth row stops after index 19.
			if(maxIndex < index || display.gachaModel.displayContents.Count <= index) {
				return;
			}

			var dc = display.gachaModel.displayContents[index];
			//アイコン生成
			var callBak = new System.Action(() => CreateIcons(index + 1, maxIndex));
			switch(dc.contentType) {
				case 4:
					// Content type 4 is looked up in charactersMaster by contentId.
					JSONNode charaJson = display.gachaModel.charactersMaster[dc.contentId];
					var chara = Character.Create(new Dictionary<string, object>(){
						{"character_id", charaJson["character_id"].AsInt},
						{"star", charaJson["star"].AsInt},
						{"type", charaJson["type"].AsInt}
					});
					StartCoroutine(CreateCharacterIconCroutine(chara, dc, callBak));
					break;
				case 8:
					// Content type 8 is looked up in equipmentsMaster; the master's "skill_id" is
					// passed on as "auto_skill_id".
					JSONNode equipJson = display.gachaModel.equipmentsMaster[dc.contentId];
					var equipment = Equipment.Create(new Dictionary<string, object>(){
						{"equipment_id", equipJson["equipment_id"].AsInt},
						{"star", equipJson["star"].AsInt},
						{"auto_skill_id", equipJson["skill_id"].AsInt}
					}, null);
					StartCoroutine(CreateEquipmentIconCroutine(equipment, dc, callBak));
					break;
				// Type 3 and unlisted types get no icon and move on to the next content.
				case 3:
				default:
					callBak();
					break;
			}
		}

		IEnumerator CreateCharacterIconCroutine(Character _chara, GachaModel.DisplayContent _displayContent, System.Action _callback) {
			var charaIcon = CharacterHelper.CreateIcon(_chara, CharacterRawIcon.DefineParts.SIMPLE_ICON);
			while(charaIcon.isLoading) {
				yield return null;
			}
			charaIcon.ChangeScale(1.2f);
			charaIcon.transform.SetParent(transform, false);
			// Stepping through the enumerable drives the badge loading frame by frame, so the
			// callback fires only after the badges are attached.
			foreach(var step in AddGachaIcons(charaIcon.transform, _displayContent)) {
				yield return null;
			}
			if(_callback != null) _callback();
		}
        
		IEnumerator CreateEquipmentIconCroutine(Equipment _equipment, GachaModel.DisplayContent _displayContent, System.Action _callback) {
			var equipmentIcon = EquipmentHelper.CreateIcon(_equipment, EquipmentIcon.DefineParts.SIMPLE_ICON, false);
			while(equipmentIcon.isLoading) {
				yield return null;
			}
			equipmentIcon.ChangeScale(1.2f);
			equipmentIcon.transform.SetParent(transform, false);
			foreach(var step in AddGachaIcons(equipmentIcon.transform, _displayContent)) {
				yield return null;
			}
			if(_callback != null) _callback();
		}

		IEnumerable AddGachaIcons(Transform _parent, GachaModel.DisplayContent _displayContent) {
			// Contents with no badge to show add nothing and return at once.
			if(!(_displayContent.IsAddIcon()))	yield break;
			var loadOp = Resources.LoadAsync("Gacha/GachaIcons");
			while(!loadOp.isDone) {
				yield return null;
			}
			var prefab = loadOp.asset as GameObject;
			var go = Instantiate(prefab) as GameObject;
			if(_displayContent.isNew) {
				// Each badge is a child of the GachaIcons prefab that is looked up by name and
				// switched on to match its flag.
				go.transform.Find("New").gameObject.SetActive(true);
			}
			if(_displayContent.isLimitedTime) {
				go.transform.Find("Limited").gameObject.SetActive(true);
			}
			if(_displayContent.isRateUp) {
				go.transform.Find("RateUp").gameObject.SetActive(true);
			}
            
			go.transform.SetParent(_parent, false);
		}
	}
}
