/*
 * Builds the list of quests where a given orb can be obtained. Initialize destroys the rows from
 * an earlier call, waits for the quest map holder to finish initializing, then calls
 * CreateQuestList. CreateQuestList asks the item holder for the orb's quest entries and clones the
 * hidden template row once per entry under listParent, keeping each clone in createdItems so the
 * next call can remove it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
    public class HowToGet : MonoBehaviour {
        [SerializeField]
        private OrbHowToGetObjectParts originalParts;
        private List<GameObject> createdItems = new List<GameObject>();

        [SerializeField]
        private Transform listParent;
        [SerializeField]
        private Text textNoQuest;

        private const string MAP_SYMBOL_PATH = "Additional/Images/icon_quest_001";
        
        private void Awake() {
            // The template stays inactive so that only its clones are seen; each clone is
            // activated on its own after it is created.
            originalParts.gameObject.SetActive(false);
        }
        
        public IEnumerator Initialize(int _itemId) {
            this.textNoQuest.text = I18n.Instance.t("message_no_getable_place", string.Empty);
            this.textNoQuest.gameObject.SetActive(false);

            SessionBase.EventHandler packetDispatchHandler = Network.Instance.GetPacketHandler(this);
            Network.Instance.RegisterPacketHandler(packetDispatchHandler);
            
            // リストのアイテムを全て削除
            for(int i = 0; i < createdItems.Count; ++i) {
                Destroy(createdItems[i]);
            }
            createdItems.Clear();
            
            if (!GameManager.Instance.questMapHolder.IsInitialized()) {
                GameManager.Instance.questMapHolder.Initialize();
                // The holder is polled one frame at a time, so Initialize has to be run as a
                // coroutine for this wait to work.
                while( !(GameManager.Instance.questMapHolder.IsInitialized()) ) {
                    yield return null;
                } 
            }

            CreateQuestList(_itemId);

            Network.Instance.UnregisterPacketHandler(packetDispatchHandler);

            yield return null;
        }
        
        public void CreateQuestList(int _orbId) {
            GameManager.Instance.itemHolder.GetOrbHowToData(_orbId,(_list,_flag) => {
                if (_flag) {
                    var maps = GameManager.Instance.questMapHolder.GetQuestMaps();

                    for(int i = 0; i < _list.Count; ++i) {
                        OrbHowToGetObjectParts obj = Instantiate(originalParts);
                        // Passing false keeps the clone's local layout values rather than
                        // preserving its world position under the new parent.
                        obj.transform.SetParent(listParent, false);
                        obj.gameObject.SetActive(true);
                        createdItems.Add(obj.gameObject);

                        // The first argument is true when the player's current quest id is at
                        // least the entry's quest id; for example, current 40 and entry 35 gives
                        // true.
                        obj.Initialize((maps.GetCurrentQuestId() >= _list[i].questId), _list[i].questId, _list[i].chapterId, _list[i].questIconId,
                            string.Format(I18n.Instance.t("the_chapter", string.Empty), _list[i].chapterId.ToString()),
                            I18n.Instance.t("title_" + _list[i].questId.ToString(), "quest_data"));
                    }

                    // This line runs only when data was found. When the orb has no entry (_flag
                    // false), no rows are made and the label keeps the hidden state set in
                    // Initialize.
                    this.textNoQuest.gameObject.SetActive(_list.Count == 0);
                }
            });
        }
    }
}
