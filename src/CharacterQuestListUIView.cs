/*
 * Builds the scrolling list of character quests, in either normal or locked mode.
 * InitializeCoroutine loads two background sprites from asset bundles, yielding each frame until
 * their callbacks fire, and then asks questMapHolder for quest ids. The id callback refills the
 * shared questMapHolder.CharacterQuests list with one sorted CharacterQuestData per character.
 * Each entry is flagged new against ids saved in EncryptedPlayerPrefs, and InfiniteScroll is sized
 * at two entries per row. The action given to InitializeCoroutine runs after the panels are built
 * or updated. UpdateCharacterQuestList refreshes the same list in place when the scroll already
 * exists.
 */
using System;
using Frog.AssetBundles;
using MiniJSON;
using Saga.Characters;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using uTools;

namespace Saga
{
	public class CharacterQuestListUIView : MonoBehaviour
	{
        [SerializeField]
        private QuestMapMain main;

        [SerializeField]
        private Image bg;

        [SerializeField]
        private CharacterQuestListPanelUIView panelBase;

        [SerializeField]
        private Transform trnContents;

        [SerializeField]
        private uTweener BgCharactersTweener;

        /// <summary>
        /// Records each asset path requested here and is emptied in OnDestroy.
        /// </summary>
        List<string> loadList = new List<string>();

        [SerializeField]
        private GameObject questTitle;

        [SerializeField]
        private GameObject questTab;

        [SerializeField]
        private GameObject superKey;

        [SerializeField]
        private LockedQuestKeyIcon superKeyIcon;

        bool isLockedQuest = false;
		
		bool isInitialized;
		/// <summary>
		/// CreatePanels and UpdatePanels invoke this without a null check, so InitializeCoroutine
		/// must store it before any id callback arrives.
		/// </summary>
		Action action;
		public IEnumerator InitializeCoroutine(Action _action, bool _isLockedQuest = false)
		{
            isLockedQuest = _isLockedQuest;
			// Set before loading starts, so IsInitialized reports true while the sprites and ids
			// are still loading.
			isInitialized = true;
			action = _action;

            string spritePath = "Additional/Images/Backgrounds/bg_1009";
            if (ResourceManager.Instance.IsExist(spritePath))
            {
                //比較的重めなアセットをRESOURCESに置きたくないので存在しない場合はスルーシマス
                if (ResourceManager.Instance.GetLoadingState(spritePath) != AssetBundleManager.LoadingState.LOADED)
                {
                    //背景
                    loadList.Add(spritePath);
                    // The lambda captures this flag, and the loop below yields one frame at a time
                    // until the callback sets it.
                    bool spriteLoaded = false;
                    ResourceManager.Instance.GetAssetBundle(spritePath, AssetType.SPRITE, false, (_res) =>
                    {
                        spriteLoaded = true;
                    });
                    while (spriteLoaded == false)
                    {
                        yield return null;
                    }
                }
                // Runs whether the bundle was just loaded or was already loaded.
                bg.sprite = ResourceManager.Instance.Fetch<Sprite>(spritePath);
            }

            //キャラクター画像
            string charactersSpritePath = "Additional/Images/Quest/img_chara_quest";
            if (ResourceManager.Instance.IsExist(charactersSpritePath))
            {
                loadList.Add(charactersSpritePath);
                bool spriteLoaded = false;
                ResourceManager.Instance.GetAssetBundle(charactersSpritePath, AssetType.SPRITE, false, (_res) =>
                {
                    // If the view was destroyed before the callback fires, the callback returns
                    // without touching it.
                    if (this == null || BgCharactersTweener == null) return;
                    Image bgCharacters = BgCharactersTweener.GetComponent<Image>();
                    bgCharacters.sprite = ResourceManager.Instance.Fetch<Sprite>(charactersSpritePath);
                    spriteLoaded = true;
                });
                while (spriteLoaded == false)
                {
                    yield return null;
                }
            }

            // The scroll offset is captured before the list is rebuilt and restored after the
            // holder finishes, so the user's position is kept.
            Vector2 scrollPos = trnContents.GetComponent<RectTransform>().anchoredPosition;
            if(_isLockedQuest == false)
            {
                GameManager.Instance.questMapHolder.GetCharacterQuestIds(CreateCharacterQuestPanels);
            }
            else
            {
                GameManager.Instance.questMapHolder.GetLockedQuestIds(CreateLockedQuestPanels);
            }

            // Waits on the holder's waiting flag rather than on the callback itself.
            while(GameManager.Instance.questMapHolder.waiting == true)
            {
                yield return null;
            }
            trnContents.GetComponent<RectTransform>().anchoredPosition = scrollPos;
        }

        private void CreateLockedQuestPanels(LockedQuestListDatas _lockedQuestListDatas)
        {
            // The super key icon is created only once. Later calls only refresh its amount text.
            if(superKeyIcon.emitter.childCount == 0)
            {
                var item = Item.Create(_lockedQuestListDatas.superKeyId, _lockedQuestListDatas.superKeyAmount);
                var itemIcon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.NONE);
                itemIcon.transform.SetParent(superKeyIcon.emitter, false);
                itemIcon.ChangeScale(0.7f);
            }
            superKeyIcon.amount.text = _lockedQuestListDatas.superKeyAmount.ToString();

            var lockedQuestListData = _lockedQuestListDatas.lockedQuestListData;
            List<Character> characters = new List<Character>();
            // Characters come from the dictionary keys and are put in CharacterSort.Default order.
            var characterIds = lockedQuestListData.Keys;
            foreach (int characterId in characterIds)
            {
                characters.Add(GameManager.Instance.charactersHolder.Get(characterId));
            }
            characters.Sort(HorizonScrollCharacters.CharacterSort.Default);

            var ids = new List<int>();
            // Saved ids are the characters already seen, and any id missing from them is flagged
            // new and appended. For example, saved [3,7] and characters 3 and 5 mark 5 as new and
            // save [3,7,5].
            if (EncryptedPlayerPrefs.HasKey("character_quest_ids"))
            {
                var json = EncryptedPlayerPrefs.GetString("character_quest_ids", string.Empty);
                var obj = Json.Deserialize(json) as List<object>;
                if (obj != null)
                {
                    foreach (var _id in obj)
                    {
                        ids.Add(_id.ToInt());
                    }
                }
            }

            // Normal and locked lists share this one list, so each build replaces the other's
            // entries.
            if (GameManager.Instance.questMapHolder.CharacterQuests == null)
            {
                GameManager.Instance.questMapHolder.CharacterQuests = new List<CharacterQuestData>();
            }
            GameManager.Instance.questMapHolder.CharacterQuests.Clear();

            for (int i = 0; i < characters.Count; ++i)
            {
                int characterId = characters[i].characterId;
                if(lockedQuestListData.ContainsKey(characterId) == false)
                {
                    continue;
                }

                var questData = new CharacterQuestData();
                var isNew = !ids.Contains(characters[i].characterId);
                if (isNew)
                {
                    ids.Add(characters[i].characterId);
                }
                questData.isNew = isNew;
                questData.characterId = characters[i].characterId;
                questData.isLockedQuest = true;
                questData.lockedQuestData = lockedQuestListData[characterId];
                questData.main = main;

                GameManager.Instance.questMapHolder.CharacterQuests.Add(questData);
            }

            // Nothing is written when there are no ids.
            if (ids.Count > 0)
            {
                EncryptedPlayerPrefs.SetString("character_quest_ids", Json.Serialize(ids));
                EncryptedPlayerPrefs.Save();
            }

            CreatePanels();
        }

        /// <summary>
        /// Does the same as the locked build but with no super key and no lockedQuestData. It
        /// leaves panel creation to its callers.
        /// </summary>
        private void CreateCharacterQuestList(List<int> _characterIds)
        {
            List<Character> characters = new List<Character>();
            for (int i = 0; i < _characterIds.Count; ++i)
            {
                characters.Add(GameManager.Instance.charactersHolder.Get(_characterIds[i]));
            }
            characters.Sort(HorizonScrollCharacters.CharacterSort.Default);

            var ids = new List<int>();
            if (EncryptedPlayerPrefs.HasKey("character_quest_ids"))
            {
                var json = EncryptedPlayerPrefs.GetString("character_quest_ids", string.Empty);
                var obj = Json.Deserialize(json) as List<object>;
                if (obj != null)
                {
                    foreach (var _id in obj)
                    {
                        ids.Add(_id.ToInt());
                    }
                }
            }

            if (GameManager.Instance.questMapHolder.CharacterQuests == null)
            {
                GameManager.Instance.questMapHolder.CharacterQuests = new List<CharacterQuestData>();
            }
            GameManager.Instance.questMapHolder.CharacterQuests.Clear();

            for (int i = 0; i < characters.Count; ++i)
            {
                var questData = new CharacterQuestData();
                var isNew = !ids.Contains(characters[i].characterId);
                if (isNew)
                {
                    ids.Add(characters[i].characterId);
                }
                questData.isNew = isNew;
                questData.characterId = characters[i].characterId;
                questData.isLockedQuest = false;
                questData.lockedQuestData = null;
                questData.main = main;

                GameManager.Instance.questMapHolder.CharacterQuests.Add(questData);
            }

            if (ids.Count > 0)
            {
                EncryptedPlayerPrefs.SetString("character_quest_ids", Json.Serialize(ids));
                EncryptedPlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Initial build, which creates the scroll from scratch.
        /// </summary>
        private void CreateCharacterQuestPanels(List<int> _characterIds)
        {
            CreateCharacterQuestList(_characterIds);
            CreatePanels();
        }

        /// <summary>
        /// Re-requests the ids and updates the existing scroll rather than recreating it.
        /// </summary>
        public void UpdateCharacterQuestList()
        {
            GameManager.Instance.questMapHolder.GetCharacterQuestIds(UpdateCharacterQuestPanels);
        }

        private void UpdateCharacterQuestPanels(List<int> _characterIds)
        {
            CreateCharacterQuestList(_characterIds);
            UpdatePanels();
        }

        private void CreatePanels()
        {
            // Two entries fill one row, so 5 quests give ceil(2.5) = 3 rows and 0 quests give 0
            // rows.
            int count = Mathf.CeilToInt(GameManager.Instance.questMapHolder.CharacterQuests.Count / 2f);
            if (count < 0)
            {
                count = 0;
            }
            InfiniteScroll infinite = trnContents.GetComponent<InfiniteScroll>();
            // A scroll that is already set up is reset before Initialize so old rows are dropped.
            if (infinite.isInitialized)
            {
                infinite.ResetData();
            }
            infinite.Initialize(count, 0);
            action();
        }

        /// <summary>
        /// Updates rows in place when the scroll exists, and otherwise falls back to a full build.
        /// </summary>
        private void UpdatePanels()
        {
            InfiniteScroll infinite = trnContents.GetComponent<InfiniteScroll>();
            if (infinite.isInitialized)
            {
                infinite.UpdateItems();
                action();
            }
            else
            {
                CreatePanels();
            }
        }

        /// <summary>
        /// Restarts the background character tween from its start every time the view is enabled.
        /// </summary>
        void OnEnable()
        {
            BgCharactersTweener.ResetToBeginning();
            BgCharactersTweener.PlayForward();
        }

        public bool IsInitialized()
		{
			return isInitialized;
		}

        /// <summary>
        /// The plain title shows when locked quests are unavailable. The tab and super key show
        /// when they are available.
        /// </summary>
        public void SetLockedQuestUI(bool _isLockedQuestAvailable)
        {
            questTitle.SetActive(!_isLockedQuestAvailable);
            questTab.SetActive(_isLockedQuestAvailable);
            superKey.SetActive(_isLockedQuestAvailable);
        }

        public void PressHelpButton()
        {
            SoundPlayer.Instance.PlayButtonOK();

            // Opens a 980 by 660 help popup and returns without loading help if it could not be
            // shown.
            var infoPopup = InformationPopup.Show(980, 660);
            if (infoPopup == null) return;
            infoPopup.LoadRequestHelp("character_quest");
        }

        /// <summary>
        /// Drops the background sprite reference and the recorded paths when the view is destroyed.
        /// </summary>
        void OnDestroy()
        {
            if (this.bg != null) this.bg.sprite = null;
            this.loadList.Clear();
        }
    }
}
