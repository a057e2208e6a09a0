// The player: the components a scene's objects carry that the code finds by type and nothing references (a list's controller, its rows), as the scene would hold them.
using System;
using System.Reflection;
using UnityEngine;

namespace SagaPlayer
{
	public static class SceneParts
	{
		/// <summary>
		/// The scene, the path of the object in it (the names the scene's fields give) and the class of
		/// the component it holds: a list (InfiniteScroll) holds its controller, its row prototype
		/// (m_itemBase, inactive) the row, which each copied row carries; a scene that shows the player's mana, its header.
		/// A value the scene sets on the component in the editor follows its class as "field=value" (an object: its path under the row's).
		/// A prefab the code loads from Resources is named by its path there (one from an asset bundle by its name), its
		/// objects by their paths under its root (its view first, whose fields make them).
		/// </summary>
		public static readonly string[,] Parts =
		{
			{ "FriendList", "FriendListMain/view/infiniteScrollCommon", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "FriendList", "FriendListMain/view/infiniteScrollCommon/m_itemBase", "Saga.ItemFriend" },
			{ "FriendList", "FriendListMain/view/infiniteScrollSearch", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "FriendList", "FriendListMain/view/infiniteScrollSearch/m_itemBase", "Saga.ItemFriend" },
			{ "Inventory", "InventoryMain/view/generator/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Inventory", "InventoryMain/view/generator/infiniteScroll/m_itemBase", "Saga.ItemsListGeneratorRow" },
			{ "Inventory", "InventoryMain", "Saga.GlobalPlayerHeader" },
			{ "Option", "OptionMain/gameSetting", "Saga.GameSettingsUIView" },
			{ "Option", "OptionMain/gameSetting", "Saga.UISoundSetting" },
			{ "Ranking", "RankingMain/view/rankingScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Ranking", "RankingMain/view/rankingScroll/m_itemBase", "Saga.ItemRanking" },
			{ "UI/Popup/AvatarEditor", "", "Saga.AvatarEditorUIView" },
			{ "UI/Popup/AvatarEditor", "generator/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "UI/Popup/AvatarEditor", "generator/infiniteScroll/m_itemBase", "Saga.AvatarListGeneratorRow" },
			{ "UI/Popup/Stash", "", "Saga.StashUIView" },
			{ "UI/Popup/Stash", "infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "UI/Popup/Stash", "infiniteScroll/m_itemBase", "Saga.ItemStash" },
			{ "Achievement", "AchievementMain/view/achievementScrollContent", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Achievement", "AchievementMain/view/achievementScrollContent/m_itemBase", "Saga.ItemAchievement" },
			{ "Home", "MainMenu/MissionButton", "Saga.NotifyNumberIconMission" },
			{ "Achievement", "MainMenu/MissionButton", "Saga.NotifyNumberIconMission" },
			{ "UI/Popup/ItemReceived", "", "Saga.ItemReceivedPopupUIView" },
			{ "UI/Popup/ConnectBattleHistory", "ScrollView/ScrollContent", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "UI/Popup/ConnectBattleHistory", "ScrollView/ScrollContent/m_itemBase", "Saga.ItemConnectBattleHistory" },
			{ "UI/Popup/ItemReceived", "infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "UI/Popup/ItemReceived", "infiniteScroll/m_itemBase", "Saga.ItemItemReceived" },
			// the character list under the screen's views, which the main tells it is ready (the equipment view shows and hides its own)
			{ "CharacterList", "CharactersMain/viewStateForRestore", "Saga.Characters.HorizonScrollCharacters" },
			{ "CharacterList", "CharactersMain/viewStateForRestore/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "CharacterList", "CharactersMain/viewStateForRestore/infiniteScroll/m_itemBase", "Saga.Characters.CharactersListIcon" },
			// the guild's lists: the searched guilds, its members (the player's guild, another's, those asking to join), a role button's count and label, and the emblems
			{ "Guild", "GuildMain/information/search/generator/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Guild", "GuildMain/information/search/generator/infiniteScroll/m_itemBase", "Saga.GuildListUIView" },
			{ "Guild", "GuildMain/information/memberListGenerator/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Guild", "GuildMain/information/memberListGenerator/infiniteScroll/m_itemBase", "Saga.GuildMemberUIView" },
			{ "Guild", "GuildMain/information/otherMemberListGenerator/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Guild", "GuildMain/information/otherMemberListGenerator/infiniteScroll/m_itemBase", "Saga.GuildMemberUIView" },
			{ "Guild", "GuildMain/manage/memberListGenerator/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Guild", "GuildMain/manage/memberListGenerator/infiniteScroll/m_itemBase", "Saga.GuildMemberUIView" },
			{ "UI/Popup/GuildRole", "", "Saga.GuildRoleUIView" },
			{ "UI/Popup/GuildRole", "roleTemplate/num", "UnityEngine.UI.Text" },
			{ "UI/Popup/GuildRole", "roleTemplate/role", "Saga.GuildRole" },
			{ "UI/Popup/EmblemEditor", "", "Saga.EmblemEditorUIView" },
			{ "UI/Popup/EmblemEditor", "generatorEquipment/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "UI/Popup/EmblemEditor", "generatorEquipment/infiniteScroll/m_itemBase", "Saga.EmblemListGeneratorRow" },
			{ "UI/Popup/EmblemEditor", "generatorSkill", "Saga.EmblemListGenerator type=SKILL" },
			{ "UI/Popup/EmblemEditor", "generatorSkill/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "UI/Popup/EmblemEditor", "generatorSkill/infiniteScroll/m_itemBase", "Saga.EmblemListGeneratorRow" },
			// the chat's channel popup: a page of world channels, two channel buttons a row
			{ "WorldChannels", "", "Saga.ChatWorldChannels" },
			{ "WorldChannels", "infScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "WorldChannels", "infScroll/m_itemBase", "Saga.ChatChannelRow" },
			{ "WorldChannels", "infScroll/m_itemBase/channel1", "UnityEngine.UI.Button" },
			{ "WorldChannels", "infScroll/m_itemBase/channel2", "UnityEngine.UI.Button" },
			{ "Shop", "ShopMain/generator/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Shop", "ShopMain/generator/infiniteScroll/m_itemBase", "Saga.ShopTabUIView" },
			{ "Shop", "ShopMain", "Saga.GlobalPlayerHeader" },
			{ "UI/Shop/ShopMedal", "", "Saga.ShopMedalUIView" },
			{ "UI/Shop/ShopMedal", "infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "UI/Shop/ShopMedal", "infiniteScroll/m_itemBase", "Saga.ShopMedalListGeneratorRow" },
			// the debug and test scenes: the battle camera's view on the main camera
			{ "TestMotion", "Main Camera", "Saga.CameraView" },
			// the event screen's difficulties
			{ "Event", "EventMain/difficultyScrollContent", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Event", "EventMain/difficultyScrollContent/m_itemBase", "Saga.ItemEventDifficulty" },
			{ "MissionEvent", "MissionEventMain/uiView/achievementScrollContent", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "MissionEvent", "MissionEventMain/uiView/achievementScrollContent/m_itemBase", "Saga.ItemAchievement" },
			// the equipment lists of the blacksmith and of the character screen's equipment view, and their icons
			{ "Blacksmith", "BlacksmithMain/listGenerator/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Blacksmith", "BlacksmithMain/listGenerator/infiniteScroll/m_itemBase", "Saga.EquipmentsListGeneratorRow" },
			{ "CharacterList", "CharactersMain/viewStateForRestore/equipUIView/listGenerator/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "CharacterList", "CharactersMain/viewStateForRestore/equipUIView/listGenerator/infiniteScroll/m_itemBase", "Saga.EquipmentsListGeneratorRow" },
			{ "UI/Blacksmith/EquipmentIcon", "", "Saga.EquipmentIcon" },
			{ "UI/Popup/MessagePopup", "", "Saga.MessagePopupUIView" },
			// the connect battle's view, on the scene's UIRoot
			{ "ConnectBattle", "UIRoot", "Saga.ConnectBattleUIView" },
			// the battle's view is the scene's UIRoot (Program.SceneObjects), its wave count in the header
			{ "QuestBattle", "UIRoot", "Saga.BattleUIView waveCount=HeaderArea/WaveCount" },
			// the connect battle requester stays awake while the chat window is hidden
			{ "UI/Chat/UIChatRoot", "", "Saga.ConnectBattleRequester" },
			// the quest map's character and locked quest lists (two characters a row), the locked quests' difficulties
			{ "QuestMap", "QuestMapMain/characterQuestList/trnContents", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "QuestMap", "QuestMapMain/characterQuestList/trnContents/m_itemBase", "Saga.ItemCharacterQuest" },
			// the quest's detail that the map opens is the map's detail view; the party formation it shares with the
			// scenario quests' detail is the main's own panel, not inside the detail (which hides itself as it opens it)
			{ "QuestMap", "QuestMapMain", "Saga.QuestMapMain goQuestDetail=questMap/questDetail partyFormation=partyFormation" },
			{ "LockedQuestDifficultyList", "", "Saga.LockedQuestDifficultyUIView" },
			{ "LockedQuestDifficultyList", "scroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "LockedQuestDifficultyList", "scroll/m_itemBase", "Saga.ItemLockedQuestDifficulty" },
			{ "ScenarioQuestMap", "", "Saga.ScenarioQuestMapUIView" },
			{ "ScenarioQuestDetail", "", "Saga.ScenarioQuestDetailUIView" },
			// the battle's chest (an enemy's drop) opens in its child
			{ "QuestBattle/TresureBox", "holybox", "Saga.TresureChildView" },
			{ "ScenarioChapterListPopup", "", "Saga.ScenarioChapterListUIView" },
		};

		/// <summary>Gives each scene, once loaded, the parts of the table, and the prefabs theirs.</summary>
		public static void Register()
		{
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (_scene, _mode) =>
			{
				for (int i = 0; i < Parts.GetLength(0); i++)
				{
					GameObject prefab = !Application.CanStreamedLevelBeLoaded(Parts[i, 0]) ? Resources.Load<GameObject>(Parts[i, 0]) : null;
					GameObject go = prefab != null ? prefab.transform.Find(Parts[i, 1]).gameObject : Parts[i, 0] == _scene.name ? Find(_scene, Parts[i, 1]) ?? GameObject.Find(Parts[i, 1]) : null;
					string[] part = Parts[i, 2].Split(' ');
					Type type = go == null ? null : Program.FindType(part[0]);
					// a list's row prototype is held inactive (the list shows its copies), so the row wakes in its copies only
					if (type != null && Parts[i, 1].EndsWith("m_itemBase"))
					{
						go.SetActive(false);
					}
					// a blank object of the scene makes the component it is asked for as the scene's would be, filled
					if (type != null && go.GetComponent(type) == null)
					{
						go.AddComponent(type);
					}
					// then the values the scene sets on it in the editor ("field=value" after the class); an object takes the
					// place of the blank the scene rules made for the field, in its state (hidden when the code opens it); a
					// component the scene's objects share sits as the row's object's child of that name
					for (int f = 1; type != null && f < part.Length; f++)
					{
						FieldInfo field = type.GetField(part[f].Split('=')[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
						string value = part[f].Split('=')[1];
						object held = field.GetValue(go.GetComponent(type));
						GameObject blank = held as GameObject;
						Component shared = held as Component;
						if (shared != null) { shared.transform.SetParent(go.transform, false); shared.name = value; continue; }
						field.SetValue(go.GetComponent(type), field.FieldType == typeof(GameObject) ? go.transform.Find(value).gameObject : field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value) : Convert.ChangeType(value, field.FieldType));
						if (blank != null) go.transform.Find(value).gameObject.SetActive(blank.activeSelf);
					}
					// and the listeners the scene joins in the editor: a slider it holds calls its On<field>ValueChange
					foreach (FieldInfo field in type == null ? new FieldInfo[0] : type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						Component component = go.GetComponent(type);
						MethodInfo listener = type.GetMethod("On" + field.Name + "ValueChange", Type.EmptyTypes);
						if (listener != null && field.GetValue(component) is UnityEngine.UI.Slider) ((UnityEngine.UI.Slider)field.GetValue(component)).onValueChanged.AddListener((float _value) => listener.Invoke(component, null));
					}
				}
			};
		}

		/// <summary>The scene's object at that path, shown or not (a panel the code opens starts hidden).</summary>
		static GameObject Find(UnityEngine.SceneManagement.Scene _scene, string _path)
		{
			foreach (GameObject root in _scene.GetRootGameObjects())
			{
				Transform found = root.name == _path ? root.transform : _path.StartsWith(root.name + "/") ? root.transform.Find(_path.Substring(root.name.Length + 1)) : null;
				if (found != null) return found.gameObject;
			}
			return null;
		}
	}
}
