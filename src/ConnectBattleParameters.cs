/*
 * Holds the latest battle state of one actor and merges server payload dictionaries into it. Each
 * field is overwritten only when its key is present, so a partial update keeps earlier values.
 * Effects and ailments are replaced as a whole when sent, and postion is cleared on every call and
 * set again only when the payload carries a position dictionary.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Saga
{
	public class ConnectBattleParameters
	{
		public string actorId { get; private set; }
		public bool isNpc { get; private set; }
		public int hp { get; private set; }
		public int skillPoint { get; private set; }
		public int step { get; private set; }
		public List<Dictionary<string, object>> effects = new List<Dictionary<string, object>>();
		public List<Dictionary<string, object>> ailments = new List<Dictionary<string, object>>();
		public Vector3? postion { get; private set; }

		public void UpdateParameters(Dictionary<string, object> _parameters)
		{
			if (_parameters.ContainsKey("actor_id")) {
				actorId = _parameters["actor_id"].ToString();
			}

			if (_parameters.ContainsKey("is_npc")) {
				// Convert.ToBoolean on a string accepts only "True" or "False", in any case, and
				// throws FormatException for anything else.
				isNpc = Convert.ToBoolean(_parameters["is_npc"].ToString());
			}

			if (_parameters.ContainsKey("hp")) {
				hp = (int)_parameters["hp"].ToInt();
			}

			if (_parameters.ContainsKey("skill_point")) {
				skillPoint = (int)_parameters["skill_point"].ToInt();
			}

			if (_parameters.ContainsKey("active_step")) {
				step = (int)_parameters["active_step"].ToInt();
			}

			if (_parameters.ContainsKey("effects")) {
				effects.Clear();
				// The list and its entries are cast directly, so a payload of another shape throws
				// InvalidCastException after the old entries have already been cleared.
				List<object> effectList = (List<object>)_parameters["effects"];
				for (int i = 0; i < effectList.Count; i++) {
					effects.Add((Dictionary<string, object>)effectList[i] );
				}
			}

			if (_parameters.ContainsKey("ailments")) {
				ailments.Clear();
				List<object> ailmentList = (List<object>)_parameters["ailments"];
				for (int i = 0; i < ailmentList.Count; i++) {
					ailments.Add( (Dictionary<string, object>)ailmentList[i] );
				}
			}

			postion = null;
			if (_parameters.ContainsKey("position")) {
				Dictionary<string, object> param = _parameters["position"] as Dictionary<string, object>;
				if (param != null) {
					postion = new Vector3(param["x"].ToFloat(), param["y"].ToFloat(), param["z"].ToFloat());
				}
			}
		}
	}
}
