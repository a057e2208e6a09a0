/*
 * Buffers conversion results from server messages and later shows each one as a
 * ConvertResourcePopup. RecieveConvertList parses the "convert" array, drops ABNORMAL_SEED entries
 * and merges entries with the same before/after type and id by summing after_amount, then queues
 * the merged nodes. ShowConvertList drains the queue into PopupManager under the UI root, and Kill
 * empties it.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Saga {
	/// <summary>
	/// 変換結果の通知タイミングを管理するクラス.
	/// </summary>
	public class ConvertResourceInfo : GameManager.IStateChange {
		Queue<JSONNode> convertList = new Queue<JSONNode>();

		public void Initialize(){}

		public void Kill() {
			ClearConvertList();
		}

		/// <summary>
		/// ConvertResourcePopupを表示する
		/// </summary>
		public void RecieveConvertList(IMessage _msg)
		{
			// データの取得
			if(_msg.MessageData.ContainsKey("convert")){
				JSONNode convert = JSON.Parse(_msg.MessageData["convert"].ToString());

				// 同一変換の件数集計
				Dictionary<string, JSONNode> addList = new Dictionary<string, JSONNode>();
				for(int i = 0, cnt = convert.Count; i < cnt; i++){
					JSONNode node = convert[i];

					// 異象の種（カラクリ）は表示なし
					if ( node["before_type"].AsInt != (int)QuestConst.DropType.ABNORMAL_SEED ) {
						// Example: before_type 3, before_id 10, after_type 4, after_id 20 give the
						// key "3,10,4,20"; two such nodes with after_amount 2 and 5 become one
						// with 7.
						string group = node["before_type"] + "," + node["before_id"] + "," + node["after_type"] + "," + node["after_id"];
						if (addList.ContainsKey(group)){
							// ベース側の件数を加算
							int amount = addList[group]["after_amount"].AsInt;
							amount += node["after_amount"].AsInt;
							// Rewrites after_amount on the first node of the group in place,
							// stored as a string.
							addList[group]["after_amount"] = amount.ToString();
						} else {
							// ベースに追加
							addList.Add(group, node);
						}
					}
				}
			
				// JSONNodeをConvertResourcePopup向けのキューに変換
				foreach(KeyValuePair<string, JSONNode> entry in addList){
					this.convertList.Enqueue(entry.Value);
				}
				addList.Clear();
			}
		}

		/** 表示処理（暫定的処理）*/
		public void ShowConvertList() {
			// 検索基点選択
			GameObject UIRoot = GameObject.Find ("UIRoot/UIPopupRoot");
			// Falls back to the top UIRoot; if neither object exists, the queue is left untouched
			// for a later call.
			if (UIRoot == null) {
				UIRoot = GameObject.Find ("UIRoot");
			}
			// ConvertResourcePopupの表示（通常のPopupと発動タイミングを合わせるためPopupManagerに追加する）
			if (UIRoot != null) {
				while (this.convertList.Count > 0){
					// Declared inside the loop, so each queued lambda captures its own entry.
					JSONNode convertItem = this.convertList.Dequeue();
					PopupManager.Instance.AddImmediately(() => {
						return ConvertResourcePopup.Show(
							convertItem["before_type"].AsInt, convertItem["before_id"].AsInt,
							convertItem["after_type"].AsInt, convertItem["after_id"].AsInt, convertItem["after_amount"].AsInt,
							UIRoot.transform, null).gameObject;
					});
				}
			}
		}

		/** キューの中身を空にする */
		public void ClearConvertList() {
			this.convertList.Clear();
		}
	}
}
