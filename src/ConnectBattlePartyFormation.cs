/*
 * Party formation strategy for a connect battle. It keeps the battle data passed in; when the
 * party is confirmed, it adds the chosen characters and slot to that data and loads the
 * connect-battle scene with it. Icons get the event badge for the formation's EventId, saving
 * happens on each slot change, and the mercenary tab is off. Owned-character icons are reordered
 * so limited and special-type characters come first, and most other strategy hooks do nothing.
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
    /// コネクトバトルパーティ生成クラス
    /// </summary>
    public class ConnectBattlePartyFormation : IPartyFormationStrategy
    {
        #region Variables

        /// <summary>
        /// パーティ編成からのデータ格納
        /// </summary>
        private PartyFormation2 partyFormation;

        /// <summary>
        /// shift で引き継ぐデータ
        /// </summary>
        private Dictionary<string, object> battleData;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Only keeps references. When _data is null, both fields stay null.
        /// </summary>
        public ConnectBattlePartyFormation(Dictionary<string, object> _data, PartyFormation2 _partyFormation)
        {
            // バトル情報がなければ return
            if (_data == null)
            {
                return;
            }

            this.partyFormation = _partyFormation;
            this.battleData = _data;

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
            // 最後にパーティ切り替えたクエストデータを残しておく
            battleData.Add("characters", _characters);
            // Dictionary.Add throws if characters or slot is already in battleData, so the
            // dictionary must not already hold them when a party is confirmed.
            battleData.Add("slot", _slot);
            // The characters and slot reach the connect-battle scene inside the same dictionary
            // the constructor received.
            SceneManager.Instance.LoadScene(SceneManager.SceneId.CONNECT_BATTLE, battleData);
            // yield break ends the coroutine right after the scene load is requested, without
            // waiting a frame.
            yield break;
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        void IPartyFormationStrategy.OnUpdate() { }

        /// <summary>
        /// packet受け取り処理
        /// </summary>
        /// <param name="_msg"></param>
        void IPartyFormationStrategy.ReceivePacket(IMessage _msg)
        {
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
            // Clears mercenary state in the shared party holder. The mercenary tab itself stays
            // disabled.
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
            // An icon can land in both lists. It then ends among the limited ones, because they
            // are moved last.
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
                // Bubble sort with a strict comparison. Each pass carries the largest special type
                // to index sorted-1, giving descending order with ties kept in place.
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
            // Reversed so that SetAsFirstSibling, which puts each icon on top in turn, leaves the
            // highest type first. Example: 2, 1, 3 sorts to 3, 2, 1, reverses to 1, 2, 3, and ends
            // on screen as 3, 2, 1.
            specialTypeCharacters.Reverse();

            foreach (PartyListUIView.CharacterListSimpleIcon icon in specialTypeCharacters)
            {
                GameObject obj = icon.GetIconObject();
                obj.transform.SetAsFirstSibling();
            }

            // Moved after the special types, so limited, disabled characters end up at the very
            // top.
            foreach (PartyListUIView.CharacterListSimpleIcon icon in limitedCharacters)
            {
                GameObject obj = icon.GetIconObject();
                obj.transform.SetAsFirstSibling();
            }
        }

        /// <summary>
        /// No icon is treated as inactive by this strategy.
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
            // The slot change button is enabled on every call here.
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
