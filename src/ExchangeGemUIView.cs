/*
 * Runs the exchange of crystals for gems. Initialize registers the view's packet handler once and
 * sends an initialize request, and a coroutine waits until ReceiveInitialize marks the view
 * initialized and stores the ratio. Show then fills the texts, defaulting the exchange amount to
 * all owned crystals. The player may edit that amount and confirm through a popup. ConfirmExchange
 * either opens a shortage popup or sends the exchange request, after which ReceiveChangeCurCount
 * refreshes the remaining-crystal text and hides the loading overlay. Dispose unregisters the
 * handler.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    internal class ExchangeGemUIView : MonoBehaviour, IDisposable
    {
        private const int SHOWDOWN_INITIALIZE_PACKET_ID = 218;
        private const int SHOWDOWN_EXCHANGE_PACKET_ID = 217;

        [SerializeField]
        private Text TextTitle;

        [SerializeField]
        private Text TextCrystalRemain;

        [SerializeField]
        private Text TextExplain;

        [SerializeField]
        private Image CrystalImage;

        [SerializeField]
        private Image gemImage;

        [SerializeField]
        private InputField inputCrystalCount;

        [SerializeField]
        private Text expectChangeCrystalCount;

        [SerializeField]
        private Text canGetGemCount;

        /// <summary>
        /// Set by ReceiveInitialize; the initialize coroutine checks it once per frame.
        /// </summary>
        public bool initialized { get; private set; }

        /// <summary>
        /// Gems per crystal, taken from the initialize reply's "price" field. It stays 0 if no
        /// reply has carried that field.
        /// </summary>
        public int ratio { get; private set; }

        public int curCrystalCount { get; private set; }

        public int curExchangeCrystalCount { get; private set; }

        public int curCanGetGemCount { get; private set; }

        Player player;
        Transform trnUIRoot;
        /// <summary>
        /// Created and registered only once per view, so calling Initialize again sends another
        /// request without a second registration.
        /// </summary>
        SessionBase.EventHandler packetDispatchHandler;

        public void Initialize()
        {
            initialized = false;
            player = GameManager.GetPlayer();
            if (packetDispatchHandler == null)
            {
                packetDispatchHandler = Network.Instance.GetPacketHandler(this);
                Network.Instance.RegisterPacketHandler(packetDispatchHandler);
            }

            StartCoroutine(GetInitializeProgress());
        }

        private IEnumerator GetInitializeProgress()
        {
            // The reply arrives through ReceiveInitialize, matched by the packet ID in its
            // PacketDispatch attribute.
            Network.Instance.GameServer.Send(PacketMessage.Create(SHOWDOWN_INITIALIZE_PACKET_ID, null, 30));

            // Waits one frame at a time; if no reply ever arrives, Show is never reached.
            while (!initialized)
            {
                yield return null;
            }
            Show();
        }


        [PacketDispatch(SHOWDOWN_INITIALIZE_PACKET_ID)]
        public PacketResult ReceiveInitialize(IMessage _msg)
        {
            // The view is marked initialized even when "price" is missing, in which case ratio
            // keeps its previous value.
            initialized = true;
            if (_msg.MessageData.ContainsKey("price"))
            {
                ratio = _msg.MessageData["price"].ToInt();
            }
            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// Root under which the confirmation, shortage and shop popups open. It must be set before
        /// those buttons are used.
        /// </summary>
        public void SetUIRoot(Transform _transform)
        {
            trnUIRoot = _transform;
        }

        public void Show()
        {
            curCrystalCount = player.crystal;
            TextCrystalRemain.text = string.Format(I18n.Instance.t("exchange_gem_remain"), curCrystalCount);
            TextTitle.text = I18n.Instance.t("exchange_gem_title");
            TextExplain.text = I18n.Instance.t("exchange_gem_tips");
            expectChangeCrystalCount.text = curCrystalCount.ToString();
            // The gem preview is crystals times ratio; for example, 10 crystals at ratio 3 shows
            // 30.
            canGetGemCount.text = (curCrystalCount * ratio).ToString();
        }
        public void EditExchangeCount()
        {
            inputCrystalCount.gameObject.SetActive(true);
            expectChangeCrystalCount.gameObject.SetActive(false);

            //  OnPointerClickを呼んで文字カーソルを出す
            inputCrystalCount.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));

            inputCrystalCount.text = expectChangeCrystalCount.text;
            SoundPlayer.Instance.PlayButtonOK();
        }
        public void CancelEditExchangeCount()
        {
            inputCrystalCount.text = expectChangeCrystalCount.text;
            inputCrystalCount.gameObject.SetActive(false);
            expectChangeCrystalCount.gameObject.SetActive(true);
            SoundPlayer.Instance.PlayButtonCancel();
        }
        public void ChangeExchangeCount()
        {
            // Read before CancelEditExchangeCount runs, because it overwrites the field with the
            // old amount.
            var inputText = inputCrystalCount.text;
            CancelEditExchangeCount();
            int inputCount;
            // Input is accepted only if it matches the number pattern, is non-empty, does not
            // start with "0" and parses as an int. For example, "12" passes, "012" and "1.5" fail,
            // and "-3" parses but is not positive.
            if (Regex.IsMatch(inputText, @"^[+-]?\d*[.]?\d*$") && inputText.Length > 0 && (inputText.Substring(0,1) != "0")
                && int.TryParse(inputText, out inputCount))
            {
                if (inputCount > 0)
                {
                    curExchangeCrystalCount = inputCount;
                    curCanGetGemCount = curExchangeCrystalCount * ratio;
                    expectChangeCrystalCount.text = curExchangeCrystalCount.ToString();
                    canGetGemCount.text = curCanGetGemCount.ToString();
                }
                else {
                    // Rejected or non-positive input resets the display to all owned crystals
                    // without changing curExchangeCrystalCount.
                    expectChangeCrystalCount.text = curCrystalCount.ToString();
                    canGetGemCount.text = (curCrystalCount * ratio).ToString();
                }
            }
            else
            {
                expectChangeCrystalCount.text = curCrystalCount.ToString();
                canGetGemCount.text = (curCrystalCount * ratio).ToString();
            }
        }
        public void OnClickExchangeGem()
        {
            SoundPlayer.Instance.PlayButtonOK();
            var popup = RecommendPopup.Show(600f, 350f);
            popup.SetContents(RecommendPopup.Type.CONFIRM_EXCHANGE_CRYSTAL);
            popup.SetTransformParent(trnUIRoot);

            popup.SetOnOKAction(() =>
            {
                ConfirmExchange();
            });
        }

        public void ConfirmExchange()
        {
            // The amount is parsed from the displayed label rather than taken from
            // curExchangeCrystalCount, so after a reset the displayed full amount is what gets
            // exchanged.
            curExchangeCrystalCount = int.Parse(expectChangeCrystalCount.text);
            // Zero crystals, or fewer than requested, opens the shortage popup instead of sending;
            // for example, 5 owned and 8 requested.
            if (player.crystal == 0 || player.crystal < curExchangeCrystalCount)
            {
                // クリスタルが足りない場合ポップアップ
                var popup = RecommendPopup.Show(600f, 350f);
                popup.SetContents(RecommendPopup.Type.CRYSTAL);
                popup.SetTransformParent(trnUIRoot);
            }
            else
            {
                // The loading overlay stays up until ReceiveChangeCurCount hides it.
                LoadingManager.Instance.ShowLoading(1f);
                var _msgFields = new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"crystal_num",curExchangeCrystalCount},
                };
                Network.Instance.GameServer.Send(PacketMessage.Create(SHOWDOWN_EXCHANGE_PACKET_ID, _msgFields, 30));
            }
        }
        [PacketDispatch(SHOWDOWN_EXCHANGE_PACKET_ID)]
        public PacketResult ReceiveChangeCurCount(IMessage _msg)
        {
            if (_msg.MessageData.ContainsKey("player"))
            {
                var data = _msg.MessageData;
                // The "player" field holds JSON text, which is deserialized into a dictionary to
                // check for the crystal keys.
                var _playerInfo = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(data["player"].ToString());
                if (_playerInfo.ContainsKey("crystal_free") || _playerInfo.ContainsKey("crystal_paid"))
                {
                    // ポップアップ内の所持数表示を更新
                    TextCrystalRemain.text = string.Format(I18n.Instance.t("exchange_gem_remain"), player.crystal);
                }
            }
            // Loading is hidden whether or not the reply carried player data.
            LoadingManager.Instance.HideLoading();
            return PacketResult.SUCCESS;
        }

        public void OnClickShowCrystalShop()
        {
            SingletonBehaviour<PaymentManager>.Instance.ShowUI(trnUIRoot);
            SoundPlayer.Instance.PlayButtonOK();
        }

        /// <summary>
        /// Pairs with the registration in Initialize; ExchangeGemPopup.Hide calls this before
        /// closing.
        /// </summary>
        public void Dispose()
        {
            Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
        }
    }
}
