/*
 * Drives party formation for joining a reserved connect battle. The constructor copies the
 * reservation data. Start titles the screen and starts a countdown from "reserve_time", and Update
 * refreshes the countdown each frame. StorePartyData connects to the battle server and sends a
 * reserve-fixing packet with the room id, and an OK reply in ReceivePacket loads the connect
 * battle scene with the data. Leaving through BackScene or ReturnHome before fixing sends a cancel
 * instead. Start must run before Update, because Update reads the timer text and the start time
 * that Start sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Saga
{
    public class ConnectBattleJoinParty : IPartyTypeProcess
    {
        /// <summary>予約制限時間（秒）</summary>
        private int reserveTimeSencond = 0;
        /// <summary>タイマー経過時間（秒）</summary>
        private double elapsedTimeSecond = 0.0;
        /// <summary>タイマー開始時間</summary>
        private DateTime reserveStartTime;
        /// <summary>入場予約態が確定したか</summary>
        private bool isConnectBattleReserveFixed = false;
        /// <summary>時間切れか</summary>
        private bool isTimeOver = false;
        /// <summary>
        /// Format string whose first argument is filled with the formatted remaining time in
        /// Update.
        /// </summary>
        private string fomatText;
        /// <summary>タイマーオブジェクト</summary>
        private GameObject reserveTimer;
        /// <summary>
        /// The "Text" child of whichever timer object Start picked.
        /// </summary>
        private Text timeText;
        /// <summary>予約情報</summary>
        private Dictionary<string, object> battleData;
        /// <summary>パーティ編成</summary>
        private PartyFormation partyFormation;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConnectBattleJoinParty(Dictionary<string, object> _data, PartyFormation _partyFormation)
        {
            // With null data battleData stays null: StorePartyData throws, Start skips the title
            // and time, and both cancel sending and SetCharacterList do nothing.
            if (_data != null)
            {
                // Copied so that keys added later, such as "characters", do not change the
                // caller's dictionary.
                battleData = new Dictionary<string, object>(_data);
            }

            isConnectBattleReserveFixed = false;
            partyFormation = _partyFormation;
        }

        /// <summary>
        /// パーティデータの保存
        /// </summary>
        public IEnumerator StorePartyData(Action<int> _callback)
        {
            // Because this is an iterator, the exception surfaces on the first MoveNext, not when
            // the method is called.
            if (battleData == null)
            {
                throw new Exception(I18n.Instance.t("error_battle_data", "error"));
            }

            //接続されてなければ再接続
            if (!Network.Instance.ConnectBattleServer.IsConnected())
            {
                Network.Instance.ConnectBattleServer.Connect();
            }

            // Yields one frame at a time until the battle server reports a connection.
            while (!Network.Instance.ConnectBattleServer.IsConnected())
            {
                yield return null;
            }

            // Set before sending so that BackScene and ReturnHome stop sending a cancel once
            // fixing has been requested.
            isConnectBattleReserveFixed = true;

            PacketMessage packet = PacketMessage.Create(
                PacketConst.PK_CONNECT_BATTLE_RESERVE_FIXING,
                new Dictionary<string, object>() { { "room_id", Extensions.ToInt(battleData["room_id"]) } }
                );

            Network.Instance.ConnectBattleServer.Send(packet);
            // The callback receives 1 right after the send, and the scene change waits for the
            // reply in ReceivePacket.
            _callback.Invoke(1);
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public void BackScene()
        {
            //画面を抜けて遷移する場合
            if (!isConnectBattleReserveFixed)
            {
                // A cancel is sent only while the reservation is not yet fixed.
                SendReserveCancel();
            }
        }

        /// <summary>
        /// ホームに戻る
        /// </summary>
        public void ReturnHome()
        {
            //ホームに戻る場合
            if (!isConnectBattleReserveFixed)
            {
                SendReserveCancel();
            }
        }
        
        /// <summary>
        /// 開始処理
        /// </summary>
        public void Start(Transform _root)
        {
            if (battleData != null)
            {
                // The indexer throws KeyNotFoundException if "reserve_time" is absent, so that key
                // is required whenever data exists.
                reserveTimeSencond = Extensions.ToInt(battleData["reserve_time"]);

                if (battleData.ContainsKey("battle_id"))
                {
                    int battleId = Extensions.ToInt(battleData["battle_id"]);
                    string text = I18n.Instance.t("event_top_" + battleId, "event_data");
                    if (battleData.ContainsKey("difficulty"))
                    {
                        int difficulty = Extensions.ToInt(battleData["difficulty"]);

                        // For difficulty 3 the title becomes the event text, a space and three
                        // star strings, and a difficulty of 0 or less leaves only the trailing
                        // space.
                        text += " ";

                        for (int i = 0; i < difficulty; i++)
                        {
                            text += I18n.Instance.t("event_star");
                        }
                    }

                    partyFormation.SetTitleText(text);
                }
            }

            fomatText = I18n.Instance.t("deadline_connect");

            //編成プリセットが有効の場合
            if (GameManager.GetFeature().IsOpened("equipment_preset"))
            {
                // The preset feature switches to a different layout, so the matching timer object
                // is used.
                reserveTimer = _root.Find("PartyUnitArea/PresetLayoutReserveTime").gameObject;
            }
            else
            {
                reserveTimer = _root.Find("PartyUnitArea/ReserveTime").gameObject;
            }

            timeText = reserveTimer.transform.FindChild("Text").GetComponent<Text>();
            reserveTimer.SetActive(true);
            isTimeOver = false;
            // Update measures elapsed time from this moment.
            reserveStartTime = TimeUtil.UtcNow;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public int Update()
        {
            // For example, with a reserve_time of 60 and 12.7 seconds elapsed, the cast truncates
            // to 12, leaving 48 seconds to show.
            elapsedTimeSecond = (TimeUtil.UtcNow - reserveStartTime).TotalSeconds;
            int remainingTimeSeconds = Mathf.Max(reserveTimeSencond - (int)elapsedTimeSecond, 0);

            if (remainingTimeSeconds > 0)
            {
                TimeSpan ts = new TimeSpan(0, 0, remainingTimeSeconds);
                timeText.text = string.Format(fomatText, StringCommon.FormatTimeSpan(ts));
                // Moving the timer to the last sibling makes Unity UI draw it above its siblings.
                reserveTimer.transform.SetAsLastSibling();
            }
            else
            {
                // The flag makes Update return 1 only on the first expired frame, and later calls
                // return 0.
                if (!isTimeOver)
                {
                    isTimeOver = true;
                    reserveTimer.SetActive(false);

                    //接続されていたら切断する
                    if (Network.Instance.ConnectBattleServer.IsConnected())
                    {
                        Network.Instance.ConnectBattleServer.Disconnect();
                    }
                    
                    return 1;
                }
            }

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
                    // A copy of the list is stored, and a second call throws ArgumentException
                    // because the "characters" key already exists.
                    battleData.Add("characters", new List<Character>( _characters));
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
            if (_msg == null)
            {
                return;
            }

            switch (_msg.PacketType)
            {
                case PacketConst.PK_CONNECT_BATTLE_RESERVE_FIXING:
                    // On a failed reply, closing the message box disconnects if connected and
                    // returns to the home scene.
                    if (!_msg.IsStateOK)
                    {
                        MessageBox.Show(
                            I18n.Instance.t("error_connection", "error"),
                            (sender, result) => 
                            {
                                if (Network.Instance.ConnectBattleServer.IsConnected())
                                {
                                    Network.Instance.ConnectBattleServer.Disconnect();
                                }

                                SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
                            });
                        return;
                    }
                    break;

                // Packet types other than reserve fixing are ignored.
                default:
                    {
                        return;
                    }
            }
            
            // Reached only after an OK reserve-fixing reply, and passes battleData including any
            // "characters" entry.
            SceneManager.Instance.LoadScene(SceneManager.SceneId.CONNECT_BATTLE, battleData);
        }

        /// <summary>
        /// 予約キャンセル送信
        /// </summary>
        private void SendReserveCancel()
        {
            if (battleData == null)
            {
                return;
            }

            // The cancel identifies the reservation by the same room id used when fixing.
            Network.Instance.ConnectBattleServer.Send(
                PacketMessage.Create(
                PacketConst.PK_CONNECT_BATTLE_RESERVE_CANCEL,
                new Dictionary<string, object>() { { "room_id", Extensions.ToInt(battleData["room_id"]) } }
                ));
        }

        public bool IsActiveIcon(PartyListUIView.CharacterListSimpleIcon _icon)
        {
            // Every icon is shown as active for this party type.
            return true;
        }

        public void IconUpdate(CharacterIcon _icon)
        {
            
        }
    }
}
