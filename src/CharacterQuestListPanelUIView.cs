/*
 * Fills one entry of the character quest list from a CharacterQuestData. It sets the character's
 * name and an icon tinted by whether the character is owned. A normal quest then shows an
 * evolution-item count and gauge, and a locked quest shows the key items it needs. Initialize must
 * run before OnTap, because it stores the QuestMapMain and Character that the tap handler forwards
 * to. The panel can be initialized again in place, since old child icons are destroyed before new
 * ones are added.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class CharacterQuestListPanelUIView : MonoBehaviour
	{
		[SerializeField] Text textCharacterName;
		[SerializeField] Text textAmount;
		[SerializeField] Transform trnIcon;
		[SerializeField] Transform trnIconSoul;
		[SerializeField] RectTransform rectGauge;
		[SerializeField] GameObject gauge;
		[SerializeField] GameObject goNew;
		[SerializeField] GameObject goNewGlobal;

        [SerializeField]
        private GameObject lockedQuestKey;

        [SerializeField]
        private LockedQuestKeyIcon[] keyIcons;

		private CharacterRawIcon icon;
		public Character character;
        private bool isLockedQuestPanel = false;
        private QuestMapMain main;

		public void Initialize(CharacterQuestData _questData)
		{
            main = _questData.main;
			character = GameManager.Instance.charactersHolder.Get(_questData.characterId);

			textCharacterName.text = character.characterName;
            isLockedQuestPanel = _questData.isLockedQuest;

            // Clears icons from an earlier Initialize so a reused panel ends up with a single
            // character icon.
            foreach(Transform child in trnIcon)
            {
                GameObject.Destroy(child.gameObject);
            }

            CharacterRawIcon characterIcon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.BASIC_ICON);
            // An owned character is drawn gray and an unowned one black.
            characterIcon.SetIconColor((character.Has) ? CharacterRawIcon.IconColors.GRAY : CharacterRawIcon.IconColors.BLACK);
            
			characterIcon.transform.SetParent(trnIcon, false);
			int needAmount = character.GetNeedEvolutionItemAmount();
			// Locked panels hide the gauge and the amount text. The key marker is toggled only
			// when it is assigned.
			gauge.SetActive(!isLockedQuestPanel);
            textAmount.gameObject.SetActive(!isLockedQuestPanel);
            if(lockedQuestKey != null)
            {
                lockedQuestKey.SetActive(isLockedQuestPanel);
            }

            // The soul icon is hidden first and shown again only by the normal branch, so locked
            // panels keep it hidden.
            trnIconSoul.gameObject.SetActive(false);
            if (!isLockedQuestPanel)
            {
                foreach (Transform child in trnIconSoul)
                {
                    GameObject.Destroy(child.gameObject);
                }

                var item = GameManager.Instance.itemHolder.Get(Character.GetEvolutionItemId(character.characterId));
                int hasAmount = item.amount;
                // A need of zero or less prints "-", so holding 5 with a need of 0 shows "5/-".
                textAmount.text = string.Format("{0}/{1}", hasAmount.ToString(), (needAmount > 0) ? needAmount.ToString() : "-");

                var itemIcon = ItemHelper.CreateIcon(item);
                itemIcon.transform.SetParent(trnIconSoul, false);
                trnIconSoul.gameObject.SetActive(true);
                float max = 110f;
                // The gauge width is 110 times held/needed, capped at 1. For example, 30 of 60
                // gives 55, 80 of 60 gives 110, and a need of 0 draws the full 110.
                rectGauge.sizeDelta = (needAmount > 0) ? new Vector2(max * Mathf.Min((float)hasAmount / (float)needAmount, 1f), rectGauge.sizeDelta.y) : new Vector2(max * 1f, rectGauge.sizeDelta.y);
            }
            else
            {
                if (_questData.lockedQuestData != null)
                {
                    // Slot 0 shows the special key and every later slot shows the normal key, so
                    // with two slots the first is special and the second normal.
                    for(int i = 0; i < keyIcons.Length; ++i)
                    {
                        int contentId = 0;
                        int keyAmount = 0;
                        if (i == 0)
                        {
                            contentId = _questData.lockedQuestData.specialKeyContentId;
                            keyAmount = _questData.lockedQuestData.specialKeyAmount;
                        }
                        else
                        {
                            contentId = _questData.lockedQuestData.normalKeyContentId;
                            keyAmount = _questData.lockedQuestData.normalKeyAmount;
                        }
                        
                        foreach(Transform child in keyIcons[i].emitter)
                        {
                            GameObject.Destroy(child.gameObject);
                        }

                        // The Item is built from the content id and amount only so that an icon
                        // can be drawn for it.
                        var item = Item.Create(contentId, keyAmount);
                        var itemIcon = ItemHelper.CreateIcon(item);
                        itemIcon.transform.SetParent(keyIcons[i].emitter, false);
                        itemIcon.ChangeScale(0.8f);
                        keyIcons[i].amount.text = keyAmount.ToString();
                    }
                }
            }

            SetNew(_questData.isNew);
		}


		/// <summary>
		/// Shows at most one badge: goNew when the language is Japanese, goNewGlobal otherwise, and
		/// neither when the entry is not new.
		/// </summary>
		void SetNew(bool _new)
		{

			if (_new == false)
			{
				goNew.SetActive(false);
				goNewGlobal.SetActive(false);
				return;
			}
			
			if (I18n.Instance.isJapanese)
			{
				goNew.SetActive(true);
				goNewGlobal.SetActive(false);
			}
			else
			{
				goNew.SetActive(false);
				goNewGlobal.SetActive(true);
			}
		}


		//Button Callbacks
		public void OnTap()
		{
			
			// When main is missing, the loading overlay is hidden again at once. Otherwise it
			// stays shown while the quest screen opens.
			LoadingManager.Instance.ShowLoading(1f);

			SoundPlayer.Instance.PlayButtonOK();

			if (main == null)
			{
				LoadingManager.Instance.HideLoading();
				return;
			}

            // A normal entry opens the character's quest by Character. A locked entry opens the
            // difficulty list by character id.
            if(isLockedQuestPanel == false)
            {
                main.ShowCharacterQuest(character);
            }
            else
            {
                main.ShowLockedQuestDifficultyList(character.characterId);
            }
		}
	}
}
