/*
 * Keeps a running attack total for each character, keyed by character id plus actor id, and turns
 * those totals into a ranking sorted from highest to lowest. Add creates entries or adds to them.
 * SetCharacterInfo attaches each entry's Character from the battle model. GetForRanking copies the
 * list, can break ties, sorts it and caches the result. Add and Clear leave that cache in place,
 * so callers pass _useCache false to rebuild it.
 */
namespace Saga
{
  using System.Collections.Generic;
  using System;
  using System.Runtime.CompilerServices;
  using UnityEngine;
  using System.Linq;

  public class AttackValuesTotalize
  {
    private List<AttackValuesTotalize.AttackValueParams> charactersTotalList = new List<AttackValuesTotalize.AttackValueParams>();
    private List<AttackValuesTotalize.AttackValueParams> rankingCache;

    public AttackValuesTotalize()
    {
    }

    /// <summary>
    /// Returns -1 when no entry matches both ids.
    /// </summary>
    public int IndexOf(int _characterId, string _actorId)
    {
      return this.charactersTotalList.FindIndex((Predicate<AttackValuesTotalize.AttackValueParams>) (val =>
      {
        if (val.characterId == _characterId)
          return val.actorId.CompareTo(_actorId) == 0;
        return false;
      }));
    }

    public void Add(int _characterId, string _actorId, int _value)
    {
      // The entry is created even when _value is 0, so a character that dealt nothing still shows
      // in the ranking with 0.
      int index = this.IndexOf(_characterId, _actorId);
      if (index == -1)
      {
        AttackValuesTotalize.AttackValueParams attackValueParams = new AttackValuesTotalize.AttackValueParams(_actorId, _characterId, 0);
        this.charactersTotalList.Add(attackValueParams);
        index = this.charactersTotalList.IndexOf(attackValueParams);
      }
      if (_value == 0)
        return;
      this.charactersTotalList[index].value += _value;
    }

    public void Clear()
    {
      this.charactersTotalList.Clear();
    }

    public void SetCharacterInfo(BattleModel _battleModel)
    {
      for (int index = 0; index < this.charactersTotalList.Count; ++index)
      {
        AttackValuesTotalize.AttackValueParams charactersTotal = this.charactersTotalList[index];
        // The actor's model is cast to CharacterBaseModel to read its info, which the result popup
        // later uses to build each character's icon.
        CharacterBaseModel model = _battleModel.FindActor(charactersTotal.actorId).model as CharacterBaseModel;
        charactersTotal.info = model.info;
      }
    }

    public List<AttackValuesTotalize.AttackValueParams> GetForRanking(bool _useCache = true, bool _isAvoidSameMvp = false)
    {
      if (_useCache && this.rankingCache != null)
        return this.rankingCache;
      // The copy holds the same entry objects, so value bumps made by AvoidSameMvp also change the
      // stored totals.
      List<AttackValuesTotalize.AttackValueParams> ranking = new List<AttackValuesTotalize.AttackValueParams>(this.charactersTotalList);
      if (_isAvoidSameMvp)
        ranking = AttackValuesTotalize.AvoidSameMvp(ranking);
      // Sorts in descending order: for a.value 30 and b.value 50 the comparer returns 20, which
      // puts b first.
      ranking.Sort((a, b) => b.value - a.value);
      this.rankingCache = ranking;
      return ranking;
    }

    private static List<AttackValuesTotalize.AttackValueParams> AvoidSameMvp(List<AttackValuesTotalize.AttackValueParams> _list)
    {
      // Shuffling first makes it random which of the tied entries keeps the plain value.
      _list = ListExtentions.Shuffle<AttackValuesTotalize.AttackValueParams>(_list);
      int maxValue = 0;
      for (int index = 0; index < _list.Count; ++index)
      {
        AttackValuesTotalize.AttackValueParams attackValueParams = _list[index];
        // Only an entry equal to the running maximum is bumped. For shuffled values 50, 50, 30,
        // the second 50 gets a random amount from BattleRandom.Next(1, 100) added, so a single
        // entry ends on top. A maximum of 0 never triggers a bump.
        if (maxValue != 0 && maxValue == attackValueParams.value)
          attackValueParams.value += BattleRandom.Next(1, 100);
        maxValue = Mathf.Max(maxValue, attackValueParams.value);
      }
      return _list;
    }

    public class AttackValueParams
    {
      public string actorId;
      public int characterId;
      public int value;
      public Character info;

      public AttackValueParams(string _actorId, int _characterId, int _value)
      {
        this.actorId = _actorId;
        this.characterId = _characterId;
        this.value = _value;
      }
    }
  }
}
