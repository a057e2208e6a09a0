/*
 * Runs the party formation screen for joining a connect battle, as an IPartyFormationStrategy. The
 * constructor reads the remaining reserve time from the battle data and shows a countdown label.
 * OnUpdate recomputes the seconds left from the UTC time taken at construction; when they reach
 * zero it disconnects from the connect-battle server, closes any open UnsetDialog box and shows a
 * message whose dismissal loads the home scene. StorePartyData adds the chosen characters and slot
 * to the same battle dictionary, stores it as party scene data and closes the screen after a fade.
 * Owned-character icons are reordered so limited and special-type characters come first.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

#endregion using

namespace Saga
{
    /// <summary>
    /// コネクトバトル集結クエスト パーティ編成クラス
    /// </summary>
    public class ConnectBattleJoinPartyFormation : IPartyFormationStrategy
    {
        #region Valiables

        /// <summary>
        /// パーティ編成からのデータ格納
        /// </summary>
        private PartyFormation2 partyFormation;

        /// <summary>
        /// shift で引き継ぐデータ
        /// </summary>
        private Dictionary<string, object> battleData;

        /// <summary>
        /// 予約時間渡りのバトル開始残り時間
        /// </summary>
        private int reserveTimeSencond;

        /// <summary>
        /// 経過した時間（秒）
        /// </summary>
        private double elapsedTimeSecond;

        /// <summary>
        /// 操作したタイミング
        /// </summary>
        private DateTime reserveStartTime;

        /// <summary>
        /// 終戦時間が来たかどうか
        /// </summary>
        private bool isTimeOver;

        /// <summary>
        /// Localized format string that OnUpdate fills, through string.Format, with the formatted
        /// remaining time.
        /// </summary>
        private string fomatText;

        /// <summary>
        /// Countdown label object. The constructor picks it by whether the equipment_preset feature
        /// is open, and it is hidden once time runs out.
        /// </summary>
        private GameObject reserveTimer;

        /// <summary>
        /// Text component under reserveTimer that OnUpdate rewrites on every call while time
        /// remains.
        /// </summary>
        private StyledText timeText;

        #endregion Variables

        #region Constructor
      
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_partyFormation">PartyFormation2</param>
        public ConnectBattleJoinPartyFormation(Dictionary<string, object> _data, PartyFormation2 _partyFormation)
        {
            // バトル情報がなければ return
            if (_data == null)
            {
                // With no battle data no field is set and no countdown is shown.
                return;
            }

            this.partyFormation = _partyFormation;
            this.battleData = _data;

            // Without a reserve_time entry reserveTimeSencond stays 0, so the first OnUpdate
            // already takes the time-over path.
            if (battleData.ContainsKey("reserve_time"))
            {
                reserveTimeSencond = battleData["reserve_time"].ToInt();
            }

            this.fomatText = I18n.Instance.t("deadline_connect");
            // The screen has two layouts, and the equipment_preset feature decides which
            // ReserveTime object holds the countdown.
            if (GameManager.GetFeature().IsOpened("equipment_preset"))
            {
                this.reserveTimer = _partyFormation.transform.Find("PartyUnitArea/PresetLayoutReserveTime").gameObject;
            }
            else
            {
                this.reserveTimer = _partyFormation.transform.Find("PartyUnitArea/ReserveTime").gameObject;
            }
            this.timeText = reserveTimer.transform.FindChild("Text").GetComponent<StyledText>();
            this.reserveTimer.SetActive(value: true);
            this.isTimeOver = false;
            // Countdown origin: OnUpdate measures elapsed seconds from this moment, so
            // reserve_time counts as the seconds left at construction.
            this.reserveStartTime = TimeUtil.UtcNow;
        }

        #endregion Constructor

        #region Functions
        
        /// <summary>
        /// パーティ編成情報の店頭
        /// </summary>
        /// <param name="_characters">編成キャラのリスト</param>
        /// <param name="_otherPlayer">援助ユーザー</param>
        /// <param name="_sort">キャラソート</param>
        /// <param name="_slot">保存ボタン</param>
        /// <returns></returns>
        IEnumerator IPartyFormationStrategy.StorePartyData(List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot)
        {
            // Dictionary.Add throws when the key is already present, so this relies on battleData
            // not yet holding characters or slot. It is the same dictionary the constructor
            // received.
            battleData.Add("characters", _characters);
            battleData.Add("slot", _slot);
            SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY, battleData);

            // The screen is closed only after the fade-out ends, which the coroutine checks once
            // per frame.
            LoadingManager.Instance.FadeOut(0.1f, true);
            while(LoadingManager.Instance.isFadeing)
            {
                yield return null;
            }
            partyFormation.Close();
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        void IPartyFormationStrategy.OnUpdate()
        {
            // 予約時間から何秒経過したのか
            elapsedTimeSecond = (TimeUtil.UtcNow - this.reserveStartTime).TotalSeconds;

            // Example: a reserve of 90 with 30.7 seconds elapsed gives 90 - 30 = 60. The cast
            // truncates, so a started second still counts as remaining, and Mathf.Max clamps any
            // overrun to 0.
            int remainingSecond = Mathf.Max(this.reserveTimeSencond - (int)elapsedTimeSecond, 0);      // 終戦もマイナスにはならない

            if (remainingSecond > 0)
            {
                TimeSpan remainingTimeSpan = new TimeSpan(0, 0, remainingSecond);
                timeText.text = string.Format(fomatText, StringCommon.FormatTimeSpan((TimeSpan)remainingTimeSpan));

                // Moving the label to the last sibling keeps it drawn above the other UI under the
                // same parent.
                this.reserveTimer.transform.SetAsLastSibling();
            }
            else
            {
                // 終戦メッセージ
                if (!this.isTimeOver)
                {
                    // Setting this flag makes the time-over handling run only once, even though
                    // OnUpdate keeps being called after zero.
                    this.isTimeOver = true;
                    this.reserveTimer.SetActive(false);

                    // コネクトバトルサーバー接続中なら 接続を切る
                    if (Network.Instance.ConnectBattleServer.IsConnected())
                    {
                        Network.Instance.ConnectBattleServer.Disconnect();
                    }

                    // An open UnsetDialog box is closed first so the time-limit message does not
                    // end up behind it.
                    GameObject dialog = GameObject.Find("UnsetDialog");
                    if (dialog != null)
                    {
                        MessageBox messageBox = dialog.GetComponent<MessageBox>();
                        if (messageBox != null)
                        {
                            messageBox.Close();
                        }
                    }
                    // Dismissing this message loads the home scene, whatever result the box
                    // reports.
                    string mesage = I18n.Instance.t("connectbattle_over_time_limit");
                    // 表示して閉じたらホームへ戻る
                    MessageBox.Show(mesage, (_sender, _result) =>
                    {
                        SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
                    });
                }
            }

        }

        /// <summary>
        /// packet受け取り処理
        /// </summary>
        /// <param name="_msg"></param>
        void IPartyFormationStrategy.ReceivePacket(IMessage _msg)
        {
            // 集結クエスト
            // 接続状態エラーもしくは その他の例外は考慮することにしましたので、こちらの実装は削除
        }
        
        /// <summary>
        /// オープン時の処理
        /// </summary>
        void IPartyFormationStrategy.OnOpen()
        {
            // 特になし
        }

        /// <summary>
        /// 一括保存フラグ: falseは1枠変更ごとに保存する
        /// </summary>
        /// <returns>一括保存を行うか</returns>
        bool IPartyFormationStrategy.IsBulkSave()
        {
            return false;
        }

        void IPartyFormationStrategy.UnitUpdated(List<PartyFormation2.PartyUnit> _characters) { }

        /// <summary>
        /// アイコンの更新処理
        /// </summary>
        /// <param name="_icon">アイコンのクラス</param>
        void IPartyFormationStrategy.IconUpdate(CharacterIcon _icon)
        {
            // Every icon shows the event badge for the formation's EventId.
            CharacterRawIcon.DefineParts parts = CharacterRawIcon.DefineParts.EVENT_ICON;
            _icon.SetImages(parts, this.partyFormation.EventId);
            _icon.SetActives(true, parts);
        }

        /// <summary>
        /// 助っ人のアイコンの表示
        /// </summary>
        /// <param name="_icon">アイコンのクラス</param>
        void IPartyFormationStrategy.MercenaryIconUpdate(CharacterIcon _icon) { }

        /// <summary>
        /// タブの切り替え
        /// </summary>
        /// <param name="_isMercenaryTab">助っ人タブか</param>
        void IPartyFormationStrategy.SwitchMercenary(bool _isMercenaryTab) { }

        /// <summary>
        /// 助っ人タブの切り替えを受け付けるか
        /// </summary>
        /// <returns>助っ人タブの切り替えを受け付けるか</returns>
        bool IPartyFormationStrategy.IsMercenaryEnable() { return false; }

        /// <summary>
        /// 所持キャラの貸し出し依頼できるか
        /// </summary>
        /// <returns>所持キャラの貸し出し依頼できるか</returns>
        bool IPartyFormationStrategy.IsPossibleToRental() { return true; }

        /// <summary>
        /// 助っ人依頼の初期化
        /// </summary>
        void IPartyFormationStrategy.InitializeMercenary(int _eventId)
        {
            // Mercenary state in the shared party holder is reset, although the mercenary tab
            // stays disabled here.
            GameManager.Instance.partyHolder.InitializeMercenary();
        }

        /// <summary>
        /// 助っ人テキストの更新
        /// </summary>
        void IPartyFormationStrategy.UpdateMercenaryText() { }
        
        /// <summary>
        /// 所持キャラアイコンの並び順の設定
        /// </summary>
        /// <param name="_iconList">アイコン一覧</param>
        void IPartyFormationStrategy.SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, Dictionary<string, CharacterBattleData> _characterParams)
        {
            // 制限キャラと制限アクセサリは上へ
            List<PartyListUIView.CharacterListSimpleIcon> limitedCharacters = new List<PartyListUIView.CharacterListSimpleIcon>();
            // An icon can fall into both groups. It then ends among the limited ones, because that
            // group is moved last.
            List<PartyListUIView.CharacterListSimpleIcon> specialTypeCharacters = new List<PartyListUIView.CharacterListSimpleIcon>();
            foreach (PartyListUIView.CharacterListSimpleIcon icon in _iconList.GetIcons())
            {
                if (icon.GetCharacterData().IsLimitedCharacter(this.partyFormation.EventId) &&
                    icon.GetCharacterData().IsDisabled)
                {
                    limitedCharacters.Add(icon);
                }

                if (icon.GetCharacterData().GetSpecialType(this.partyFormation.EventId) > 0)
                {
                    specialTypeCharacters.Add(icon);
                }
            }

            // 配列添え字 0 番目は（システムサイズの指定の関係で）途中ソートしない
            for (int sorted = 1; sorted < specialTypeCharacters.Count; ++sorted)
            {
                // Bubble sort with a strict comparison. Each outer pass carries the largest
                // remaining special type down to index sorted-1, so the list ends in descending
                // order and equal types keep their relative order.
                for (int unsorted = specialTypeCharacters.Count - 1; unsorted >= sorted; --unsorted)
                {
                    if (specialTypeCharacters[unsorted - 1].GetCharacterData().GetSpecialType(this.partyFormation.EventId)
                        < specialTypeCharacters[unsorted].GetCharacterData().GetSpecialType(this.partyFormation.EventId))
                    {
                        var temp = specialTypeCharacters[unsorted - 1];
                        specialTypeCharacters[unsorted - 1] = specialTypeCharacters[unsorted];
                        specialTypeCharacters[unsorted] = temp;
                    }
                }
            }
            // The list is reversed because each SetAsFirstSibling below puts its icon on top, so
            // the last one moved ends first. Example: types 1, 3, 2 sort to 3, 2, 1 and reverse to
            // 1, 2, 3; moved in that order they show as 3, 2, 1. Ties end in their original order.
            specialTypeCharacters.Reverse();

            foreach (PartyListUIView.CharacterListSimpleIcon icon in specialTypeCharacters)
            {
                GameObject obj = icon.GetIconObject();
                obj.transform.SetAsFirstSibling();
            }

            // Limited, disabled characters are moved after the special types, so they sit above
            // them, with the last one collected on top.
            foreach (PartyListUIView.CharacterListSimpleIcon icon in limitedCharacters)
            {
                GameObject obj = icon.GetIconObject();
                obj.transform.SetAsFirstSibling();
            }
        }

        /// <summary>
        /// Every owned character counts as an active icon here.
        /// </summary>
        bool IPartyFormationStrategy.IsActiveIcon(PartyListUIView.SelectableIcon _icon)
        {
            return true;
        }

        /// <summary>
        /// 変更ボタンの有効化
        /// </summary>
        /// <returns>有効か</returns>
        bool IPartyFormationStrategy.IsChangeSlotButtonEnable()
        {
            return true;
        }

        /// <summary>
        /// 画面切り替え後処理
        /// </summary>
        void IPartyFormationStrategy.OnSelected(bool _isRestricted) { }

        /// <summary>
        /// 編成情報のリセット
        /// </summary>
        void IPartyFormationStrategy.Reset() { }

        #endregion Functions
    }
}
