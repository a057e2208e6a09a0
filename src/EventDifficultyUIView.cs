/*
 * Shows one difficulty entry of an event and, when pressed, opens its quest detail and sends a
 * request to the game server. SetUp must run before PressEventDetailButton. SetUp copies
 * dictionary values into fields, locks or unlocks the entry by comparing the player's level with
 * levelLimit, sets the badge icons and stars, and parses the restriction lists. The button handler
 * then uses those fields and the stored EventMain, with category choosing which detail call and
 * packet are used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Saga
{
	public class EventDifficultyUIView : MonoBehaviour
	{
		[SerializeField] private GameObject newIcon;
		[SerializeField] private GameObject clearIcon;
		[SerializeField] private GameObject lockIcon;

		[SerializeField] private StyledText textLock;
		[SerializeField] private StyledText textStamina;
		[SerializeField] private Transform difficultyGauge;

		[SerializeField] private Image staminaIconImage;
		[SerializeField] private Sprite staminaSprite;
		[SerializeField] private Sprite lockStaminaSprite;

		[SerializeField] private Sprite starSprite;
		[SerializeField] private Sprite lockStarSprite;

		[SerializeField] private Button entryButton;
		[SerializeField] private GameObject[] difficultyStars;

		#region Member
		private int eventId;
		private int moduleID;
		private int questId;
		private int category;
		private int difficulty;
		private int consumeStamina;
		/// <summary>
		/// Defaults to 1, so when the key is missing any player of level 1 or higher sees the entry
		/// as open.
		/// </summary>
		private int levelLimit = 1;
		private int badge;
		private List<int> genderRestrictionsList = new List<int>();
		private List<int> raceRestrictionsList = new List<int>();
		private List<int> typeRestrictionsList = new List<int>();
		private List<int> characterIdRestrictionsList = new List<int>();

		private EventMain main;
		#endregion

		public void SetUp(Dictionary<string, object> _eventData, EventMain _main)
        {
            // A null dictionary returns before anything changes, so fields, widgets and main keep
            // their earlier state.
            if (null == _eventData) { return; }

            // Each field is written only when its key is present, so an absent key keeps the value
            // from an earlier SetUp call or the initial value.
            if (_eventData.ContainsKey("event_id")) { eventId = _eventData["event_id"].ToInt(); }
            if (_eventData.ContainsKey("module_id")) { moduleID = _eventData["module_id"].ToInt(); }
            if (_eventData.ContainsKey("quest_id")) { questId = _eventData["quest_id"].ToInt(); }
            if (_eventData.ContainsKey("category")) { category = _eventData["category"].ToInt(); }
            if (_eventData.ContainsKey("difficulty")) { difficulty = _eventData["difficulty"].ToInt(); }
            if (_eventData.ContainsKey("stamina")) { consumeStamina = _eventData["stamina"].ToInt(); }
            if (_eventData.ContainsKey("level_limit")) { levelLimit = _eventData["level_limit"].ToInt(); }
            if (_eventData.ContainsKey("badge")) { badge = _eventData["badge"].ToInt(); }

            textStamina.text = consumeStamina.ToString();

			// All three icons are hidden first so a reused view drops icons from a previous entry;
			// a locked entry then shows only the lock icon, never a badge.
			lockIcon.SetActive(false);
			newIcon.SetActive(false);
			clearIcon.SetActive(false);

			if (GameManager.GetPlayer().level < levelLimit)            
			{
				// 未開放
                this.entryButton.interactable = false;
                staminaIconImage.sprite = lockStaminaSprite;
                textLock.text = string.Format(I18n.Instance.t("release_player_level", string.Empty), levelLimit);
				lockIcon.SetActive(true);
			}
			else
			{
				this.entryButton.interactable = true;
                staminaIconImage.sprite = staminaSprite;

                // Badge 2 shows the new icon and badge 1 the clear icon; any other value leaves
                // both hidden.
                if (badge == 2)
				{
					clearIcon.SetActive(false);
					newIcon.SetActive(true);
				}
				else if (badge == 1)
				{
					newIcon.SetActive(false);
					clearIcon.SetActive(true);
				}
			}
				
			// Null slots are skipped; each star takes the locked or normal sprite by the same
			// level check, and only the first `difficulty` stars stay active, e.g. difficulty 3
			// with five stars shows indices 0 to 2 and hides 3 and 4.
			for(int i = 0; i < difficultyStars.Length; i++)
			{
				GameObject star = difficultyStars[i];
				if(star != null)
				{
                    if (GameManager.GetPlayer().level < levelLimit)
                    {				
		                            star.GetComponent<Image>().sprite = lockStarSprite;	
                    }
					else
					{
						star.GetComponent<Image>().sprite = starSprite;
					}

                    		
					if(i < difficulty)
					{
						star.SetActive(true);
					}
					else
					{
						star.SetActive(false);
					}
				}
			}
						
			// A present key replaces the list with a new one built by converting each element with
			// ToInt, and a value that is not an IList makes the cast throw; a missing key empties
			// the current list instead.
			if (_eventData.ContainsKey("gender_restrictions_list")) {
				IList list = (IList)_eventData["gender_restrictions_list"];
				var sList = new List<int>();
				for (int i = 0; i < list.Count; i++) {
					sList.Add(list[i].ToInt());
				}
				this.genderRestrictionsList = sList;
			}else{
				this.genderRestrictionsList.Clear();
			}

			if (_eventData.ContainsKey("race_restrictions_list")) {
				IList list = (IList)_eventData["race_restrictions_list"];
				var sList = new List<int>();
				for (int i = 0; i < list.Count; i++) {
					sList.Add(list[i].ToInt());
				}
				this.raceRestrictionsList = sList;
			}else{
				this.raceRestrictionsList.Clear();
			}

			if (_eventData.ContainsKey("type_restrictions_list")) {
				IList list = (IList)_eventData["type_restrictions_list"];
				var sList = new List<int>();
				for (int i = 0; i < list.Count; i++) {
					sList.Add(list[i].ToInt());
				}
				this.typeRestrictionsList = sList;
			}else{
				this.typeRestrictionsList.Clear();
			}

			if (_eventData.ContainsKey("character_id_restrictions_list")) {
				IList list = (IList)_eventData["character_id_restrictions_list"];
				var sList = new List<int>();
				for (int i = 0; i < list.Count; i++) {
					sList.Add(list[i].ToInt());
				}
				this.characterIdRestrictionsList = sList;
			}else{
				this.characterIdRestrictionsList.Clear();
			}

			// Assigned last, so an exception while parsing the lists leaves main from the earlier
			// call.
			this.main = _main;
		}

		public void PressEventDetailButton()
		{
			// Loading and the sound run before the switch, so they happen even for category 0 or
			// unknown categories, which send nothing.
			LoadingManager.Instance.ShowLoading(1f);
			SoundPlayer.Instance.PlayButtonOK();

			switch(category)
			{	
				case 1:	// raid
					// This path puts moduleID where the quest id goes and passes no restriction
					// lists, then sends packet 5512 with moduleID as connect_battle_id.
					main.SetQuestDetail(eventId, moduleID, difficulty, consumeStamina, null, null, null, null);
					Network.Instance.GameServer.Send(PacketMessage.Create(5512, 
						new Dictionary<string, object>() {
                        {"event_id", eventId},
						{"connect_battle_id", moduleID},
						{"connect_battle_type", 0},
						{"difficulty", difficulty}}, 30));
					break;
				case 0:	// normal
					break;
				case 2:	// boss
				case 3:	// coop		
				case 5:	// sp bio			
					// These three categories share one path: questId and all four restriction
					// lists go to main, then packet 2802 carries moduleID as additional_id and
					// chapter 0.
					main.SetQuestDetail(eventId, questId, difficulty, consumeStamina, 
						this.genderRestrictionsList,
						this.raceRestrictionsList,
						this.typeRestrictionsList,
						this.characterIdRestrictionsList);
					Network.Instance.GameServer.Send(PacketMessage.Create(2802, 
						new Dictionary<string, object>() {
                        {"event_id", eventId},
						{"quest_id", questId},
						{"additional_id", moduleID},
						{"chapter_id", 0}}, 30));
					break;
				default:
					break;
			}
		}
    }
}
