/*
 * Groups another player's characters with sort and reward values kept per character id. Create
 * builds the owner from the other_player node and passes the character node as JSON text.
 * UpdateParameters deserializes that text with MiniJSON, reuses a character with the same id or
 * creates a new one, writes the owner's name into it, and records its sort and reward.
 */
using System.Collections.Generic;
using MiniJSON;

namespace Saga
{
	public class Mercenary
	{
		public List<Character> characters { get; private set; }
		public Dictionary<int, int> charactersSort { get; private set; }
		public Dictionary<int, int> charactersReward { get; private set; }
		public OtherPlayer ownerPlayer { get; private set; }

		private Mercenary()
		{
			characters = new List<Character>();
			charactersSort = new Dictionary<int, int>();
			charactersReward = new Dictionary<int, int>();
			ownerPlayer = null;
		}

		public static Mercenary Create(SimpleJSON.JSONNode _node)
		{
			var instance = new Mercenary();
			instance.ownerPlayer = new OtherPlayer(_node["other_player"]);
			instance.UpdateParameters(_node["character"].ToString(), _node["sort"].AsInt, _node["reward_amount"].AsInt);
			return instance;
		}

		/// <summary>
		/// ownerPlayer must already be set, because its name is written into the character. Create
		/// sets it before calling this method.
		/// </summary>
		public void UpdateParameters(string _jsonNode, int _sort, int _medal)
		{
			Dictionary<string, object> parameters = (Dictionary<string, object>)Json.Deserialize(_jsonNode);

			//既存チェック
			Character character = characters.Find(x => x.characterId == parameters["character_id"].ToInt());
			if (character == null) {
				character = Character.Create(parameters);
				characters.Add(character);
			}

			character.UpdateByServerParameters(new Dictionary<string, object>
				{
					{"user_name", ownerPlayer.name}
				});

			// A character found by the lookup keeps its place in the list, and its sort and reward
			// are replaced by character id.
			charactersSort[character.characterId] = _sort;
			charactersReward[character.characterId] = _medal;
		}

		/// <summary>
		/// Unknown character ids return 0 here, and GetReward below does the same.
		/// </summary>
		public int GetSort(int characterId)
		{
			if (charactersSort.ContainsKey(characterId)) {
				return charactersSort[characterId];
			}
			return 0;
		}

		public int GetReward(int characterId)
		{
			if (charactersReward.ContainsKey(characterId))
			{
				return charactersReward[characterId];
			}
			return 0;
		}
	}
}
