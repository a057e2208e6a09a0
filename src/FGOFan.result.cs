/*
 * Drives a result popup that shows, for each party, up to five characters ranked by attack value,
 * each with an icon, a gauge and a number that count up. SetDisplayMvpParty and SetRivalPlayerName
 * configure the popup before use. CreateRanking builds one CharacterRanking animator per shown
 * slot into tickList. Open shows the popup and starts playback, and Update advances every animator
 * each frame until all have finished. Gauges are scaled against the single highest value across
 * all parties, so the bars of both sides can be compared.
 */
namespace Saga
{
  using System;
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.UI;
  using System.Linq;
  using Random = UnityEngine.Random;
  using Object = UnityEngine.Object;
  using System.Runtime.CompilerServices;

  public class TotalAttackValuesPopup : MonoBehaviour
  {
    /// <summary>
    /// Parties whose rankings get tied values broken so one entry leads. Must be filled before
    /// CreateRanking.
    /// </summary>
    private List<CharacterConst.PartyType> displayMvpParty = new List<CharacterConst.PartyType>();
    private Dictionary<CharacterConst.PartyType, string> partyContentMap = new Dictionary<CharacterConst.PartyType, string>();
    /// <summary>
    /// Animators still running; Update drops each one once it reports finished.
    /// </summary>
    private List<TotalAttackValuesPopup.CharacterRanking> tickList = new List<TotalAttackValuesPopup.CharacterRanking>();
    private bool isPlaying;
    private string rivalPlayerName;

    public TotalAttackValuesPopup()
    {
    }

    private void Update()
    {
      // Nothing advances before Open or after Close, even if tickList holds entries.
      if (!this.isPlaying || this.tickList.Count == 0)
        return;
      for (int index = 0; index < this.tickList.Count; ++index)
        this.tickList[index].FrameTick();
      this.tickList.RemoveAll((Predicate<TotalAttackValuesPopup.CharacterRanking>) (t =>
      {
        bool flag = true;
        return t.isFinished == flag;
      }));
      if (this.tickList.Count != 0)
        return;
      this.isPlaying = false;
    }

    protected virtual void DefinePartyContent()
    {
      // Uses Dictionary.Add, so calling CreateRanking twice on one instance throws on the repeated
      // key. Subclasses can override this to change the party content paths.
      this.partyContentMap.Add(CharacterConst.PartyType.PLAYER, "Content/PlayerParty");
      this.partyContentMap.Add(CharacterConst.PartyType.ENEMY, "Content/EnemyParty");
    }

    public void CreateRanking(Dictionary<CharacterConst.PartyType, AttackValuesTotalize> _rankingData, bool _isWin)
    {
      this.DefinePartyContent();
      float val = 0.0f;
      foreach (KeyValuePair<CharacterConst.PartyType, AttackValuesTotalize> keyValuePair in _rankingData)
      {
        bool isAvoidSameMvp = this.displayMvpParty.Contains(keyValuePair.Key);
        // The first pass rebuilds each ranking without the cache, applying tie-breaking to MVP
        // parties, and finds the highest value over all parties. That rebuild also refreshes the
        // cache read in the second pass, so both passes see the same order and the same bumped
        // values.
        List<AttackValuesTotalize.AttackValueParams> forRanking = keyValuePair.Value.GetForRanking(false, isAvoidSameMvp);
        for (int index = 0; index < forRanking.Count; ++index)
        {
          AttackValuesTotalize.AttackValueParams attackValueParams = forRanking[index];
          val = Mathf.Max((float) attackValueParams.value, val);
        }
      }
      foreach (KeyValuePair<CharacterConst.PartyType, string> partyContent in this.partyContentMap)
      {
        Transform transform = this.transform.Find(partyContent.Value);
        // A party whose content path is missing from the prefab is skipped.
        if (!(transform == null))
        {
          if (_rankingData.ContainsKey(partyContent.Key))
          {
            List<AttackValuesTotalize.AttackValueParams> forRanking = _rankingData[partyContent.Key].GetForRanking(true, false);
            for (int index = 0; index < 5; ++index)
            {
              Transform charaTrans = transform.Find("Rankings/Character_" + (index + 1).ToString());
              // Only the top five entries are shown; a slot past the end of the list has all its
              // children hidden.
              if (forRanking.Count <= index)
              {
                foreach (Transform child in charaTrans)
                  child.gameObject.SetActive(false);
              }
              else
              {
                AttackValuesTotalize.AttackValueParams attackValueParams = forRanking[index];
                TotalAttackValuesPopup.CharacterRanking characterRanking = new TotalAttackValuesPopup.CharacterRanking(attackValueParams.info, charaTrans);
                // Fill and duration are both value divided by the overall max. With a max of 2000
                // and a value of 500, the bar fills to 0.25 in 0.25 s while the top character
                // takes a full 1 s, so all bars grow at the same speed. When the max is 0, both
                // are 0.
                float num = val > 0.0f ? attackValueParams.value / val : 0.0f;
                characterRanking.Setting(new TotalAttackValuesPopup.CharacterRanking.AnimSetting(num * 1f, num, attackValueParams.value));
                // On a loss, the MVP icon is hidden in every shown slot.
                if (!_isWin)
                {
                  Transform mvpIcon = charaTrans.FindChild("IcoMvp");
                  if (mvpIcon != null)
                    mvpIcon.gameObject.SetActive(false);
                }
                this.tickList.Add(characterRanking);
              }
            }
          }
          else
          {
            // A party with no ranking data has all five slots emptied.
            for (int index = 0; index < 5; ++index)
            {
              foreach (Transform child in transform.Find("Rankings/Character_" + (index + 1).ToString()))
                child.gameObject.SetActive(false);
            }
          }
        }
      }
    }

    public void SetDisplayMvpParty(CharacterConst.PartyType _partyType)
    {
      this.displayMvpParty.Add(_partyType);
    }

    public void SetRivalPlayerName(string _name)
    {
      this.rivalPlayerName = _name;
    }

    public void Open()
    {
      this.gameObject.SetActive(true);
      this.isPlaying = true;
      // Without a rival name, the enemy header keeps the text it already has.
      if (this.rivalPlayerName == null)
        return;
      this.transform.Find("Content/EnemyParty/HeaderLabel/Text").GetComponent<I18nText>().text = this.rivalPlayerName;
    }

    public void Close()
    {
      this.isPlaying = false;
      this.gameObject.SetActive(false);
      SoundPlayer.Instance.PlayButtonCancel();
    }

    private class CharacterRanking
    {
      private TotalAttackValuesPopup.CharacterRanking.AnimSetting setting;
      private Text valueText;
      private Slider fillImage;
      private float clockTime;

      public CharacterRanking(Character chara, Transform _charaTrans)
      {
        // The new icon is centered on its anchors and parented under Icon with worldPositionStays
        // false, so its local zero position holds.
        GameObject gameObject = _charaTrans.Find("Icon").gameObject;
        CharacterRawIcon characterRawIcon = CharacterHelper.CreateIcon(chara, CharacterRawIcon.DefineParts.BATTLE_ICON);
        RectTransform transform = characterRawIcon.transform as RectTransform;
        transform.anchorMin = new Vector2(0.5f, 0.5f);
        transform.anchorMax = new Vector2(0.5f, 0.5f);
        ((Transform) transform).localPosition = Vector3.zero;
        ((Transform) transform).SetParent(gameObject.transform, false);
        this.valueText = _charaTrans.Find("Value").GetComponent<Text>();
        this.fillImage = _charaTrans.Find("Gauge").GetComponent<Slider>();
        ((Selectable) this.fillImage).interactable = false;
        this.isFinished = false;
      }

      public bool isFinished { get; private set; }

      public void Setting(TotalAttackValuesPopup.CharacterRanking.AnimSetting _setting)
      {
        this.setting = _setting;
      }

      public void FrameTick()
      {
        if (this.isFinished)
          return;
        this.clockTime += Time.deltaTime;
        // Progress is clamped to 1. With a duration of 0, a positive clockTime divides to infinity
        // and is clamped, so the slot finishes on its first tick.
        float num = Mathf.Min(1f, this.clockTime / this.setting.duration);
        // "#,0" adds digit grouping and drops decimals: toValue 1234 at progress 0.5 shows 617.
        this.valueText.text = string.Format("{0:#,0}", (float) this.setting.toValue * num);
        this.fillImage.value = this.setting.toFill * num;
        // The slot finishes only when progress reaches exactly 1, which the clamp gives once
        // clockTime reaches duration.
        if ((double) num != 1.0)
          return;
        this.isFinished = true;
      }

      public struct AnimSetting
      {
        public const float MAX_DURATION = 1f;
        /// <summary>
        /// duration is the count-up time in seconds, toFill is the final gauge value between 0 and
        /// 1, and toValue is the number shown at the end.
        /// </summary>
        public readonly float duration;
        public readonly float toFill;
        public readonly int toValue;

        public AnimSetting(float _duration, float _toFill, int _toValue)
        {
          this.duration = _duration;
          this.toFill = _toFill;
          this.toValue = _toValue;
        }
      }
    }
  }
}
