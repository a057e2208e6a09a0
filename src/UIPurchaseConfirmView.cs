/*
 * Fills a purchase confirmation dialog for one shop product and wires its buttons. Initialize
 * stores the product and picks one layout: an error box for an empty product id, a lock message
 * for level-locked products, a remaining-time message for monthly cards still running, or else the
 * main icon plus the monthly, item pack or gem panel. Icons and the item list load asynchronously,
 * and each callback first checks that the component still exists, since Unity treats a destroyed
 * object as null. The purchase button reads the stored product id when it is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class UIPurchaseConfirmView : MonoBehaviour
	{
		private const string PREFAB_NAME = "Additional/UI/Purchase/UIPurchaseItem";

		[SerializeField]
		private Text textHeader;
		[SerializeField]
		private Image iconImage;

		[SerializeField]
		private I18nText textMonthlyRemain;
		[SerializeField]
		private I18nText textMonthlyExplanation;

		//購入コンポーネント関係
		[SerializeField]
		private GameObject detailBase = null;
		[SerializeField]
		private GameObject purchaseItems = null;//アイテムパック画面
		[SerializeField]
		private GameObject purchaseDia = null;//ジェム購入画面
		[SerializeField]
		private GameObject purchaseMonthly = null;//月額購入画面
		[SerializeField]
		private Transform purchaseListContent;

		//ジェム単体購入
		[SerializeField]
		private GameObject iconItem = null;
		[SerializeField]
		private Image iconItemImage = null;
		[SerializeField]
		private StyledText textOverview = null;
		[SerializeField]
		private GameObject iconCrystal = null;
		[SerializeField]
		private StyledText textCrystal = null;
		[SerializeField]
		private StyledText textBasicDia = null;//基本ジェム
		[SerializeField]
		private StyledText textBonusDia = null;//おまけジェム
		[SerializeField]
		private StyledText textFirstBonusDia = null;//初回購入ジェム

		//月額購入
		[SerializeField]
		private Image imageBasicMonthlyIcon = null;//基本月額のアイコン
		[SerializeField]
		private StyledText textBasicMonthly = null;//基本月額ジェム量
		[SerializeField]
		private StyledText labelMonthly = null;
		[SerializeField]
		private Image imageMonthlyIcon = null;//月額PACKアイコン
		[SerializeField]
		private StyledText textMonthly = null;//毎日配布量
		[SerializeField]
		private StyledText textMonthlyBonusPaid;
		[SerializeField]
		private StyledText labelMonthlyBonus;
		[SerializeField]
		private Image imageMonthlyIconBonus;//おまけ毎日配布アイコン
		[SerializeField]
		private StyledText textMonthlyBonus = null;//毎日配布おまけ量

		//ボタン関連
		[SerializeField]
		private Button purchaseButton;
		[SerializeField]
		private Button cancelButton;
		[SerializeField]
		private Button okButton;

		private GemShopItem data;

		public void Initialize(GemShopItem _data)
		{
			I18n.Instance.Load("purchase_data");

			data = _data;
			// The crystal icon and count start hidden, and only the gem panel turns them back on.
			iconCrystal.SetActive(false);
			textCrystal.gameObject.SetActive(false);
			// With no product id nothing else is set up, so the panels keep the state the prefab
			// gave them.
			if (string.IsNullOrEmpty(data.ProductId))
			{
				MessageBox.Show("Invalid Purchase Item.", null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				return;
			}

			// The lock check comes first, so a locked monthly card shows the lock message rather
			// than its remaining time.
			if (data.BuyState == GameManager.Instance.master.CommonMaster.Data.GEM_SHOP_BUY_STATE_LIMIT_LEVEL)
			{
				//ロック画面
				SetLockDetail();
				return;
			}

			// A positive period marks a monthly card; if time remains, e.g. period 30 with 86400
			// seconds left, the status view replaces any purchase layout.
			var monthlyCard = 0 < _data.MonthlyCardPeriodDay;
			if (monthlyCard && 0L < _data.MonthlyCardRemainSecond)
			{
				//月額で残り日数がある場合
				SetPurchasedMonthlyDetail();
				return;
			}

			//共通アイコン
			SetIcon(data.ProductId);

			// Monthly takes precedence over an item pack, and a product with neither is shown as a
			// plain gem purchase.
			if (monthlyCard)
			{
				SetPurchaseMonthly();
			}
			else if (data.ItemPack != null)
			{
				SetPurchaseItemPack();

			}
			else
			{
				SetPurchaseDia();
			}
		}

		//アイコンセット(メイン)
		private void SetIcon(string _name)
		{
            // A single sprite under the Additional path is tried first; otherwise the icon comes
            // from the purchase spritesheet under the same name.
            string assetPath = "Additional/UI/Purchase/" + _name;
			// Kept hidden until the sprite arrives so the previous image does not show while
			// loading.
			iconImage.gameObject.SetActive(false);
            if (Singleton<ResourceManager>.Instance.IsExist(assetPath))
            {
                // Additionalの画像と認識し、読み込み
                Singleton<ResourceManager>.Instance.GetAssetBundle
                (
                    assetPath
                    , AssetType.SPRITE
                    , true
                    , (asset) =>
                    {
                        // The callback can run after this component is destroyed; Unity's null
                        // check on this and on the image covers that case.
                        if (this != null && iconImage != null)
                        {
                            iconImage.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(assetPath);
                            iconImage.gameObject.SetActive(true);
                        }
                    }
                    , false
                );
            }
            else
            {
                // 通常の購入アイコンと判定
                assetPath = ResourceManager.GetPurchaseAssetPath(_name);
                Singleton<ResourceManager>.Instance.GetAssetBundle
                (
                    assetPath
                    , AssetType.SPRITESHEET
                    , false
                    , (asset) =>
                    {
                        if (this != null && iconImage != null)
                        {
                            iconImage.sprite = Singleton<ResourceManager>.Instance.FetchPurchaseIcon(_name);
                            iconImage.gameObject.SetActive(true);
                        }
                    }
                    , false
                );
            }
		}

		private void SetItemIcon(int _contentType, int _contentId)
		{
			iconItem.SetActive(false);

			var assetPath = ResourceManager.GetOtherItemAssetPath(_contentType, _contentId);
			Singleton<ResourceManager>.Instance.GetAssetBundle
			(
				assetPath,
				AssetType.SPRITESHEET,
				false,
				(_pathes) =>
				{
					if (this != null && iconItemImage != null)
					{
						iconItemImage.sprite = Singleton<ResourceManager>.Instance.FetchOtherItemIcon(_contentType, _contentId);
						iconItem.SetActive(true);
					}
				},
				false
			);
		}

		//ジェムセット
		private void SetPurchaseDia()
		{
			// Sums only the optional bonuses, while the base count goes to the crystal text: Gem
			// 500, Bonus 50 and FirstBonus 100 show 150 as the overview and 500 by the crystal.
			int bonus = 0;
			iconCrystal.SetActive(true);
			textCrystal.gameObject.SetActive(true);

			purchaseDia.SetActive(true);
			purchaseItems.SetActive(false);
			purchaseMonthly.SetActive(false);

			//基本ジェム
			if (0 < data.Gem)
			{
				textBasicDia.transform.parent.gameObject.SetActive(true);
				textBasicDia.text = " x " + data.Gem;
			}

			//ボーナス無しの場合は消しておく
			if (0 < data.Bonus)
			{
				bonus += data.Bonus;
				textBonusDia.transform.parent.gameObject.SetActive(true);
				textBonusDia.text = " x " + data.Bonus;
			}

			if (0 < data.FirstBonus)
			{
				// FirstBonus goes through ToInt before it is summed, but its row prints the value
				// unchanged.
				bonus += (data.FirstBonus).ToInt();
				textFirstBonusDia.transform.parent.gameObject.SetActive(true);
				textFirstBonusDia.text = " x " + data.FirstBonus;
			}

			SetItemIcon((int)AchievementType.GEM, 0);
			textOverview.text = bonus.ToString();
			textCrystal.text = data.Gem.ToString();
		}

		//毎日配布ジェム
		private void SetPurchaseMonthly()
		{
			purchaseMonthly.SetActive(true);
			purchaseItems.SetActive(false);
			purchaseDia.SetActive(false);

			// The icon path comes from the option id, e.g. option 2 loads diashop_icon_2.
			string iconPath = string.Format("Additional/UI/Purchase/diashop_icon_{0}", data.AchievementOptionId);
            //アイコン初期化
            if (this != null && imageMonthlyIcon != null)
            {
                // Made transparent rather than hidden, so the image keeps its place in the layout
                // until the sprite loads.
                imageMonthlyIcon.color = Color.clear;
            }
            //アイコン画像読込
            Singleton<ResourceManager>.Instance.GetAssetBundle
			(
				iconPath,
				AssetType.SPRITE,
				true,
				(_path) =>
				{
					if (this != null && imageMonthlyIcon != null)
					{
						imageMonthlyIcon.color = Color.white;
						imageMonthlyIcon.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(iconPath);
						// Only option 0 also fills the basic monthly icon, using the same sprite.
						if (data.AchievementOptionId == 0 && imageBasicMonthlyIcon != null)
						{
							imageBasicMonthlyIcon.transform.parent.gameObject.SetActive(true);
							imageBasicMonthlyIcon.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(iconPath);
						}
					}
				},
				false
			);

			var pdGemStr = string.Empty;
			//基本も毎日アイテムも毎日ジェム
			if (data.AchievementOptionId == 0)
			{
				// Option 0 counts the upfront gems plus every daily grant: Gem 300, DailyRewardGem
				// 100 and 30 days give pdGem 3000 and an overview of 3300.
				int bonus = data.Gem;
				int pdGem = data.DailyRewardGem * data.MonthlyCardPeriodDay;
				bonus += pdGem;
				pdGemStr = pdGem.ToString();

				//アイテムアイコンセット
				SetItemIcon((int)AchievementType.GEM, 0);
				textOverview.text = bonus.ToString();
				textBasicMonthly.text = " x " + data.Gem;
			}
			else
			{
				// Other options start from a fixed content type and id; option 2 switches to an
				// item and options 3 and 4 to gems. Their daily amount text comes from the total_
				// key, not from a computed number.
				var pdCid = 6;
				var pdId = 6000;
				if (data.AchievementOptionId == 2)
				{
					pdCid = (int)AchievementType.ITEM;
					pdId = 19001;  // 金の鍵
				}
				else if (data.AchievementOptionId == 3 || data.AchievementOptionId == 4)
				{
					pdCid = (int)AchievementType.GEM;
					pdId = 0;
				}
				pdGemStr = I18n.Instance.t("total_" + data.ProductId, "purchase_data");

                //アイテムアイコンセット
                SetItemIcon(pdCid, pdId);
				// The title_ text is a format string whose argument is the period in days.
				textOverview.text = string.Format(I18n.Instance.t("title_" + data.ProductId, "purchase_data"), data.MonthlyCardPeriodDay);
			}


			labelMonthly.transform.parent.gameObject.SetActive(true);
			labelMonthly.text = string.Format(I18n.Instance.t("label_" + data.ProductId, "purchase_data"), data.MonthlyCardPeriodDay);
			textMonthly.text = " x " + pdGemStr;

			//有償ジェムの表示
			if (textMonthlyBonusPaid != null && 0 < data.Gem)
			{
				textMonthlyBonusPaid.transform.parent.gameObject.SetActive(true);
				// The #,0 format groups thousands, so 1500 prints as 1,500 under a culture that
				// groups with commas.
				textMonthlyBonusPaid.text = " x " + data.Gem.ToString("#,0"); //カンマ区切り
            }

            //おまけジェムの判定
            if (0 < data.Bonus)
			{
				textMonthlyBonus.transform.parent.gameObject.SetActive(true);
				textMonthlyBonus.text = " x " + data.Bonus.ToString("#,0");
			}

			textMonthlyExplanation.gameObject.SetActive(true);
		}

		//月額購入済みの詳細画面
		private void SetPurchasedMonthlyDetail()
		{
			textHeader.transform.parent.gameObject.SetActive(false);
			textMonthlyRemain.gameObject.SetActive(true);

			// A positive BuyState shows the card's remaining seconds; otherwise
			// PurchasableMonthlyCardSecond is shown.
			var remainSecond = data.PurchasableMonthlyCardSecond;
			if (0 < data.BuyState)
			{
				remainSecond = data.MonthlyCardRemainSecond;
			}
			var remainTime = string.Empty;
			// The unit is the largest one reached, and integer division truncates: 3599 seconds
			// gives 59 minutes, 7199 gives 1 hour, 172800 gives 2 days.
			if (remainSecond < 3600L)
			{
				remainTime = string.Format(I18n.Instance.t("minutes_remain", string.Empty), remainSecond / 60L);
			}
			else if (remainSecond < 86400L)
			{
				remainTime = string.Format(I18n.Instance.t("hours_remain", string.Empty), remainSecond / 3600L);
			}
			else
			{
				remainTime = string.Format(I18n.Instance.t("days_remain", string.Empty), remainSecond / 86400L);
			}

			//月額購入状態チェック
			if (data.BuyState == GameManager.Instance.master.CommonMaster.Data.GEM_SHOP_BUY_STATE_OK)
			{
				var text = "repeat_purchash_" + data.ProductId;
				textMonthlyRemain.text = string.Format(I18n.Instance.t(text, "purchase_data"), remainTime, data.MonthlyCardPeriodDay);
			}
			else
			{
				var text = "soldout_" + data.ProductId;
				textMonthlyRemain.text = string.Format(I18n.Instance.t(text, "purchase_data"), remainTime);
				okButton.gameObject.SetActive(true);
				purchaseButton.gameObject.SetActive(false);
				cancelButton.gameObject.SetActive(false);
			}

			detailBase.SetActive(false);
		}

		//詳細画面でプレイヤーレベルがロックされたものを選んでいた場合
		private void SetLockDetail()
		{
			textHeader.transform.parent.gameObject.SetActive(false);
			textMonthlyRemain.gameObject.SetActive(true);

			var productName = "title_" + data.ProductId;
			// The message is formatted with the product's title text and the player level it
			// requires.
			textMonthlyRemain.text = string.Format(I18n.Instance.t("message_locked_product", "purchase_data"), I18n.Instance.t(productName, "purchase_data"), data.PlayerLevelLimitations);
			okButton.gameObject.SetActive(true);
			purchaseButton.gameObject.SetActive(false);
			cancelButton.gameObject.SetActive(false);

			detailBase.SetActive(false);
		}

		//アイテムパック
		private void SetPurchaseItemPack()
		{
			purchaseItems.SetActive(true);
			purchaseDia.SetActive(false);
			purchaseMonthly.SetActive(false);
			iconItem.SetActive(false);
			textOverview.text = I18n.Instance.t("title_" + data.ProductId, "purchase_data");

			// If the list prefab is not available, the item list stays empty and only the title is
			// shown.
			if (Singleton<ResourceManager>.Instance.IsExist(PREFAB_NAME))
			{
				Singleton<ResourceManager>.Instance.GetAssetBundle
				(
					PREFAB_NAME
					, AssetType.COMMON
					, false
					, (_ab) =>
					{
						if (this == null)
						{
							return;
						}

						if (purchaseListContent == null)
						{
							return;
						}

						// プレハブ取得
						GameObject prefab = Instantiate((GameObject)Singleton<ResourceManager>.Instance.Fetch(PREFAB_NAME));
						if (prefab != null)
						{
							for (int i = 0; i < data.ItemPack.Count; ++i)
							{
								// Entries that are not string-keyed dictionaries are skipped.
								var itemPack = data.ItemPack[i] as Dictionary<string, object>;
								if (itemPack == null)
								{
									continue;
								}

								var tmpItem = Instantiate(prefab);
								if (tmpItem != null)
								{
									tmpItem.transform.SetParent(purchaseListContent, false);
									var item = tmpItem.GetComponent<UIPurchaseItem>();
									if (item != null)
									{
										// content_type, content_id and content_amount are required
										// keys; equipment_type and star fall back to 0 when
										// missing.
										int type = itemPack["content_type"].ToInt();
										int id = itemPack["content_id"].ToInt();
										int num = itemPack["content_amount"].ToInt();
										int equipmentType = 0;
										if (itemPack.ContainsKey("equipment_type"))
										{
											equipmentType = itemPack["equipment_type"].ToInt();
										}
										int star = 0;
										if (itemPack.ContainsKey("star"))
										{
											star = itemPack["star"].ToInt();
										}
										//Apiからの情報を渡して表示
										item.Initialize(type, id, num, equipmentType, star, true);

										//鍵の場合
										if (type == (int)AchievementType.ITEM)
										{
											if (Item.IsGoldKey(id) || Item.IsSilverKey(id))
											{
												// The key caution is set only by the first gold or
												// silver key; later keys find it active and leave it
												// alone.
												if (!textMonthlyExplanation.gameObject.activeSelf)
												{
													textMonthlyExplanation.gameObject.SetActive(true);
													textMonthlyExplanation.text = I18n.Instance.t("caution_purchase_locked_quest_key", string.Empty);
												}
											}
										}

									}
								}
							}

							Destroy(prefab);
						}
					}
					, false
				);
			}
		}

		//ボタンアクション設定
		//キャンセルボタン
		public void SetCancelButtonAction(UnityEngine.Events.UnityAction _hideAction)
		{
			// Removing the old listeners first means repeated setup replaces the handler rather
			// than stacking calls; the other two button setters work the same way.
			cancelButton.onClick.RemoveAllListeners();
			cancelButton.onClick.AddListener(() =>
				{
					SoundPlayer.Instance.PlayButtonCancel();
					_hideAction();
				});
		}
		//購入ボタン
		public void SetPurchaseButtonAction(UnityEngine.Events.UnityAction<string> _purchaseAction, UnityEngine.Events.UnityAction _hideAction)
		{
			purchaseButton.onClick.RemoveAllListeners();
			purchaseButton.onClick.AddListener(() =>
				{
					SoundPlayer.Instance.PlayButtonOK();
					_purchaseAction(data.ProductId);
					_hideAction();
				});
		}
		//ロック画面用OKボタン
		public void SetOKButtonAction(UnityEngine.Events.UnityAction _hideAction)
		{
			okButton.onClick.RemoveAllListeners();
			okButton.onClick.AddListener(() =>
				{
					SoundPlayer.Instance.PlayButtonOK();
					_hideAction();
				});
		}
	}
}
