/*
 * Shows the ticket count and stamina for the fast repeat run confirmation, and turns button
 * presses into the two callbacks that the popup sets. OK runs the confirm callback first and then
 * the hide callback, while cancel runs only the hide callback. Either callback may be unset and is
 * then skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Saga
{
    /// <summary>
    /// 高速周回確認UIView
    /// </summary>
    public class ConfirmRaidUIView : MonoBehaviour
    {
        [SerializeField] Text textMessage;
        [SerializeField] Text textStamina;

        Action hideAction;
        Action okAction;

        /// <summary>
        /// 初期設定（高速周回確認）
        /// </summary>
        /// <param name="_ticketAmount">チケット数</param>
        /// <param name="_stamina">スタミナ</param>
        public void Initialize(int _ticketAmount, int _stamina)
        {
            // The ticket count fills the first placeholder of the localized template.
            textMessage.text = string.Format(I18n.Instance.t("confirm_use_speed_tickets", string.Empty), _ticketAmount);
            textStamina.text = _stamina.ToString();
        }

        /// <summary>
        /// 非表示デリゲートを設定
        /// </summary>
        /// <param name="_action"></param>
        public void SetHideAction(Action _action)
        {
            hideAction = _action;
        }

        /// <summary>
        /// OKボタン押下デリゲートを設定
        /// </summary>
        /// <param name="_action"></param>
        public void SetOkAction(Action _action)
        {
            okAction = _action;
        }

        /// <summary>
        /// OKボタン押下
        /// </summary>
        public void OnOk()
        {
            // The confirm callback runs before the hide callback, so it runs while the popup is
            // still shown.
            if (okAction != null)
            {
                okAction();
            }

            if(hideAction != null)
            {
                hideAction();
            }
        }

        /// <summary>
        /// CANCELボタン押下
        /// </summary>
        public void OnCancel()
        {
            if (hideAction != null)
            {
                hideAction();
            }
        }
    }
}
