/*
 * Handles party formation for a connect battle without a timer or any network exchange:
 * StorePartyData loads the connect battle scene straight away with a copy of the battle data.
 * SetCharacterList adds the characters to that data first, and the other members do nothing or
 * return fixed values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

namespace Saga
{
    public class ConnectBattleParty : IPartyTypeProcess
    {
        /// <summary>予約情報</summary>
        private Dictionary<string, object> battleData;
        /// <summary>パーティ編成</summary>
        private PartyFormation partyFormation;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConnectBattleParty(Dictionary<string, object> _data, PartyFormation _partyFormation)
        {
            if (_data != null)
            {
                // Copied so that adding "characters" does not change the caller's dictionary, and
                // with null data the scene is loaded with null.
                battleData = new Dictionary<string, object>(_data);
            }

            partyFormation = _partyFormation;
        }

        /// <summary>
        /// パーティデータの保存
        /// </summary>
        public IEnumerator StorePartyData(Action<int> _callback)
        {
            // The scene loads at once without sending a packet, and the callback then receives 1.
            SceneManager.Instance.LoadScene(SceneManager.SceneId.CONNECT_BATTLE, battleData);
            _callback.Invoke(1);

            // Ends the iterator, so all the work happens on the first MoveNext.
            yield break;
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public void BackScene()
        {

        }

        /// <summary>
        /// ホームに戻る
        /// </summary>
        public void ReturnHome()
        {

        }
        
        /// <summary>
        /// 開始処理
        /// </summary>
        public void Start(Transform _root)
        {
            
        }

        /// <summary>
        /// 更新
        /// </summary>
        public int Update()
        {
            // Always 0, since this party type has no time limit.
            return 0;
        }

        /// <summary>
        /// キャラクター情報（ユーザーが持ってるキャラクター情報）をセット
        /// </summary>
        /// <param name="_characters">キャラクター情報</param>
        public void SetCharacterList(List<Character> _characters)
        {
            if (_characters != null)
            {
                if (battleData != null)
                {
                    // Stores the caller's list itself, so later changes to it show in battleData,
                    // and a second call throws ArgumentException because the key already exists.
                    battleData.Add("characters", _characters);
                }
            }
        }

        public void SetMercenary(OtherPlayer _otherPlayer, int _sort)
        {

        }

        /// <summary>
        /// パケット受信
        /// </summary>
        public void ReceivePacket(IMessage _msg)
        {
            
        }

        public bool IsActiveIcon(PartyListUIView.CharacterListSimpleIcon _icon)
        {
            // Every icon is shown as active.
            return true;
        }

        public void IconUpdate(CharacterIcon _icon)
        {
            
        }
    }
}
