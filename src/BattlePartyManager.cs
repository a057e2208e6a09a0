/*
 * Keeps the player and enemy actor lists for one battle and works out where each formation row
 * (front, magic, rear) stands along the x axis. InitFormationPosition seeds one x anchor per row
 * for both sides, UpdateFormationPos moves one row's anchor relative to the other side, and
 * GetFormationPosition turns an anchor into a slot for one actor. None of these keep row
 * membership: each call sorts the enabled actors into rows again through GetFormations. The class
 * also caches the actors at the x extremes to get a midpoint and width, picks and sorts targets,
 * and returns fixed boss and arena slot coordinates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Saga {
public class BattlePartyManager : IDisposable
{
	public List<Actor> playerParty;
	public List<Actor> enemyParty;
	/// <summary>
	/// This class only clears tresureBoxs, skillActors and enemyStackParty, in Dispose; it fills
	/// nothing into them.
	/// </summary>
	public List<Actor> tresureBoxs;
	public List<Actor> skillActors;
	public Dictionary<int, List<Actor>> enemyStackParty;

	/// <summary>
	/// Each side gets one x anchor per row. Both dictionaries are filled with all three keys in the
	/// constructor, so the indexers below never miss a key until Dispose clears them.
	/// </summary>
	public Dictionary<CharacterConst.FormationType, float> playerFormationPos;
	public Dictionary<CharacterConst.FormationType, float> enemyFormationPos;

	/// <summary>
	/// Cached by SaveMaxMinActor and read by the average and width methods, which rebuild the cache
	/// when it is null or stale.
	/// </summary>
	public Actor maxActor;
	public Actor minActor;

	private BattleModel model;
	/// <summary>
	/// Floored at 1.0 by CheckFrontPosition and used as the front-row gap in UpdateFormationPos and
	/// GetFormationActor.
	/// </summary>
	private float rangeFront = 1.0f;	// 前衛と後衛の余裕を持った距離

	public BattlePartyManager(BattleModel _model)
	{
		model = _model;

		playerParty = new List<Actor>();
		enemyParty = new List<Actor>();
		tresureBoxs = new List<Actor>();
		skillActors = new List<Actor>();
		enemyStackParty = new Dictionary<int, List<Actor>>();

		playerFormationPos = new Dictionary<CharacterConst.FormationType, float>(3);
		playerFormationPos.Add(CharacterConst.FormationType.FRONT, 0.0f);
		playerFormationPos.Add(CharacterConst.FormationType.MAGIC, 0.0f);
		playerFormationPos.Add(CharacterConst.FormationType.REAR, 0.0f);

		enemyFormationPos = new Dictionary<CharacterConst.FormationType, float>(3);
		enemyFormationPos.Add(CharacterConst.FormationType.FRONT, 0.0f);
		enemyFormationPos.Add(CharacterConst.FormationType.MAGIC, 0.0f);
		enemyFormationPos.Add(CharacterConst.FormationType.REAR, 0.0f);
	}

	/// <summary>
	/// The collections are cleared before the fields are nulled, so any other code still holding
	/// one of these references sees it empty.
	/// </summary>
	public void Dispose()
	{
		playerParty.Clear();
		enemyParty.Clear();
		tresureBoxs.Clear();
		skillActors.Clear();
		enemyStackParty.Clear();
		playerFormationPos.Clear();
		enemyFormationPos.Clear();

		playerParty = null;
		enemyParty = null;
		tresureBoxs = null;
		skillActors = null;
		enemyStackParty = null;
		playerFormationPos = null;
		enemyFormationPos = null;
	}

	/// <summary>
	/// Builds a new list on every call, players first and then enemies, so callers may change it
	/// without touching the parties.
	/// </summary>
	public List<Actor> AllCharacterList()
	{
		List<Actor> all = new List<Actor>();
		all.AddRange(playerParty);
		all.AddRange(enemyParty);
		return all;
	}

    /// <summary>
    /// パーティをリセットします
    /// </summary>
	public void ResetParty(CharacterConst.PartyType _type)
	{
		// Only PLAYER and ENEMY pick a list here.
		List<Actor> targetParty = null;

		switch (_type)
		{
		case CharacterConst.PartyType.PLAYER:
			targetParty = playerParty;
			break;
		case CharacterConst.PartyType.ENEMY:
			targetParty = enemyParty;
			break;
		}

		// Each actor is handed to the model for removal before the party list is emptied, so the
		// model sees the full list first.
		for (int i = 0; i < targetParty.Count; i++)
		{
			model.RemoveActor(targetParty[i]);
		}
		targetParty.Clear();
	}

	/// <summary>
	/// 前衛の位置を決める
	/// </summary>
	private void CheckFrontPosition()
	{
		CharacterConst.PartyType[] partys = new CharacterConst.PartyType[]{
			CharacterConst.PartyType.PLAYER,
			CharacterConst.PartyType.ENEMY,
		};

		// Holds the sum over both parties, not the largest single value.
		float longest = 0.0f;		// 最大値

		for (int p = 0; p < partys.Length; p++)
		{
			// An empty party adds nothing, so a one-sided battle uses only the other side's
			// radius.
			List<Actor> list = (partys[p] == CharacterConst.PartyType.PLAYER) ? this.playerParty : this.enemyParty;
			if (list.Count <= 0)
				continue;

			List<Actor> frontActors = new List<Actor>();
			List<Actor> magicActors = new List<Actor>();
			List<Actor> rearActors = new List<Actor>();
			GetFormations(partys[p], ref frontActors, ref magicActors, ref rearActors);

			// Because of the break, only the first enabled actor in list order counts for each
			// party. Example: radii 0.4 and 0.7 give 1.1, while 0.3 and 0.3 give 0.6, which the
			// floor below raises to 1.0.
			for (int i = 0; i < list.Count; i++)
			{
				Actor actor = list[i];
				if (!actor.controller.IsEnable())
					continue;

				CharacterBaseView v = list[i].view as CharacterBaseView;

				longest += v.GetCharacterController.radius;
				break;
			}
		}

		this.rangeFront = longest;
		if (this.rangeFront < 1.0f)
			this.rangeFront = 1.0f;
	}

	/// <summary>
	/// 陣形の基準位置を決める
	/// </summary>
	public void InitFormationPosition(Vector3 _pos)	{
		// 前衛間の距離を求める
		CheckFrontPosition();

		// Example with rangeFront 1.0 and center x 0: the player rows land at -0.5, -3.0 and -5.0
		// and the enemy rows at 0.5, 3.0 and 5.0. This mirrors the two sides around the center.
		float _rSpace = (rangeFront / 2f);

		// 味方用
		playerFormationPos[CharacterConst.FormationType.FRONT] = -_rSpace + _pos.x;
		playerFormationPos[CharacterConst.FormationType.MAGIC] = -3.5f + _rSpace + _pos.x;
		playerFormationPos[CharacterConst.FormationType.REAR] = -5.5f + _rSpace + _pos.x;

		// 敵用
		enemyFormationPos[CharacterConst.FormationType.FRONT] = _rSpace + _pos.x;
		enemyFormationPos[CharacterConst.FormationType.MAGIC] = 3.5f - _rSpace + _pos.x;
		enemyFormationPos[CharacterConst.FormationType.REAR] = 5.5f - _rSpace + _pos.x;

		CharacterConst.PartyType[] partys = new CharacterConst.PartyType[]{
			CharacterConst.PartyType.PLAYER,
			CharacterConst.PartyType.ENEMY,
		};

		// MAGIC must come before REAR. The REAR check places itself behind the magic row through
		// GetFormationPosition, which reads the MAGIC anchor this loop may just have moved.
		CharacterConst.FormationType[] fos = new CharacterConst.FormationType[]{ 
			CharacterConst.FormationType.MAGIC,
			CharacterConst.FormationType.REAR,
		};

		for (int p = 0; p < partys.Length; p++)
		{
			Dictionary<CharacterConst.FormationType, float> formationPos = (partys[p] == CharacterConst.PartyType.PLAYER) ? this.playerFormationPos : this.enemyFormationPos;
			for(int f = 0; f < fos.Length; f++)
			{
				// The return value is -1 when the row in front is empty, and then the default
				// anchor stays. Otherwise the player side keeps the smaller x and the enemy side
				// the larger x. Either way, a row only moves away from the center so that it does
				// not overlap the row in front.
				float _checkMagicRearPos = CheckMagicRearPosition(partys[p], fos[f]);
				if (partys[p] == CharacterConst.PartyType.PLAYER)
				{
					if (_checkMagicRearPos != -1.0f)
					{
						if (_checkMagicRearPos < formationPos[fos[f]])
							formationPos[fos[f]] = _checkMagicRearPos;
					}
				}
				else
				{
					if (_checkMagicRearPos != -1.0f)
					{
						if (_checkMagicRearPos > formationPos[fos[f]])
							formationPos[fos[f]] = _checkMagicRearPos;
					}
				}
			}

		}
	}

	/// <summary>
	/// Returns the x just behind the last enabled actor of the row in front of the asked row, or -1
	/// when that row is empty. Example: a player front actor at x -0.5 with radius 0.5 gives -0.5 -
	/// (0.5 + 1.2) = -2.2. Any FormationType other than MAGIC or REAR returns -1.
	/// </summary>
	private float CheckMagicRearPosition(CharacterConst.PartyType type, CharacterConst.FormationType _fomationType)
	{
		float _j = -1.0f;
		CharacterBaseView cv = null;

		List<Actor> frontActors = new List<Actor>();
		List<Actor> magicActors = new List<Actor>();
		List<Actor> rearActors = new List<Actor>();
		GetFormations(type, ref frontActors, ref magicActors, ref rearActors);

		switch (_fomationType)
		{
			case CharacterConst.FormationType.MAGIC:
				{
					if (frontActors.Count > 0)
					{
						// The last actor in the row is the one GetFormationPosition has pushed
						// farthest back, since each earlier actor shifts later ones by 0.8 times
						// its radius.
						cv = frontActors[frontActors.Count - 1].view as CharacterBaseView;
						float space = cv.GetCharacterController.radius + 1.2f;

						_j = GetFormationPosition(frontActors[frontActors.Count - 1].ActorId, type, CharacterConst.FormationType.FRONT).x + ((type == CharacterConst.PartyType.PLAYER) ? -space : space);
					}
				}
				break;

			case CharacterConst.FormationType.REAR:
				{
					if (magicActors.Count > 0)
					{
						cv = magicActors[magicActors.Count - 1].view as CharacterBaseView;
						float space = cv.GetCharacterController.radius + 1.2f;

						_j = GetFormationPosition(magicActors[magicActors.Count - 1].ActorId, type, CharacterConst.FormationType.MAGIC).x + ((type == CharacterConst.PartyType.PLAYER) ? -space : space);
					}
				}
				break;
		}

		return _j;
	}

	/// <summary>
	/// グループ陣形の基準位置を更新する 
	/// </summary>
	public bool UpdateFormationPos(CharacterConst.PartyType _partyType, CharacterConst.FormationType _formationType)
	{
		// The two dictionaries are swapped for the enemy side, so "my" always means _partyType and
		// the other means the opposing side.
		Dictionary<CharacterConst.FormationType, float> myForamtionPos = this.playerFormationPos;
		Dictionary<CharacterConst.FormationType, float> enemyForamtionPos = this.enemyFormationPos;
		if (_partyType == CharacterConst.PartyType.ENEMY)
		{
			myForamtionPos = this.enemyFormationPos;
			enemyForamtionPos = this.playerFormationPos;
		}

		List<Actor> frontActors = new List<Actor>();
		List<Actor> magicActors = new List<Actor>();
		List<Actor> rearActors = new List<Actor>();
		// The row lists come from the party that GetTargetType returns for _partyType. Their
		// emptiness chooses which anchor of the other dictionary to measure from.
		GetFormations(CharacterConst.GetTargetType(_partyType), ref frontActors, ref magicActors, ref rearActors);

		// The gap from the chosen opposing anchor is rangeFront for FRONT, 3.5 for MAGIC and 5.5
		// for REAR. It is negated for the player, whose rows grow toward negative x.
		float dis = rangeFront;

		// 後衛と前衛の距離に加算
		if (_formationType == CharacterConst.FormationType.MAGIC)
		{
			dis = 3.5f;
		}

		// 後衛と前衛の距離に加算
		if (_formationType == CharacterConst.FormationType.REAR)
		{
			dis = 5.5f;
		}

		if (_partyType == CharacterConst.PartyType.PLAYER)
		{
			dis *= -1;
		}

		float _pos = 0.0f;
		// The nearest non-empty opposing row is used. Example: an enemy front at 0.5 and a player
		// MAGIC request give 0.5 - 3.5 = -3.0. If all three rows are empty, the REAR anchor is
		// used anyway.
		if (frontActors.Count > 0)
		{
			_pos = enemyForamtionPos[CharacterConst.FormationType.FRONT] + dis;
		}
		else if (magicActors.Count > 0)
		{
			_pos = enemyForamtionPos[CharacterConst.FormationType.MAGIC] + dis;
		}
		else
		{
			_pos = enemyForamtionPos[CharacterConst.FormationType.REAR] + dis;
		}

		// Same clamp as in InitFormationPosition. A row is pushed farther from the center when the
		// row in front of it would otherwise overlap.
		if (_formationType == CharacterConst.FormationType.MAGIC)
		{
			float _j = CheckMagicRearPosition(_partyType, CharacterConst.FormationType.MAGIC);
			if (_partyType == CharacterConst.PartyType.PLAYER)
			{
				if (_j != -1.0f)
				{
					if (_j < _pos)
						_pos = _j;
				}
			}
			else
			{
				if (_j != -1.0f)
				{
					if (_j > _pos)
						_pos = _j;
				}
			}
		}

		if (_formationType == CharacterConst.FormationType.REAR)
		{
			float _j = CheckMagicRearPosition(_partyType, CharacterConst.FormationType.REAR);
			if (_partyType == CharacterConst.PartyType.PLAYER)
			{
				if (_j != -1.0f)
				{
					if (_j < _pos)
						_pos = _j;
				}
			}
			else
			{
				if (_j != -1.0f)
				{
					if (_j > _pos)
						_pos = _j;
				}
			}
		}

		// Exact float comparison. Any change, however small, moves the anchor and resets the
		// positions of that row's actors. The return value tells the caller whether that happened.
		if (myForamtionPos[_formationType] != _pos)
		{
			// グループ陣形を更新
			myForamtionPos[_formationType] = _pos;

			// グループ陣形で陣形位置を再設定
			ResetPartyPosition(_partyType, _formationType);
			return true;
		}

		return false;
	}

	/// <summary>
	/// グループ陣形で陣形位置を再設定
	/// </summary>
	/// <param name="_partyType">Party type.</param>
	/// <param name="_formationType">Formation type.</param>
	public void ResetPartyPosition(CharacterConst.PartyType _partyType, CharacterConst.FormationType _formationType = CharacterConst.FormationType.NONE)
	{
		// Passing NONE resets every actor of the party. Any other type limits the reset to actors
		// whose info.type matches.
		List<Actor> _list = (_partyType == CharacterConst.PartyType.PLAYER) ? this.playerParty : this.enemyParty;
		for (int i = 0; i < _list.Count; i++)
		{
			Actor actor = _list[i];
			CharacterBaseModel m = actor.model as CharacterBaseModel;

			// グループ陣形で絞り込み
			if (_formationType != CharacterConst.FormationType.NONE && m.info.type != _formationType)
				continue;

			// Disabled actors are not skipped here, unlike in GetFormations.
			m.ResetFormationPosition();
		}
	}

	/// <summary>
	/// グループ陣形のActor取得
	/// </summary>
	/// <returns>アクター</returns>
	/// <param name="_partyType">_party type.</param>
	/// <param name="_formationType">_formation type.</param>
	public Actor GetFormationActor(CharacterConst.PartyType _partyType, CharacterConst.FormationType _formationType)
	{
		// Roles are swapped for the enemy side in the same way as in UpdateFormationPos.
		Dictionary<CharacterConst.FormationType, float> myForamtionPos = this.playerFormationPos;
		Dictionary<CharacterConst.FormationType, float> enemyFormationPos = this.enemyFormationPos;

		if (_partyType == CharacterConst.PartyType.ENEMY)
		{
			myForamtionPos = this.enemyFormationPos;
			enemyFormationPos = this.playerFormationPos;
		}

		List<Actor> frontActors = new List<Actor>();
		List<Actor> magicActors = new List<Actor>();
		List<Actor> rearActors = new List<Actor>();
		GetFormations(CharacterConst.GetTargetType(_partyType), ref frontActors, ref magicActors, ref rearActors);

		// These are the same gaps UpdateFormationPos uses (rangeFront, 3.5, 5.5) plus 0.1 of
		// slack, so a row placed at exactly that gap still counts as in reach.
		float distance = rangeFront + 0.1f;

		if (_formationType == CharacterConst.FormationType.MAGIC)
		{
			distance = 3.6f;
		}
		else if (_formationType == CharacterConst.FormationType.REAR)
		{
			distance = 5.6f;
		}

		// Rows of the other party are checked front to back, and the first actor of the first row
		// within reach of this row's anchor is returned. The result is null when nothing is in
		// reach.
		if (frontActors.Count > 0 &&
			Math.Abs(myForamtionPos[_formationType] - enemyFormationPos[CharacterConst.FormationType.FRONT]) <= distance)
		{
			return frontActors[0];
		}
		else if (magicActors.Count > 0 &&
			Math.Abs(myForamtionPos[_formationType] - enemyFormationPos[CharacterConst.FormationType.MAGIC]) <= distance)
		{
			return magicActors[0];
		}
		else if (rearActors.Count > 0 &&
			Math.Abs(myForamtionPos[_formationType] - enemyFormationPos[CharacterConst.FormationType.REAR]) <= distance)
		{
			return rearActors[0];
		}

		return null;
	}

	/// <summary>
	/// Starts from the row anchor and walks the enabled actors of that row in party order until it
	/// finds _actorId. Each actor before the match moves x 0.8 times its radius away from the
	/// center. The match's list index then picks a z offset that spreads the row sideways. If the
	/// id is not found, all enabled members have shifted x.
	/// </summary>
	public Vector3 GetFormationPosition(string _actorId, CharacterConst.PartyType _partyType, CharacterConst.FormationType _formationType)
	{
		Dictionary<CharacterConst.FormationType, float> formationPos = (_partyType == CharacterConst.PartyType.PLAYER) ? this.playerFormationPos : this.enemyFormationPos;

		List<Actor> frontActors = new List<Actor>();
		List<Actor> magicActors = new List<Actor>();
		List<Actor> rearActors = new List<Actor>();
		GetFormations(_partyType, ref frontActors, ref magicActors, ref rearActors);

		CharacterBaseView cv = null;
		Vector3 _pos = Vector3.zero;
		List<Actor> _list = null;

		// An actor type other than the three rows leaves _list null, and the loop below then
		// throws.
		if (_formationType == CharacterConst.FormationType.FRONT)
		{
			_list = frontActors;
			_pos.x = formationPos[_formationType];
		}
		else if (_formationType == CharacterConst.FormationType.MAGIC)
		{
			// 領域が重なって両脇の後衛Bとの距離が狭くなるので微調整.

			_pos.z += 0.5f;
			_list = magicActors;
		}
		else if (_formationType == CharacterConst.FormationType.REAR)
		{
			_list = rearActors;
			_pos.z -= 0.5f;
		}

		// This assignment sets x for every row, so the FRONT branch above only repeats it.
		_pos.x = formationPos[_formationType];

		// Holds the radius of the first actor in the row, the one later slots are spaced around.
		float prev = 0.0f;
		for (int i = 0; i < _list.Count; i++)
		{
			Actor actor = _list[i];
			cv = actor.view as CharacterBaseView;

			float r = cv.GetComponent<CharacterController>().radius;
			if (actor.ActorId == _actorId)
			{
				// Example with a first radius of 0.5 and own radius 0.4: index 1 gets z +1.1,
				// index 2 gets z -1.1, index 3 gets +0.7 and index 4 gets -0.3. Index 0 and any
				// index from 5 up keep z unchanged. The final -1.4 below then applies to all of
				// them.
				if (i == 2)
				{
					_pos.z -= prev + r + 0.2f;		// 2
				}
				else if (i == 1)
				{
					_pos.z += prev + r + 0.2f;		// 1
				}
				else if (i == 3)
				{
					_pos.z += prev + 0.2f;			// 3
				}
				else if (i == 4)
				{
					_pos.z -= prev - 0.2f;			// 4
				}
				break;
			}
			else
			{
				_pos.x += (_partyType == CharacterConst.PartyType.PLAYER) ? -(r * 0.8f) : (r * 0.8f);
				if (i == 0)
				{
					prev = cv.GetComponent<CharacterController>().radius;
				}
			}
		}

		_pos.z -= 1.4f;

		return _pos;
	}

	/// <summary>
	/// Appends to the lists it is given and does not clear them, so callers pass fresh lists.
	/// Disabled actors and types outside the three rows are dropped, and party order is kept inside
	/// each row.
	/// </summary>
	public void GetFormations(CharacterConst.PartyType _partyType, ref List<Actor> _fronts, ref List<Actor> _magics, ref List<Actor> _rears)
	{
		List<Actor> _list = (_partyType == CharacterConst.PartyType.PLAYER) ? this.playerParty : this.enemyParty;

		for (int i = 0; i < _list.Count; i++)
		{
			Actor actor = _list[i];
			if (!actor.controller.IsEnable()) { continue; }

			CharacterBaseModel m = actor.model as CharacterBaseModel;
			if (m.info.type == CharacterConst.FormationType.FRONT)
			{
				_fronts.Add(actor);
			}
			else if (m.info.type == CharacterConst.FormationType.MAGIC)
			{
				_magics.Add(actor);
			}
			else if (m.info.type == CharacterConst.FormationType.REAR)
			{
				_rears.Add(actor);
			}
		}
	}

	/// <summary>
	/// Same sorting for an arbitrary array, such as GetTargets' filtered candidates. A null or
	/// empty array leaves the lists untouched.
	/// </summary>
	public void GetFormations(Actor[] _actors, ref List<Actor> _fronts, ref List<Actor> _magics, ref List<Actor> _rears)
	{
		if (_actors == null || _actors.Length <= 0) return;

		for (int i = 0; i < _actors.Length; i++)
		{
			if (!_actors[i].controller.IsEnable()) { continue; }

			CharacterBaseModel m = _actors[i].model as CharacterBaseModel;
			if (m.info.type == CharacterConst.FormationType.FRONT)
			{
				_fronts.Add(_actors[i]);
			}
			else if (m.info.type == CharacterConst.FormationType.MAGIC)
			{
				_magics.Add(_actors[i]);
			}
			else if (m.info.type == CharacterConst.FormationType.REAR)
			{
				_rears.Add(_actors[i]);
			}
		}
	}

	/// <summary>
	/// ボスバトル用ヒーロー陣形座標取得
	/// </summary>
	public Vector3 GetHeroFormationBossBattlePosition(int _index)
	{
		// Five fixed slots. An index outside 0 to 4 throws IndexOutOfRangeException.
		Vector3[] _pos = {
			new Vector3(-11.700f, 0.0f, -0.03f), 
			new Vector3(-13.000f, 0.0f, -0.96f), 
			new Vector3(-13.650f, 0.0f, 1.05f), 
			new Vector3(-14.720f, 0.0f, -0.03f), 
			new Vector3(-15.250f, 0.0f, -1.7f), 
		};

		return _pos[ _index ];
	}

	/// <summary>
	/// ボスバトル用敵陣形座標取得
	/// </summary>
	public Vector3 GetEnemyFormationBossBattlePosition(int _index, float _bossScale)
	{
		// Exact float comparison: only a scale of exactly 1.0 uses the first table, and any other
		// value uses the second.
		if (_bossScale == 1.0f)
		{
			Vector3[] _pos = {
				new Vector3(-9.000f, 0.0f, -0.23f), 
				new Vector3(-8.490f, 0.0f, -1.73f), 
				new Vector3(-8.490f, 0.0f, 1.73f), 
				new Vector3(-7.610f, 0.0f, -3.11f), 
				new Vector3(-7.610f, 0.0f, 3.11f), 
			};
			return _pos[ _index ];
		}
		else
		{
			// 大型ボスは敵パーティ拡張座標に配置
			Vector3[] _pos = {
				new Vector3(-9.000f, 0.0f, -0.23f), 
				new Vector3(-9.410f, 0.0f, -1.73f), 
				new Vector3(-9.410f, 0.0f, 1.73f), 
				new Vector3(-10.290f, 0.0f, -3.11f), 
				new Vector3(-10.290f, 0.0f, 3.11f), 
			};
			return _pos[ _index ];
		}
	}

	/// <summary>
	/// アリーナバトル用ヒーロー陣形座標取得
	/// </summary>
	public Vector3 GetHeroFormationArenaBattlePosition(int _index)
	{
		// Same five slot coordinates as the boss hero table, with slots 1 and 2 swapped and the
		// last two spread wider in z.
		Vector3[] _pos = {
			new Vector3(-11.700f, 0.0f, -0.03f), 
			new Vector3(-13.650f, 0.0f, 1.05f), 
			new Vector3(-13.000f, 0.0f, -0.96f), 
			new Vector3(-14.000f, 0.0f, 3.0f), 
			new Vector3(-14.5f, 0.0f, -3.0f), 
		};

		return _pos[ _index ];
	}

	/// <summary>
	/// アリーナバトル用敵陣形座標取得
	/// </summary>
	public Vector3 GetEnemyFormationArenaBattlePosition(int _index)
	{
		Vector3[] _pos = {
			new Vector3(-10.500f, 0.0f, -0.03f), 
			new Vector3(-9.200f, 0.0f, -0.96f), 
			new Vector3(-8.550f, 0.0f, 1.05f), 
			new Vector3(-8.2f, 0.0f, -3.0f), 
			new Vector3(-7.7f, 0.0f, 3.0f), 
		};

		return _pos[ _index ];
	}

	/// <summary>
	/// 生存しているキャラクターを参照し最小、最大のX座標のパーティーを保存
	/// </summary>
	public bool SaveMaxMinActor()
	{
		List<Actor> _list = AllCharacterList();

		Vector3 _max = Vector3.zero;
		Vector3 _min = Vector3.zero;
		maxActor = null;
		minActor = null;

		if (_list.Count <= 0)
		{
			return false;
		}

		for (int i = 0; i < _list.Count; i++)
		{
			Actor actor = _list[i];

			CharacterBaseController v = actor.controller as CharacterBaseController;
			if (v == null || !v.IsEnable()) { continue; }

			// A zero _max marks "not yet seeded", so the first enabled actor seeds both max and
			// min.
			if (_max.sqrMagnitude == 0.0f)
			{
				_max = v.view.Destination;
				_min = v.view.Destination;
				maxActor = actor;
				minActor = actor;
			}

			// The comparisons read the controller Position while the stored values are the view
			// Destination. Because of the else, one actor can only replace the max or the min in a
			// single pass.
			if (_max.x < v.Position.x)
			{
				_max = v.view.Destination;
				maxActor = actor;
			}
			else if (_min.x > v.Position.x)
			{
				_min = v.view.Destination;
				minActor = actor;
			}
		}

		return maxActor != null;
	}

	/// <summary>
	/// キャラクターの平均を求める
	/// </summary>
	public float GetUnitAverage(bool _isUpdate = false)
	{
		// -1 is the "no actor" result, so callers cannot tell it from a real midpoint at x = -1.
		Vector3? pos = GetUnitAverageVector(_isUpdate);
		if (!pos.HasValue) { return -1.0f; }

		return pos.Value.x;
	}

	public Vector3? GetUnitAverageVector(bool _isUpdate = false)
	{
		// The cache is rebuilt when asked for or when it is empty. It is rebuilt again below if a
		// cached actor has lost its view or been disabled.
		if (_isUpdate || maxActor == null || minActor == null)
		{
			if (!SaveMaxMinActor())
			{
				return null;
			}
		}

		CharacterBaseView maxView = maxActor.view as CharacterBaseView;
		CharacterBaseView minView = minActor.view as CharacterBaseView;
		if (maxView == null || minView == null ||
			!maxActor.controller.IsEnable() || !minActor.controller.IsEnable())
		{
			if (!SaveMaxMinActor())
			{
				return null;
			}
		}

		maxView = maxActor.view as CharacterBaseView;
		minView = minActor.view as CharacterBaseView;

		// The midpoint of the two extreme actors' destinations, not the mean of all actors.
		Vector3 newPos = (maxView.Destination + minView.Destination) / 2.0f;

		return newPos;
	}

	/// <summary>
	/// キャラクターの平均を求める
	/// </summary>
	public Vector3 GetPartyUnitAverage(CharacterConst.PartyType _type)
	{
		// Actors at the exact origin are skipped along with disabled ones. If none remain,
		// Vector3.zero is returned instead of dividing by zero.
		List<Actor> _list = (_type == CharacterConst.PartyType.PLAYER) ? this.playerParty : this.enemyParty;
		Vector3 newPos = Vector3.zero;

		int _cnt = 0;
		if (_list.Count <= 0)
		{
			return newPos;
		}

		for (int i = 0; i < _list.Count; i++)
		{
			Actor actor = _list[i];

			CharacterBaseController v = actor.controller as CharacterBaseController;
			if (v == null || !v.IsEnable() || v.Position.magnitude <= 0.0f) { continue; }

			newPos += v.Position;
			_cnt++;
		}

		if (_cnt == 0) { return newPos; }
		newPos = newPos / (float)_cnt;

		return newPos;
	}

	/// <summary>
	/// 自パーティ平均から座標方向に対する向きを取得
	/// </summary>
	public Quaternion GetRotationFromPlayerParty(Vector3 _target)
	{
		Vector3 _centerParty = GetPartyUnitAverage(CharacterConst.PartyType.PLAYER);
		// Quaternion.LookRotation from the party mean toward _target. A target equal to the mean
		// gives a zero direction.
		return Quaternion.LookRotation(_target - _centerParty);
	}

	/// <summary>
	/// Returns the x width of the two extreme actors' combined bounds, or 0 when there is no actor
	/// or either view has no bounds.
	/// </summary>
	public float GetUnitFarDistance()
	{
		if (maxActor == null || minActor == null)
		{
			if (!SaveMaxMinActor())
			{
				return 0;
			}
		}

		CharacterBaseView maxView = maxActor.view as CharacterBaseView;
		CharacterBaseView minView = minActor.view as CharacterBaseView;
		if (maxView == null || minView == null)
		{
			if (!SaveMaxMinActor())
			{
				return 0;
			}
		}

		maxView = maxActor.view as CharacterBaseView;
		minView = minActor.view as CharacterBaseView;

		if (!maxView.bounds.HasValue || !minView.bounds.HasValue)
		{
			return 0;
		}

		// xのみの幅を見る
		Bounds bounds = maxView.bounds.Value;
		bounds.Encapsulate(minView.bounds.Value);

		return bounds.size.x;
	}

	/// <summary>
	/// Returns the first actor in party order that differs from _actorId, is enabled, is a valid
	/// target and is not at the origin. Distance is never measured.
	/// </summary>
	public Actor GetNearTarget(string _actorId, CharacterConst.PartyType _partyType)
	{
		List<Actor> _list = (_partyType == CharacterConst.PartyType.PLAYER) ? this.playerParty : this.enemyParty;

		for (int i = 0; i < _list.Count; i++)
		{
			Actor actor = _list[i];

			CharacterBaseController v = actor.controller as CharacterBaseController;
			if (actor.ActorId.CompareTo(_actorId) == 0 || v == null || !v.IsEnable() || v.model.IsInvalidTarget() || v.Position.magnitude <= 0.0f) { continue; }

			return actor;
		}

		return null;
	}

	public List<Actor> GetTargets(Actor[] _actors, BattleConst.TargetSort _sortType = BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount _targetCount = BattleConst.TargetCount.MAX_1)
	{
		// Works on a copy. Invalid targets are removed back to front so that RemoveAt does not
		// skip items.
		List<Actor> ss = new List<Actor>(_actors);
		for (int i = ss.Count - 1; 0 <= i; --i)
		{
			var characterBaseModel = ss[i].model as CharacterBaseModel;
			if (characterBaseModel.IsInvalidTarget())
			{
				ss.RemoveAt(i);
			}
		}
		_actors = ss.ToArray();

		List<Actor> aa = new List<Actor>();

		int cnt = 0;
		if (_targetCount == BattleConst.TargetCount.RANDOM)
		{
			// The upper bound of Random.Range with ints is exclusive. Both bounds take the same
			// plus-one offset as below, so MAX_1 to MAX_5 are all reachable.
			cnt = UnityEngine.Random.Range(BattleConst.TargetCount.MAX_1.ToInt() + 1, BattleConst.TargetCount.MAX_5.ToInt() + 2);
		}
		else
		{
			// The enum's integer plus one is the count. Example: CONNECT_ALL sets cnt to the
			// length plus one, which fails the cnt <= aa.Count check at the end, so every
			// candidate is returned.
			cnt = _targetCount.ToInt() + 1;

			// 全選択なら取得配列数と同じに
			if (_targetCount == BattleConst.TargetCount.CONNECT_ALL) cnt = _actors.Length + 1;
		}

		// The range sorts return only the single nearest (or farthest) non-empty row, in party
		// order and unsorted. The count limit at the end then trims that row.
		if (_sortType == BattleConst.TargetSort.RANGE_NEAR || _sortType == BattleConst.TargetSort.RANGE_FAR)
		{
			List<Actor> frontActors = new List<Actor>();
			List<Actor> magicActors = new List<Actor>();
			List<Actor> rearActors = new List<Actor>();
			GetFormations(_actors, ref frontActors, ref magicActors, ref rearActors);

			if (_sortType == BattleConst.TargetSort.RANGE_NEAR)
			{
				aa.AddRange(frontActors);

				if (aa.Count <= 0)
				{
					aa.AddRange(magicActors);
				}

				if (aa.Count <= 0)
				{
					aa.AddRange(rearActors);
				}
			}
			else if (_sortType == BattleConst.TargetSort.RANGE_FAR)
			{
				aa.AddRange(rearActors);

				if (aa.Count <= 0)
				{
					aa.AddRange(magicActors);
				}

				if (aa.Count <= 0)
				{
					aa.AddRange(frontActors);
				}
			}
		}
		else
		{
			for (int i = 0; i < _actors.Length; i++)
			{
				if (!_actors[i].controller.IsEnable()) { continue; }
				aa.Add(_actors[i]);
			}

			// Zero or one candidate needs no sort and is returned before any count limit.
			if (aa.Count <= 1) { return aa; }
			if (_sortType == BattleConst.TargetSort.RANDOM)
			{
				aa = aa.Shuffle();
			}
			else
			{
				// Stats are truncated to int before subtracting, so values that differ only in the
				// fraction compare as equal and keep no guaranteed order.
				aa.Sort((_a, _b) =>
				{
					CharacterBaseModel a = _a.model as CharacterBaseModel;
					CharacterBaseModel b = _b.model as CharacterBaseModel;

					CharacterParameter p = a.AffectParameter();
					CharacterParameter p2 = b.AffectParameter();
					switch (_sortType)
					{
						case BattleConst.TargetSort.SORT_ASC:
							return TargetComparator(a, b);
						case BattleConst.TargetSort.SORT_DESC:
							return TargetComparator(b, a);
						case BattleConst.TargetSort.AGILITY_ASC:
							return (int)p.agility - (int)p2.agility;
						case BattleConst.TargetSort.AGILITY_DESC:
							return (int)p2.agility - (int)p.agility;
						case BattleConst.TargetSort.DODGE_ASC:
							return (int)p.dodge - (int)p2.dodge;
						case BattleConst.TargetSort.DODGE_DESC:
							return (int)p2.dodge - (int)p.dodge;
						case BattleConst.TargetSort.HIT_ASC:
							return (int)p.hit - (int)p2.hit;
						case BattleConst.TargetSort.HIT_DESC:
							return (int)p2.hit - (int)p.hit;
						case BattleConst.TargetSort.HP_ASC:
							return (int)a.currentHp - (int)b.currentHp;
						case BattleConst.TargetSort.HP_DESC:
							return (int)b.currentHp - (int)a.currentHp;
						case BattleConst.TargetSort.PHYSICAL_ATTACK_ASC:
							return (int)p.physicalAttack - (int)p2.physicalAttack;
						case BattleConst.TargetSort.PHYSICAL_ATTACK_DESC:
							return (int)p2.physicalAttack - (int)p.physicalAttack;
						case BattleConst.TargetSort.PHYSICAL_DEFENSE_ASC:
							return (int)p.physicalDefense - (int)p2.physicalDefense;
						case BattleConst.TargetSort.PHYSICAL_DEFENSE_DESC:
							return (int)p2.physicalDefense - (int)p.physicalDefense;
						case BattleConst.TargetSort.MAGIC_ATTACK_ASC:
							return (int)p.magicAttack - (int)p2.magicAttack;
						case BattleConst.TargetSort.MAGIC_ATTACK_DESC:
							return (int)p2.magicAttack - (int)p.magicAttack;
						case BattleConst.TargetSort.MAGIC_DEFENSE_ASC:
							return (int)p.magicDefense - (int)p2.magicDefense;
						case BattleConst.TargetSort.MAGIC_DEFENSE_DESC:
							return (int)p2.magicDefense - (int)p.magicDefense;
						// Ties on the resistance value fall back to TargetComparator in the same
						// direction, so the order stays deterministic.
						case BattleConst.TargetSort.RESIST_FIRE_ASC:
							// 敵の耐性が強い順
							if (a.info.revisionAttrFire == b.info.revisionAttrFire)
							{
								return TargetComparator(a, b);
							}
							return a.info.revisionAttrFire - b.info.revisionAttrFire;
						case BattleConst.TargetSort.RESIST_FIRE_DESC:
							// 敵の耐性が弱い順
							if (a.info.revisionAttrFire == b.info.revisionAttrFire)
							{
								return TargetComparator(b, a);
							}
							return b.info.revisionAttrFire - a.info.revisionAttrFire;
						case BattleConst.TargetSort.RESIST_WATER_ASC:
							if (a.info.revisionAttrWater == b.info.revisionAttrWater)
							{
								return TargetComparator(a, b);
							}
							return a.info.revisionAttrWater - b.info.revisionAttrWater;
						case BattleConst.TargetSort.RESIST_WATER_DESC:
							if (a.info.revisionAttrWater == b.info.revisionAttrWater)
							{
								return TargetComparator(b, a);
							}
							return b.info.revisionAttrWater - a.info.revisionAttrWater;
						case BattleConst.TargetSort.RESIST_EARTH_ASC:
							if (a.info.revisionAttrEarth == b.info.revisionAttrEarth)
							{
								return TargetComparator(a, b);
							}
							return a.info.revisionAttrEarth - b.info.revisionAttrEarth;
						case BattleConst.TargetSort.RESIST_EARTH_DESC:
							if (a.info.revisionAttrEarth == b.info.revisionAttrEarth)
							{
								return TargetComparator(b, a);
							}
							return b.info.revisionAttrEarth - a.info.revisionAttrEarth;
						case BattleConst.TargetSort.RESIST_LIGHT_ASC:
							if (a.info.revisionAttrLight == b.info.revisionAttrLight)
							{
								return TargetComparator(a, b);
							}
							return a.info.revisionAttrLight - b.info.revisionAttrLight;
						case BattleConst.TargetSort.RESIST_LIGHT_DESC:
							if (a.info.revisionAttrLight == b.info.revisionAttrLight)
							{
								return TargetComparator(b, a);
							}
							return b.info.revisionAttrLight - a.info.revisionAttrLight;
						case BattleConst.TargetSort.RESIST_DARK_ASC:
							if (a.info.revisionAttrDark == b.info.revisionAttrDark)
							{
								return TargetComparator(a, b);
							}
							return a.info.revisionAttrDark - b.info.revisionAttrDark;
						case BattleConst.TargetSort.RESIST_DARK_DESC:
							if (a.info.revisionAttrDark == b.info.revisionAttrDark)
							{
								return TargetComparator(b, a);
							}
							return b.info.revisionAttrDark - a.info.revisionAttrDark;
						default:
							return 0;
					}
				});
			}
		}

		// The first cnt entries are taken. A list shorter than cnt is returned whole.
		if (cnt > 0 && cnt <= aa.Count)
		{
			return aa.GetRange(0, cnt);
		}
		return aa;
	}

	/// <summary>
	/// Orders by info.sort, then by actorId read as a long, so two distinct ids never compare equal
	/// unless they convert to the same number.
	/// </summary>
	private int TargetComparator(CharacterBaseModel _a, CharacterBaseModel _b)
	{
		if (_a.info.sort == _b.info.sort)
		{
			if (_a.actorId.ToLong() > _b.actorId.ToLong())
			{
				return 1;
			}
			else if (_a.actorId.ToLong() < _b.actorId.ToLong())
			{
				return -1;
			}
			return 0;
		}

		return _a.info.sort - _b.info.sort;
	}

}
}
