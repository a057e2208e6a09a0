/*
 * Shows a message and one purchase item row per entry of a list of dictionaries. The text is set
 * at once. When the row prefab exists, it is loaded, one template instance is made, one clone per
 * valid entry is placed under the list content, and the template is then destroyed. When the
 * prefab does not exist, only the message is shown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	public class ItemListUIView : MonoBehaviour
	{
        const string PREFAB_NAME = "Additional/UI/Purchase/UIPurchaseItem";

		[SerializeField]
		private StyledText textMessage;

        [SerializeField]
        private Transform itemListContent;

        public void Initialize(string _textMessage, List<object> _itemList)
        {
            // テキスト設定.
            textMessage.text = _textMessage;

            // ローカライズされているか.
            if (Singleton<ResourceManager>.Instance.IsExist(PREFAB_NAME)){
                Singleton<ResourceManager>.Instance.GetAssetBundle(PREFAB_NAME, AssetType.COMMON, true, (UnityEngine.Object _ab) => {
                    // チェック.
                    if (this == null) { return; }
                    if (itemListContent == null) { return; }

                    // 取得したプレハブを元に生成.
                    GameObject prefab = null;
                    // Template instance used only for cloning; it is never parented to the list
                    // and is destroyed after the loop.
                    prefab = (GameObject)Instantiate(Singleton<ResourceManager>.Instance.Fetch(PREFAB_NAME));
                    if (prefab != null) {
                        for (int i = 0; i < _itemList.Count; i++){
                            // データ内容取得.
                            Dictionary<string, object> data = _itemList[i] as Dictionary<string, object>;
                            // Entries that are not string-keyed dictionaries are skipped silently.
                            if (data == null) { continue; }

                            // 生成.
                            GameObject go = Instantiate(prefab);
                            if (go != null) {

                                // 親子関係を結ぶ
                                go.transform.SetParent(itemListContent, false);

                                UIPurchaseItem uiPurchaseType = go.GetComponent<UIPurchaseItem>();
                                if (uiPurchaseType != null){
                                    // These three keys are required; a missing one throws
                                    // KeyNotFoundException and stops the remaining rows.
                                    int   content_type   = data["content_type"].ToInt();
                                    int   content_id     = data["content_id"].ToInt();
                                    int   content_amount = data["content_amount"].ToInt();
                                    // Optional keys default to 0; for example {content_type 1,
                                    // content_id 10, content_amount 3} gives equipment_type 0 and
                                    // star 0.
                                    int   equipment_type = 0;
                                    if (data.ContainsKey("equipment_type")){
                                        equipment_type = data["equipment_type"].ToInt();
                                    }
                                    int   star           = 0;
                                    if (data.ContainsKey("star")){
                                        star = data["star"].ToInt();
                                    }

                                    // 表示.
                                    uiPurchaseType.Initialize(content_type, content_id, content_amount,equipment_type, star, false);
                                }
                            }
                        }
                            
                        // Removes the template, so only the clones remain in the scene.
                        Destroy(prefab);
                    }
                }, false);
            }
        }
	}
}
