/*
 * Player row for connect battles that shows the player's total damage from the "damage" option, on
 * top of the other-player display set up by the base Initialize.
 */
using Saga;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class ConnectBattlePlayerUIView : OtherPlayerBaseView
    {
        [SerializeField]
        private StyledText damageText;

        // 初期化
        public override void Initialize(
            FriendRequester _requester,
            OtherPlayer _other,
            bool _isDetail = true
            )
        {
            base.Initialize(_requester, _other, _isDetail);

            // ダメージ設定
            if (_other.options.ContainsKey("damage"))
            {
                // Without a "damage" option, damageText keeps whatever it already held.
                SetTotalDamageText(_other.options["damage"].ToInt());
            }
        }


        private void SetTotalDamageText(int _damage)
        {
            damageText.text = _damage.ToString();
        }
    } // ! ConnectBattlePlayerUIView
} // Saga
