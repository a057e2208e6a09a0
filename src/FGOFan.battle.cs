/*
 * Collects battle statistics: each attacker's damage totals split by defender and by normal versus
 * limit-burst hits, each attacker's biggest single hits, battle-wide skill, attack and burst
 * counters, and a list of defeat logs. The Add methods feed it during battle. GetParameter
 * flattens everything into a string-keyed dictionary of scalars and int arrays. Clear resets all
 * state for the next battle.
 */
namespace Saga
{
  using Object = UnityEngine.Object;
  using System;
  using System.Runtime.CompilerServices;
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;
  using System.Linq;
  using Random = UnityEngine.Random;

  public class BattleValuesTotalize
  {
    /// <summary>
    /// Keyed by actor id; each entry holds that attacker's totals and maxima.
    /// </summary>
    private Dictionary<string, BattleValuesTotalize.BattleValueParams> charactersTotalList;
    private int actionSkill;
    private int autoSkill;
    private int attack;
    private int burst;
    private List<Dictionary<string, object>> defeatLogs = new List<Dictionary<string, object>>();

    public BattleValuesTotalize()
    {
      this.charactersTotalList = new Dictionary<string, BattleValuesTotalize.BattleValueParams>();
    }

    public Dictionary<string, object> GetParameter(float _time, float _fps)
    {
      int maxBurstDamage = 0;
      List<int> burstDamages = new List<int>();
      List<int> damageTriples = new List<int>();
      List<int> maxDamageTriples = new List<int>();
      foreach (KeyValuePair<string, BattleValuesTotalize.BattleValueParams> charactersTotal in this.charactersTotalList)
      {
        BattleValuesTotalize.BattleValueParams battleValueParams = charactersTotal.Value;
        // Attackers with no burst hits add nothing here, so max_limit_burst_damage stays 0 when no
        // burst landed.
        if (battleValueParams.burstDamages.Values.Count > 0)
        {
          burstDamages.AddRange(battleValueParams.burstDamages.Values);
          if (maxBurstDamage < battleValueParams.burstMaxDamage)
            maxBurstDamage = battleValueParams.burstMaxDamage;
        }
        // Each normal damage entry becomes three ints in a row: the attacker's characterId, the
        // defender key's text before the first underscore parsed with ToInt, and the total. For
        // example, a key "1203_2" with 4500 from character 77 adds 77, 1203, 4500.
        foreach (KeyValuePair<string, int> damage in battleValueParams.damages)
        {
          damageTriples.Add(battleValueParams.characterId);
          string[] strArray = damage.Key.Split('_');
          damageTriples.Add(strArray[0].ToInt());
          damageTriples.Add(damage.Value);
        }
        // maxDamageCharacterId stays 0 until a normal hit sets it, so an attacker with no such hit
        // adds no max_damage triple.
        if (battleValueParams.maxDamageCharacterId != 0)
        {
          maxDamageTriples.Add(battleValueParams.characterId);
          maxDamageTriples.Add(battleValueParams.maxDamageCharacterId);
          maxDamageTriples.Add(battleValueParams.maxDamage);
        }
      }
      // The "defeat" value is the live defeatLogs list, so a later Clear also empties it inside
      // the returned dictionary.
      return new Dictionary<string, object>()
      {
        ["enemy"] = 0,
        ["time"] = _time,
        ["fps"] = _fps,
        ["action_skill_count"] = this.actionSkill,
        ["auto_skill_count"] = this.autoSkill,
        ["limit_burst_count"] = this.burst,
        ["max_limit_burst_damage"] = maxBurstDamage,
        ["limit_burst_damage"] = burstDamages.ToArray(),
        ["max_damage"] = maxDamageTriples.ToArray(),
        ["damage"] = damageTriples.ToArray(),
        ["defeat"] = this.defeatLogs
      };
    }

    public void Clear()
    {
      this.charactersTotalList.Clear();
      this.defeatLogs.Clear();
      this.actionSkill = 0;
      this.autoSkill = 0;
      this.attack = 0;
      this.burst = 0;
    }

    public void AddCharacter(int _characterId, string _actorId)
    {
      // A repeated actor id is ignored and keeps its first characterId.
      if (this.charactersTotalList.ContainsKey(_actorId))
        return;
      this.charactersTotalList.Add(_actorId, new BattleValuesTotalize.BattleValueParams(_actorId));
      this.charactersTotalList[_actorId].characterId = _characterId;
    }

    public void AddDamage(string _atkActorId, string _defId, int _value, bool _isBurst)
    {
      // An attacker never registered through AddCharacter gets an entry whose characterId stays 0,
      // and that 0 then appears in the output triples.
      if (!this.charactersTotalList.ContainsKey(_atkActorId))
        this.charactersTotalList.Add(_atkActorId, new BattleValuesTotalize.BattleValueParams(_atkActorId));
      Dictionary<string, int> dictionary = this.charactersTotalList[_atkActorId].damages;
      if (_isBurst)
        dictionary = this.charactersTotalList[_atkActorId].burstDamages;
      // Totals add up per defender key, kept separately for burst and normal hits.
      if (!dictionary.ContainsKey(_defId))
        dictionary.Add(_defId, _value);
      else
        dictionary[_defId] += _value;
      if (_isBurst)
      {
        // The maxima track the largest single _value, not the per-defender total. An equal value
        // keeps the earlier record.
        if (this.charactersTotalList[_atkActorId].burstMaxDamage >= _value)
          return;
        this.charactersTotalList[_atkActorId].burstMaxDamage = _value;
      }
      else
      {
        if (this.charactersTotalList[_atkActorId].maxDamage >= _value)
          return;
        // The defender key's numeric prefix is stored as the max-damage target: "1203_2" stores
        // 1203.
        string[] strArray = _defId.Split('_');
        this.charactersTotalList[_atkActorId].maxDamage = _value;
        this.charactersTotalList[_atkActorId].maxDamageCharacterId = strArray[0].ToInt();
      }
    }

    /// <summary>
    /// The actor id is not used by this or the other counters below; they are totals for the whole
    /// battle.
    /// </summary>
    public void AddActionSkill(string _actorId, int _value)
    {
      this.actionSkill += _value;
    }

    public void AddAutoSkill(string _actorId, int _value)
    {
      this.autoSkill += _value;
    }

    public void AddAttack(string _actorId, int _value)
    {
      this.attack += _value;
    }

    public void AddBurst(string _actorId, int _value)
    {
      this.burst += _value;
    }

    public void AddDefeatEnemy(Dictionary<string, object> _defeatLog)
    {
      this.defeatLogs.Add(_defeatLog);
    }

    public class BattleValueParams
    {
      public string actorId;
      public int characterId;
      public Dictionary<string, int> damages;
      public int maxDamage;
      public int maxDamageCharacterId;
      public Dictionary<string, int> burstDamages;
      public int burstMaxDamage;

      public BattleValueParams(string _actorId)
      {
        this.damages = new Dictionary<string, int>();
        this.burstDamages = new Dictionary<string, int>();
        this.actorId = _actorId;
      }
    }
  }
}
