/*
 * Shows a configurable recommendation or confirmation dialog and, for a few dialog types, wires
 * its OK button to a follow-up screen: the shop scene, the gem exchange popup, the payment UI or a
 * stamina charge confirmation. A caller runs Show to build the popup, then SetContents to
 * instantiate the Recommend prefab and hand the type and parameters to UIRecommend, then
 * optionally overrides buttons and texts through the thin setters that forward to UIRecommend. The
 * stamina path waits on a coroutine until its StaminaShop reports initialized before opening the
 * next popup and closing this one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
    public class RecommendPopup : Popup
    {
        /// <summary>
        /// The chosen member goes to UIRecommend.Initilize to pick the dialog content; only MANA,
        /// GEM, STAMINA_NOT_ENOUGH and CRYSTAL also get a built-in OK action here, and SHOP_CLOSE
        /// changes what Hide does.
        /// </summary>
        public enum Type
        {
            MANA,
            GEM,
            TOKEN,
            AMOUNT,
            PLAYER_LEVEL,
            RANDOM,
            CHARACTER_STAR,
            SHOP_CLOSE,
            LIMIT_ITEM,
            LIMIT_GEM,
            LIMIT_STAMINA,
            LIMIT_EQUIPMENT,
            STAMINA_NOT_ENOUGH,
            CANCEL_EDIT_AVATAR,
            GUILD_JOIN_REQUEST,
            GUILD_CANCEL_JOIN_REQUEST,
            GUILD_INVITE_ONLY,
            GUILD_CANNOT_JOIN_WITH_MASTER,
            GUILD_CANNOT_JOIN_WITH_MAX,
            GUILD_CANNOT_APPROVE_WITH_MAX,
            GUILD_JOINED,
            GUILD_JOIN_REQUESTED,
            GUILD_LEFT_DONE,
            GUILD_LEFT,
            GUILD_LEFT_FOR_MASTER,
            GUILD_BREAK_UP_ONLY_MASTER,
            GUILD_CHANGE_ONLY_MASTER,
            GUILD_CHANGE_OVER_SUB_MASTER,
            GUILD_CONFIRM_BREAK_UP,
            GUILD_CONFIRM_BREAK_UP_AGAIN,
            GUILD_BREAK_UP,
            GUILD_CREATE,
            GUILD_CANCEL_ENROLL_PLAYER,
            GUILD_APPROVE_ENROLL,
            GUILD_APPROVED_ENROLL,
            GUILD_CONFIRM_REMOVE_ROLE,
            GUILD_REMOVE_ROLE,
            GUILD_APPOINTMENT_ROLE,
            GUILD_CHANGE_ROLE,
            GUILD_CONFIRM_REMOVE_MEMBER,
            GUILD_REMOVE_MEMBER,
            GUILD_CONFIRM_JOIN_REQUEST_WITH_CANCEL,
            GUILD_CONFIRM_JOIN_REQUEST_WITH_LEFT,
            GUILD_CONFIRM_JOIN_GUILD_WITH_CANCEL,
            GUILD_CONFIRM_CREATE_GUILD_WITH_CANCEL,
            GUILD_CONFIRM_LEFT_GUILD_AGAIN,
            GUILD_CHANGE_MASTER_TO_YOU,
            GUILD_CHANGE_MASTER_TO_OTHER,
            GUILD_CONFIRM_DELETE_WAITING_PLAYER,
            SHOP_LOCKED,
            SEND_MESSAGE,
            ARE_YOU_SURE,
            INVENTORY_NEED_5STAR,
            SOLD,
            SOLD_BLACKSMITH,
            CHARA_GO_TO_CHARACTER_QUEST,
            CHARA_GO_TO_CHARACTER_QUEST_PLUS,
            CHARA_GO_TO_CHARACTER_QUEST_OR_LOCKED_QUEST,
            CHARA_GO_TO_CHARACTER_QUEST_OR_LOCKED_QUEST_PLUS,
            CHARA_GO_TO_SHOP,
            CHARA_DONT_OPEN_CHARACTER_QUEST,
            CHARA_DONT_OPEN_LOCKED_QUEST,
            CHARA_EVOLUTION,
            CHARA_GOTO_EVENT,
            ARENA_INCREASES_OVER_TIME,
            RETRY_WITH_REMOVING_RENTED_CHARACTER,
            LIMIT_STAMINA_TRESURE,
            LOCKEDQUEST_GOTO_CHARAQUEST,
            GACHA_ITEM_NOT_ENOUGH,
            GACHA_TOKEN_NOT_ENOUGH,
            CRYSTAL,
            CONFIRM_EXCHANGE_CRYSTAL,
        }

        /// <summary>
        /// Stays null until SetTransformParent runs, and ShowGemShop and the stamina confirmation
        /// popup are parented to it, so with null the stamina popup is placed at the scene root.
        /// </summary>
        private Transform transformParent = null;

        /// <summary>
        /// Remains AMOUNT until SetContents assigns the real type; Hide reads it, so it must be set
        /// before the dialog can be closed.
        /// </summary>
        private Type type = Type.AMOUNT;

        /// <summary>
        /// Null until SetContents runs, and every Set... forwarding method dereferences it, so
        /// calling any of them before SetContents throws a NullReferenceException.
        /// </summary>
        private UIRecommend uiRecommend;
        /// <summary>
        /// Kept between calls so a repeated stamina request reuses an already initialized shop
        /// instead of building a new one.
        /// </summary>
        private StaminaShop staminaShop = null;

        /// <summary>
        /// The factory passed to Popup.Create attaches this component to the new popup object,
        /// which is why the result can be cast back to RecommendPopup.
        /// </summary>
        public static RecommendPopup Show( float _width = 600, float _height = 350 )
        {
            var recommendPopup = Popup.Create( _width, _height, ( GameObject _gameObject ) =>
            {
                return _gameObject.AddComponent<RecommendPopup>();
            }, false ) as RecommendPopup;

            return recommendPopup;
        }

        public void SetContents( Type _type, Dictionary<string, object> _params = null )
        {
            type = _type;
            // Each call instantiates a fresh prefab under contents and repoints uiRecommend to it,
            // so calling SetContents twice leaves two Recommend views in the popup.
            GameObject go = GameObject.Instantiate( Resources.Load<GameObject>( "UI/Popup/Recommend" ) );
            go.transform.SetParent( contents.transform, false );
            uiRecommend = go.GetComponent<UIRecommend>();
            uiRecommend.Initilize( _type, _params );
            // Closing from the view goes through the overridden Hide, so a SHOP_CLOSE dialog
            // leaves the scene instead of just disappearing.
            uiRecommend.SetHideAction( Hide );
            // Runs after Initilize so these OK actions replace whatever the view set up; a caller
            // can still override them with SetOnOKAction afterwards.
            switch ( _type )
            {
                case Type.MANA:
                    SetOnOKAction( () =>
                    {
                        SceneManager.Instance.LoadScene( SceneManager.SceneId.SHOP, null );
                    } );
                    break;
                case Type.GEM:
                    SetOnOKAction( ShowExchangePopup );
                    break;
                case Type.STAMINA_NOT_ENOUGH:
                    SetOnOKAction( ShowConfirmStaminaChargePopup );
                    break;
                case Type.CRYSTAL:
                    SetOnOKAction( ShowGemShop );
                    break;
                default:
                    break;
            }
        }

        public void SetTransformParent( Transform _transform )
        {
            transformParent = _transform;
            // Passing false keeps the popup's local position and scale instead of preserving its
            // world placement under the new parent.
            transform.SetParent( transformParent, false );
        }

        public void ShowGemShop()
        {
            PaymentManager.Instance.ShowUI( transformParent );
        }

        public void ShowExchangePopup()
        {
            ExchangeGemPopup exchangePopup = ExchangeGemPopup.Show();
            // Uses this popup's current parent rather than transformParent, so the exchange popup
            // appears alongside this one even if SetTransformParent was never called.
            exchangePopup.transform.SetParent( transform.parent, false );
            exchangePopup.SetContents();
        }

        public void ShowConfirmStaminaChargePopup()
        {
            StartCoroutine( ShowStaminaShopProgress() );
        }

        private IEnumerator ShowStaminaShopProgress()
        {
            LoadingManager.Instance.ShowLoading( 1f );
            // A new StaminaShop is built only when none exists or the cached one has not finished
            // initializing; an initialized one is reused.
            if( staminaShop == null || !staminaShop.initilized )
            {
                staminaShop = new StaminaShop();
            }
            // Polls once per frame until initialization completes, with the loading indicator
            // covering the wait.
            while( !staminaShop.initilized )
            {
                yield return null;
            }
            ConfirmStaminaChargePopup popup = ConfirmStaminaChargePopup.Create();
            popup.transform.SetParent( transformParent, false );
            popup.SetContents( staminaShop );
            // Loading is hidden and this popup closed only after the confirmation popup is set up,
            // so the player never sees an empty gap between them.
            LoadingManager.Instance.HideLoading();
            Hide();
        }

        public override void Hide()
        {
            // For SHOP_CLOSE the popup is not closed by the base class; the whole scene goes back
            // instead.
            if(type == Type.SHOP_CLOSE)
            {
                SceneManager.Instance.BackScene();
            }
            else
            {
                base.Hide();
            }
        }

        public void SetOnOKAction( UnityAction _action )
        {
            uiRecommend.SetOnOKAction( _action );
        }

        public void SetOnLeftAction( UnityAction _action, bool _isEnabled = true )
        {
            uiRecommend.SetOnLeftAction( _action, _isEnabled );
        }

        public void SetOnRightAction( UnityAction _action, bool _isEnabled = true )
        {
            uiRecommend.SetOnRightAction( _action, _isEnabled );
        }

        public void SetTextOKButtonByKey( string _key, string _fileName )
        {
            uiRecommend.StartSetTextOKButtonByKey( _key, _fileName );
        }

        public void SetTextLeftButtonByKey( string _key, string _fileName )
        {
            uiRecommend.StartSetTextLeftButtonByKey( _key, _fileName );
        }

        public void SetTextRightButtonByKey( string _key, string _fileName )
        {
            uiRecommend.StartSetTextRightButtonByKey( _key, _fileName );
        }

        public void SetTextBodyByKey( string _key, string _fileName, object[] _params = null )
        {
            uiRecommend.StartSetTextBodyByKey( _key, _fileName, _params );
        }
    }
}
