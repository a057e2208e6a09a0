/*
 * Runs the rental screen, where the player lends characters out in up to two slots. Show registers
 * this component's packet handler and asks the server for the slot settings, and the reply
 * rebuilds every slot node from scratch. Register, unset and reward each show the loading overlay
 * and send a packet; the matching PacketDispatch handler reports errors or refreshes the settings,
 * which rebuilds the slots again. Slot numbers sent to the server are 1-based. Hide unregisters
 * the handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Saga{

public class RentalMain : MonoBehaviour {
	/// <summary>
	/// Null while not registered; the null check in Show stops repeated Show calls from registering
	/// twice, and Hide clears it.
	/// </summary>
	private SessionBase.EventHandler packetDispatchHandler;

	[SerializeField] private UnityEngine.UI.Text title;
	[SerializeField] private Transform contents;
	[SerializeField] private Sprite spriteDisableButton;
	[SerializeField] private Sprite spriteCancelButton;
	[SerializeField] private FriendListUIView friendList;

	/// <summary>
	/// Slots drawn every time; those at or past registration_max are drawn as locked.
	/// </summary>
	private const int MAX_RENTAL = 2;

	/// <summary>
	/// Character whose unset request is in flight; ReceivedRentalUnSet shows it in the confirmation
	/// popup and clears it in that popup's callback.
	/// </summary>
	private Character unsetCharacter;
	private int resiveSortIndex;
	
	/// <summary>
	/// Filled asynchronously by Start or SetContent, so it can still be null when the first slots
	/// are drawn.
	/// </summary>
	private Sprite medalSprite;

	private void Start()
	{
		string atlasPath = "Additional/Images/icon_medal_000";
		string atlasName = "icon_medal_000";
		Singleton<ResourceManager>.Instance.GetAssetBundle(atlasPath, AssetType.SPRITESHEET, true,
		                                                   _paths => {
			Object[] spritesheets = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(atlasPath, atlasName);
			// Picks the sub-sprite named icon_5_5009 out of the loaded sprite sheet.
			medalSprite = System.Array.Find<Object>(spritesheets, res => res.name == "icon_5_5009") as Sprite;

			spritesheets = null;
		});
	}
	
	/// << Common function >> ///
	//-------------------------------------------------------
	/// <summary>
	/// 表示
	/// </summary>
	public void Show() {
		SoundPlayer.Instance.PlayButtonOK();
		gameObject.SetActive( true );

		// パケットハンドラ登録
		if(packetDispatchHandler == null){
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler( packetDispatchHandler );
		}
		
		// The slot UI is built only when the server reply reaches ReceivedRentalSettingCharacters.
		RentalSettingCharacters();
	}
	
	/// <summary>
	/// 非表示
	/// </summary>
	public void Hide() {
		// パケットハンドラ解除
		if(packetDispatchHandler != null){
			Network.Instance.UnregisterPacketHandler( packetDispatchHandler );
			packetDispatchHandler = null;
		}
		
		gameObject.SetActive( false );
	}
	
	/// << Packet event method >> ///
	//-------------------------------------------------------
	/// <summary> レンタル情報取得 </summary>
	public void RentalSettingCharacters(){
		LoadingManager.Instance.ShowLoading();

		Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_RENTAL_SETTING_CHARACTERS));
	}
	
	[PacketDispatch(PacketConst.PK_RENTAL_SETTING_CHARACTERS)]
	public PacketResult ReceivedRentalSettingCharacters(IMessage _msg){
		UpdateParameter(_msg.MessageData);
		// Also runs when the refresh was triggered by a register, unset or reward reply.
		gameObject.SetActive(true);

		LoadingManager.Instance.HideLoading();
		
		return PacketResult.SUCCESS;
	}
	
	/// << Viewer methods >> ///
	//-------------------------------------------------------
	public void UpdateParameter(Dictionary<string, object> _dic){
		int registrationMax = _dic["registration_max"].ToInt();
		string rentalListenerLevel = _dic["border_level"].ToString();
		// rentals arrives as a JSON array string; each element is an object read for character_id
		// and amount, indexed by slot.
		List<System.Object> rentals = (List<System.Object>)MiniJSON.Json.Deserialize( _dic["rentals"].ToString() );
		string rentalListener = rentals.Count.ToString() + "/" + registrationMax.ToString();

		var UIRoot = GameObject.Find("UIRoot");

		title.text = I18n.Instance.t("main_title", "rental");

		foreach (Transform child in contents.transform)
		{
			Destroy(child.gameObject);
		}

		// Destroy only takes effect at the end of the frame, so the old nodes are detached now to
		// keep them from taking sibling positions alongside the new ones.
		contents.transform.DetachChildren();
		
		Dictionary<int,Character> characters = GameManager.Instance.charactersHolder.Gets();
		for(int index = 0; index < rentals.Count; index++){
			Dictionary<string, object> rental = (Dictionary<string, object>)rentals[index];
			
			// A character_id of 0 marks an empty slot; characters already lent are removed so the
			// picker list cannot offer them for another slot.
			if( rental["character_id"].ToInt() != 0 ){
				characters.Remove( rental["character_id"].ToInt() );
			}
		}
		
		List<Character> characterList = new List<Character>(characters.Values);
		
		// Highest level first, then highest star, then highest grade, then lowest characterId; two
		// level 50 characters with stars 3 and 5 list the five-star one first.
		characterList.Sort(
			delegate(Character a, Character b) {
				if( a.level != b.level )		return b.level-a.level;
				if( a.star != b.star )			return b.star-a.star;
				if( a.grade != b.grade )		return b.grade-a.grade;
				
				return a.characterId-b.characterId;
			}
		);
		
		// i indexes nodes and rentals entries; sort is the slot number sent to the server, and
		// each lambda below captures its own iteration's value.
		for(int i = 0; i < MAX_RENTAL; i++){
			int sort = i + 1;

			// 枠解放
			if( i < registrationMax ){
				Transform content = GetContent(i, "RentalCharaNode");
				Button changeButton = content.FindChild("Button").GetComponent<Button>();
				Button rewardButton = content.transform.Find("RewardButton").GetComponent<Button>();

				if( i < rentals.Count ){
					Dictionary<string, object> rental = (Dictionary<string, object>)rentals[i];
					
					int rewardValue = rental["amount"].ToInt();
					// amount is the reward waiting in this slot; 0 leaves the reward button
					// disabled.
					SetContent(content, rewardValue.ToString());

					rewardButton.onClick.RemoveAllListeners();
					rewardButton.enabled = true;
					
					if (rewardValue>0)
					{
						rewardButton.onClick.AddListener(() => {
							SoundPlayer.Instance.PlayButtonOK();
							GetReward(sort);
							// Disabling right after sending keeps the button from being tapped
							// again before the refresh rebuilds the slot.
							SetButtonDisable(rewardButton);
						});
					}
					else
					{
						SetButtonDisable(rewardButton);
					}

					int rentalCharacterId = rental["character_id"].ToInt();
					// An occupied slot turns its button into an unset button; continue skips the
					// register wiring below, which is for empty slots.
					if( rentalCharacterId != 0 ){
						Character character = GameManager.Instance.charactersHolder.Get(rentalCharacterId);

						CharacterRawIcon icon = CharacterHelper.CreateIcon( character, CharacterRawIcon.DefineParts.BASIC_ICON );
						icon.transform.SetParent(content.transform.Find("Icon").transform, false);

						changeButton.onClick.AddListener(() => {
							SoundPlayer.Instance.PlayButtonOK();
							unsetCharacter = character;
							UnsetCharacter(sort);
						});
						
						changeButton.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = I18n.Instance.t("btn_unset", "rental");
						changeButton.image.sprite = spriteCancelButton;
						continue;
					}
				}else{
					SetContent(content, "0");
					SetButtonDisable(rewardButton);
				}

				// Empty slot: the picker lists the sorted unrented characters, and choosing one
				// opens a confirmation whose callback registers it into this slot.
				changeButton.onClick.AddListener(() => {
					SoundPlayer.Instance.PlayButtonOK();
					CharacterListPopup clPopup = CharacterListPopup.Show(
						_character => {
							RentalRegistConfirm rrc = RentalRegistConfirm.Show(
								RentalRegistConfirm.Type.SET,
								_character,
								(Character _char) => {
									SoundPlayer.Instance.PlayButtonOK();
									RegistCharacter(_char.characterId, sort);
								});
							rrc.transform.SetParent(UIRoot.transform, false);
						},
						_character => {
							// Second picker callback, used to show a character's details.
							CharacterDetailPopup.Show(_character, UIRoot.transform, null);
							SoundPlayer.Instance.PlayButtonOK();
							return;
						},
						characterList
					);

					clPopup.transform.SetParent(UIRoot.transform, false);
				});

				changeButton.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = I18n.Instance.t("btn_regist", "rental");
			// 未解放
			}else{
				Transform content = GetContent(i, "RentalLockNode");
				
				UnityEngine.UI.Text commentText = content.FindChild("BgHead/Comment").GetComponent<UnityEngine.UI.Text>();
				// The {0} placeholder is replaced with the server's border_level.
				commentText.text = I18n.Instance.t("unlock_rental_with_level", "friend").Replace("{0}", rentalListenerLevel);

				Button questButton = content.FindChild("QuestButton").GetComponent<Button>();
				questButton.onClick.AddListener(() => {
					SoundPlayer.Instance.PlayButtonOK();
					SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP);
				});
			}
			
		}

	}

	private void SetButtonDisable(Button rewardButton)
	{
		rewardButton.transform.Find("Text").GetComponent<StyledText>().SetColor(StyledText.COLORS.STYLE_E);
		rewardButton.image.sprite = spriteDisableButton;
		// With the Button component disabled, clicks are ignored until the slot is rebuilt.
		rewardButton.enabled = false;
	}

	private Transform GetContent(int _index, string _name){
		// Loads the prefab from Resources under UI/Rental, names it with the 1-based slot, e.g.
		// RentalCharaNode_2 for index 1, and places it at position _index under contents.
		Transform content = Instantiate(Resources.Load<Transform>("UI/Rental/" + _name));
		content.name = _name + "_" + (_index + 1);

		content.SetParent(contents,false);
		content.SetSiblingIndex(_index);

		return content;
	}

	/// << Packet event method >> ///
	//-------------------------------------------------------
	/// <summary> レンタル登録 </summary>
	public void RegistCharacter(int _characterId, int _sort){
		LoadingManager.Instance.ShowLoading();

		Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_RENTAL_SET, new Dictionary<string, object>(){
			{ "character_id", _characterId },
			{ "sort", _sort }
		}));
	}
	
	[PacketDispatch(PacketConst.PK_RENTAL_SET)]
	public PacketResult ReceivedRentalSet(IMessage _msg){
		LoadingManager.Instance.HideLoading();

		// A failure only shows a message and leaves the slots as they were; success refreshes them
		// from the server.
		if(!_msg.IsStateOK){
			MessageBox.Show(I18n.Instance.t("set_error", "rental"));
			return PacketResult.SUCCESS;
		}

		RentalSettingCharacters();
		return PacketResult.SUCCESS;
	}

	/// <summary> レンタル解除 </summary>
	public void UnsetCharacter(int _sort){
		LoadingManager.Instance.ShowLoading();
		
		Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_RENTAL_UNSET, new Dictionary<string, object>(){
			{ "sort", _sort }
		}));
	}

	[PacketDispatch(PacketConst.PK_RENTAL_UNSET)]
	public PacketResult ReceivedRentalUnSet(IMessage _msg){
		LoadingManager.Instance.HideLoading();

		if(!_msg.IsStateOK){
			MessageBox.Show(I18n.Instance.t("unset_error", "rental"));
			return PacketResult.SUCCESS;
		}
	
		var UIRoot = GameObject.Find("UIRoot");
		
		// The UNSET confirmation shows the character recorded when the unset button was tapped,
		// and its callback clears that record.
		RentalRegistConfirm rrc= RentalRegistConfirm.Show(
			RentalRegistConfirm.Type.UNSET,
			unsetCharacter,
			(Character _char) => {
				unsetCharacter = null;
		});
		rrc.transform.SetParent(UIRoot.transform, false);

		RentalSettingCharacters();
		return PacketResult.SUCCESS;
	}

	/// <summary> 報酬受け取り </summary>
	public void GetReward(int _sort){
		LoadingManager.Instance.ShowLoading();
		
		Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_RENTAL_GET_REWARD, new Dictionary<string, object>(){
			{ "sort", _sort }
		}));
		
		// Records the 1-based slot of the last reward request.
		resiveSortIndex = _sort;
	}

	[PacketDispatch(PacketConst.PK_RENTAL_GET_REWARD)]
	public PacketResult ReceivedRewardGet(IMessage _msg){
		// A no-reward state is shown as a plain message; other failures return
		// POPUP_FAILURE_JUMP_START. The loading overlay is hidden here only on failure; on success
		// it waits for the checker coroutine.
		if(!_msg.IsStateOK){
			LoadingManager.Instance.HideLoading();
			if(_msg.StateCode==StateConst.STATE_RENTAL_NO_REWARD)
			{
				MessageBox.Show(I18n.Instance.t("reward_none", "rental"));
				return PacketResult.SUCCESS;
			}
			MessageBox.Show(I18n.Instance.t("reward_error", "rental"));
			return PacketResult.POPUP_FAILURE_JUMP_START;
		}

		SimpleJSON.JSONNode rental = SimpleJSON.JSONNode.Parse( _msg.MessageData["rental"].ToString() );
		
		// The first element of results is shown in the reward popup together with the
		// rental_amount.
		var getPoint = SimpleJSON.JSONNode.Parse(_msg.MessageData["results"].ToString())[0];
		int mdeal = rental["rental_amount"].AsInt;
		RentalReward rr= RentalReward.Show(getPoint, mdeal);

		var UIRoot = GameObject.Find("UIRoot");
		rr.transform.SetParent(UIRoot.transform, false);

		RentalSettingCharacters();

		// The settings refresh and the checker coroutine run side by side.
		StartCoroutine( RentalRewardCheckerCoroutine());

		return PacketResult.SUCCESS;
	}

	/// <summary>
	/// Polls the checker once per frame until it completes, disposes it, sets the friend list's
	/// rental badge from the announce flag, then hides the loading overlay.
	/// </summary>
	private IEnumerator RentalRewardCheckerCoroutine() {
		GameRentalRewardChecker rentalRewardChecker = new GameRentalRewardChecker();
		rentalRewardChecker.CheckStart();

		while (!rentalRewardChecker.IsCompleted) {
			yield return null;
		}

		rentalRewardChecker.Dispose();

		friendList.EnableRentalNotifyBadge(GameManager.GetGameAnnounce().EnableOperationRentalReward);

		LoadingManager.Instance.HideLoading();
	}

	private void SetContent(Transform _content, string _text){
		// Writes the reward amount text for the slot.
		_content.Find("Amount/Num").GetComponent<UnityEngine.UI.Text>().text = _text;

		UnityEngine.UI.Image img = _content.Find("Amount/Image").GetComponent<UnityEngine.UI.Image>();
		// If the medal sprite is not loaded yet it is loaded here, cached for later slots and
		// applied in the callback; either way the image is set to opaque white.
		if (medalSprite != null)
		{
			img.sprite = medalSprite;
			img.color = new Color(1, 1, 1, 1);
		}
		else
		{
			string atlasPath = "Additional/Images/icon_medal_000";
			string atlasName = "icon_medal_000";
			Singleton<ResourceManager>.Instance.GetAssetBundle(atlasPath, AssetType.SPRITESHEET, true,
			                                                   _paths => {
				Object[] spritesheets = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(atlasPath, atlasName);
				medalSprite = System.Array.Find<Object>(spritesheets, res => res.name == "icon_5_5009") as Sprite;

				spritesheets = null;

				img.sprite = medalSprite;
				img.color = new Color(1, 1, 1, 1);
			});
		}
	}
}
}
