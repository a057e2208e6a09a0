/*
 * Shows the detail popup for one inventory item, lets the player pick how many to sell and sends
 * the sale. Show fills the icon slots and texts and resets the count. OnMinus, OnPlus and OnMax
 * change sellAmount, and SetTotalNum redraws the count and total price. OnSell sends the sell
 * packet, and ReceiveSellResult closes the popup, shows the sold notice and refreshes the
 * inventory view. The packet handler registered in Awake is removed in Dispose, which runs after a
 * sell result.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga;

namespace Saga
{
	//-----------------------------------------------------------------------------
	public class InventoryDetailPopupUIView : MonoBehaviour, System.IDisposable
	//-----------------------------------------------------------------------------
	{
		public const float ICON_SCALE = 0.8f;

		[SerializeField]
		private Transform trnIcon;
		[SerializeField]
		private Transform trnIconToken;
		[SerializeField]
		private Transform trnIconTokenTotal;
		[SerializeField]
		private Text textName;
		[SerializeField]
		private Text textAmount;
		[SerializeField]
		private Text textPrice;
		[SerializeField]
		private Text textTotalPrice;
		[SerializeField]
		private Text textSellNum;
		[SerializeField]
		private ToggleDisableButton tdSellButton;

		/// <summary>
		/// Show sets item, view and popup, and the button handlers and the sell result read them,
		/// so Show has to run before any of those.
		/// </summary>
		private Item item;
		private InventoryUIView view;
		private InventoryDetailPopup popup;
		/// <summary>
		/// Count chosen for sale. OnMinus and OnPlus keep it between 1 and item.amount; it is 0 or
		/// below only when item.amount is.
		/// </summary>
		private int sellAmount = 1;
		private SessionBase.EventHandler packetDispatchHandler;

		//-------------------------------------------------------------------------
		private void Awake()
		//-------------------------------------------------------------------------
		{
			// The null check stops this instance from registering a second handler.
			if(packetDispatchHandler == null)
			{
				// Registering this handler is what lets ReceiveSellResult, tagged for the sell
				// packet, get the sell response.
				packetDispatchHandler = Network.Instance.GetPacketHandler<InventoryDetailPopupUIView>(this);
				Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			}

			SceneManager.Instance.SetDisposable(this);
		}

		//-------------------------------------------------------------------------
		public void Show( Item _item, InventoryUIView _view, InventoryDetailPopup _popup )
		//-------------------------------------------------------------------------
		{
			item = _item;
			view = _view;
			popup = _popup;
			// This is 1 when at least one item is held. With item.amount 0 it is 0, which disables
			// the sell button below and makes OnSell play the cancel sound.
			sellAmount = Mathf.Min(1, item.amount);

			// 初期化
			foreach (Transform value in trnIcon)
			{
				// Slot children left from an earlier Show are destroyed, so each slot ends up
				// holding only the icon added below.
				GameObject.Destroy(value.gameObject);
			}
			foreach (Transform value in trnIconToken)
			{
				GameObject.Destroy(value.gameObject);
			}
			foreach (Transform value in trnIconTokenTotal)
			{
				GameObject.Destroy(value.gameObject);
			}

			// アイコン
			GameObject goIcon = null;
			var itemIcon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.FRAME, true, false);
			goIcon = itemIcon.gameObject;
			goIcon.transform.SetParent(trnIcon, false);

			// Textはそのまま表示
			textName.text = item.itemName;
			textAmount.text = string.Format(I18n.Instance.t("have_amount"), item.amount);
			// Soul items show their token conversion value as the unit price and other categories
			// show their sell price; SetTotalNum applies the same split to the total.
			textPrice.text = item.category == ItemConst.Category.SOUL
				? item.convertTokenAmount.ToString()
				: item.sellPrice.ToString();

			ItemIcon iconToken = null;
			ItemIcon iconTokenTotal = null;

			// ソウルの場合は変更する必要があるかも
			if (item.category == ItemConst.Category.SOUL)
			{
				// ソウル貨はソウルメダル固定
				var medal = GameManager.Instance.master.ShopMaster.Data.GetMedalDataByName("TOKEN_ID_SOUL_MEDAL");

				// Both price icons for soul items are built from the medal id that was looked up
				// by name.
				iconToken = ItemHelper.CreateIcon(
					5,
					medal.medalId,
					0,
					ItemIcon.DefineParts.NONE,
					false);

				iconTokenTotal = ItemHelper.CreateIcon(
					5,
					medal.medalId,
					0,
					ItemIcon.DefineParts.NONE,
					false);
			}
			else
			{
				// Items of other categories use one fixed argument set for both price icons.
				iconToken = ItemHelper.CreateIcon(1, 0, 0, ItemIcon.DefineParts.NONE, false);
				iconTokenTotal = ItemHelper.CreateIcon(1, 0, 0, ItemIcon.DefineParts.NONE, false);
			}
			iconToken.transform.SetParent(trnIconToken, false);
			iconTokenTotal.transform.SetParent(trnIconTokenTotal, false);

			// Draws the starting count and total from the freshly reset sellAmount.
			SetTotalNum();

			tdSellButton.SetActive( 0 < sellAmount);
		}

		//-------------------------------------------------------------------------
		private void SetTotalNum()
		//-------------------------------------------------------------------------
		{
			// Example: selling 3 of 10 held at a sell price of 50 shows "3/10" and a total of 150;
			// soul items multiply by convertTokenAmount instead.
			textSellNum.text = sellAmount + "/" + item.amount;

			if (item.category == ItemConst.Category.SOUL)
			{
				// ソウル貨は交換値
				textTotalPrice.text = ( sellAmount * item.convertTokenAmount ).ToString();
			}
			else
			{
				textTotalPrice.text = ( sellAmount * item.sellPrice ).ToString();
			}		
		}

		//-------------------------------------------------------------------------
		public void OnMinus()
		//-------------------------------------------------------------------------
		{
			// The sound plays on every press, even when the count is already at its limit and does
			// not change.
			SoundPlayer.Instance.PlayButtonOK();

			// Stops at 1, so the minus button can't bring the count down to 0.
			if( 1 < sellAmount )
			{
				--sellAmount;
				SetTotalNum();
			}
		}
		
		//-------------------------------------------------------------------------
		public void OnPlus()
		//-------------------------------------------------------------------------
		{
			SoundPlayer.Instance.PlayButtonOK();

			// Stops at the held amount.
			if( sellAmount < item.amount )
			{
				++sellAmount;
				SetTotalNum();
			}
		}
		//-------------------------------------------------------------------------
		public void OnMax()
		//-------------------------------------------------------------------------
		{
			SoundPlayer.Instance.PlayButtonOK();

			sellAmount = item.amount;
			SetTotalNum();
		}

		//-------------------------------------------------------------------------
		public void OnSell()
		//-------------------------------------------------------------------------
		{
			// A count of 0 or less only plays the cancel sound and sends nothing.
			if( 0 < sellAmount )
			{
				SoundPlayer.Instance.PlayButtonOK();
				SendSubmitSell();
			}
			else
			{
				SoundPlayer.Instance.PlayButtonCancel();
			}
		}

		//-------------------------------------------------------------------------
		private void SendSubmitSell()
		//-------------------------------------------------------------------------
		{
			// The loading overlay stays up until ReceiveSellResult hides it.
			LoadingManager.Instance.ShowLoading(1.0f);
			// Sends the item id and the chosen count; the server's answer arrives through
			// ReceiveSellResult.
			Network.Instance.GameServer.Send( PacketMessage.Create( PacketConst.PK_ITEM_SELL , new System.Collections.Generic.Dictionary<string,object>()
			{
				{ "item_id" , item.id},		// アイテム
				{ "amount", sellAmount}	// 数
			} ) );
		}
		//-------------------------------------------------------------------------
		[PacketDispatch((int)(PacketConst.PK_ITEM_SELL))]
		public PacketResult ReceiveSellResult( IMessage _msg )
		//-------------------------------------------------------------------------
		{
			// Handles the sell response: it hides the popup, parents the sold notice under the
			// inventory view's UI root, then unregisters this handler and has the view reload its
			// item data.
			LoadingManager.Instance.HideLoading();

			popup.BaseHide();

			var recommend = RecommendPopup.Show( 600.0f , 350.0f);
			recommend.SetContents(Saga.RecommendPopup.Type.SOLD, null );

			recommend.SetTransformParent( view.UIRoot );

			// After this, later sell responses no longer reach this instance, because Awake is the
			// only place that registers the handler and it does not run again.
			Dispose();
			view.UpdateItemData();
			
			
			return PacketResult.SUCCESS;
		}

		//-------------------------------------------------------------------------
		public void Dispose()
		//-------------------------------------------------------------------------
		{
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}
	}
}
