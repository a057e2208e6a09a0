/*
 * Lets the player type a redeem code, send it to the game server as message 1504, and show the
 * server's reply in a message box. Show registers this view's packet handler once, and Dispose
 * unregisters it. The code travels from the input field into curRedeemCode only through the edit
 * OK button, and the send button reads curRedeemCode rather than the field. Every outcome, whether
 * success, server error, a malformed reply or an empty code, clears the stored and displayed code
 * once the message box is dismissed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Saga
{
    class RedeemCodeUIView : MonoBehaviour , IDisposable
    {

        [SerializeField]
        private Text TextTitle;
        [SerializeField]
        private InputField inputRedeemCode;
        [SerializeField]
        private Text textRedeemCode;

        private Transform trnUIRoot;
        /// <summary>
        /// Created lazily in Show so repeated Show calls register only one handler; Dispose removes
        /// the same instance.
        /// </summary>
        private SessionBase.EventHandler packetDispatchHandler;

        /// <summary>
        /// The committed code that gets sent; it changes only in ChangeRedeemCode and is reset to
        /// empty after each attempt.
        /// </summary>
        private string curRedeemCode = string.Empty;

        public void Show()
        {
            if( packetDispatchHandler == null )
            {
                packetDispatchHandler = Network.Instance.GetPacketHandler( this );
                Network.Instance.RegisterPacketHandler( packetDispatchHandler );
            }

            TextTitle.text = I18n.Instance.t("redeem_tips", string.Empty);
            textRedeemCode.text = string.Empty;
        }

        public void SetUIRoot( Transform _tran )
        {
            trnUIRoot = _tran;
        }


        public void EditRedeemCode()
        {
            inputRedeemCode.gameObject.SetActive( true );
            textRedeemCode.gameObject.SetActive( false );
            // Simulates a click so the input field takes focus right away, then seeds it with the
            // code already shown.
            inputRedeemCode.OnPointerClick( new PointerEventData( EventSystem.current ) );

            inputRedeemCode.text = textRedeemCode.text;
            SoundPlayer.Instance.PlayButtonOK();
        }

        /// <summary>
        /// Redeem code edit OK button.
        /// </summary>
        public void ChangeRedeemCode()
        {
            curRedeemCode = inputRedeemCode.text;
            // Restores the display label before writing the new code into it; because this shares
            // the cancel path, the cancel sound also plays on OK.
            CancelEditRedeemCode();
            textRedeemCode.text =curRedeemCode;
        }

        /// <summary>
        /// Redeem code edit Cancel button.
        /// </summary>
        public void CancelEditRedeemCode()
        {
            inputRedeemCode.gameObject.SetActive( false );
            textRedeemCode.gameObject.SetActive( true );
            SoundPlayer.Instance.PlayButtonCancel();
        }


        public void OnClickSendRedeemCode()
        {
            // An empty code is never sent; instead the failure message appears and the code is
            // cleared.
            if (curRedeemCode != string.Empty)
            {
                LoadingManager.Instance.ShowLoading(1f);
                // The loading indicator shown here is hidden in ReceiveChangeCurCount when the
                // 1504 reply arrives.
                Network.Instance.GameServer.Send(PacketMessage.Create(1504, new Dictionary<string, object>
                    {
                        { "redeem_code",curRedeemCode}
                    }, 30));
            }
            else {
                MessageBox.Show(I18n.Instance.t("redeem_change_failed", string.Empty), string.Empty,
                            delegate (object _sender, MessageBoxConst.MsgBoxResult _result)
                            {
                                OnRedeemCodeFailed();
                            });
            }
        }

        /// <summary>
        /// Bound to the same message id as the send, so the server's reply to a redeem request
        /// lands here.
        /// </summary>
        [PacketDispatch(1504)]
        public PacketResult ReceiveChangeCurCount(IMessage _msg)
        {
            // A reply missing either key is treated as an unknown failure rather than read.
            if (_msg.MessageData.ContainsKey("result_msg") && _msg.MessageData.ContainsKey("result_code"))
            {
                Dictionary<string, object> message = _msg.MessageData;
                string tipsMsg = message["result_msg"].ToString();
                // result_code arrives as an object, so it is stringified and parsed; 0 means
                // success and adds the localized success text to the server message.
                int errorCode = int.Parse(message["result_code"].ToString());

                if (errorCode == 0)
                {
                    tipsMsg += I18n.Instance.t("redeem_change_sucess", string.Empty);

                    MessageBox.Show(tipsMsg, string.Empty,
                            delegate (object _sender, MessageBoxConst.MsgBoxResult _result)
                            {
                                OnRedeemCodeSuccess();
                            });
                }
                else
                {
                    MessageBox.Show(tipsMsg, string.Empty,
                            delegate (object _sender, MessageBoxConst.MsgBoxResult _result)
                            {
                                OnRedeemCodeSuccess();
                            });
                }

            }
            else {
                MessageBox.Show(I18n.Instance.t("redeem_unknow_failed", string.Empty), string.Empty,
                            delegate (object _sender, MessageBoxConst.MsgBoxResult _result)
                            {
                                OnRedeemCodeFailed();
                            });
            }
            LoadingManager.Instance.HideLoading();
            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// Thirty-two symbols: the digits plus letters with I, O, Q and Z left out.
        /// </summary>
        private static char[] digits = new char[]{'0','1','2','3','4','5','6','7','8','9',
            'A','B','C','D','E','F','G','H','J',
            'K','L','M','N','P','R','S','T',
            'U','V','W','X','Y' };

        /// <summary>
        /// Sums the character codes of every character except the last, takes the sum modulo 32,
        /// and checks that the last character equals the digits entry at that index. For "123", 49
        /// + 50 = 99, 99 % 32 = 3, digits[3] is '3', so it returns true; for "12X" it returns
        /// false. An empty string indexes position -1 and throws.
        /// </summary>
        private static bool checkCode(String giftCode)
        {
            int checksum = 0;
            for (int i = 0; i < giftCode.Length - 1; i++)
            {
                int c = giftCode.ToCharArray()[i];
                checksum += c;
            }
            int sumIndex = checksum % digits.Length;
            char ss = giftCode.ToCharArray()[giftCode.Length - 1];
            return digits[sumIndex] == ss;
        }

        /// <summary>
        /// Clears both the stored and displayed code so the next send needs a fresh entry.
        /// </summary>
        void OnRedeemCodeSuccess()
        {
            curRedeemCode = string.Empty;
            textRedeemCode.text = string.Empty;
        }

        void OnRedeemCodeFailed()
        {
            curRedeemCode = string.Empty;
            textRedeemCode.text =string.Empty;
        }

        public void Dispose()
        {
            // Must run after Show has registered the handler, so this view stops receiving 1504
            // replies once it is done.
            Network.Instance.UnregisterPacketHandler( packetDispatchHandler );
        }
    }

}
