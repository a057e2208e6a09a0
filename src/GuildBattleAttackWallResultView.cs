/*
 * Displays the result of attacking a guild battle wall, either as a destroyed state or as a hit
 * state with the wall icon and remaining HP, followed by reward icons revealed from animated
 * boxes. Show loads the prefab asynchronously, hides every section and starts the Initialize
 * coroutine. Initialize waits for the localized images, fills the branch chosen by the judge,
 * builds the rewards and then runs OpenHolyboxes. The Next button is enabled only at the end of
 * that sequence and destroys the view. GuildBattleAttackWallResultEffectionView sits on the hit
 * and disrupted animations to report their end and to play sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Saga
{
	public class GuildBattleAttackWallResultEffectionView : MonoBehaviour
	{
		/// <summary>
		/// Set by OnAnimationEnd and polled by OpenHolyboxes; nothing here resets it to false.
		/// </summary>
		public bool isAnimationEnd { get; private set; }

		public void OnAnimationEnd() { isAnimationEnd = true; }

		public void PlaySE( SoundPlayer.SE _se )
		{
			SoundPlayer.Instance.PlaySE( _se, gameObject );
		}
	}

	public class GuildBattleAttackWallResultView : MonoBehaviour
	{
		public const string popupPrefabPath = "Additional/GuildBattle/GuildBattleAttackWallResult"; // Prefabのパス

		[SerializeField] private GameObject HitRoot;
		[SerializeField] private GameObject DisruptedRoot;
		[SerializeField] private GuildBattleAttackWallResultEffectionView HittxtEffection;
		[SerializeField] private GuildBattleAttackWallResultEffectionView DisruptedEffection;
		[SerializeField] private GameObject IconRoot;
		[SerializeField] private GameObject HPRoot;
		[SerializeField] private RectTransform HPBar;
		[SerializeField] private UnityEngine.UI.Text HPText;
		[SerializeField] private GameObject RewardRoot;
		[SerializeField] private float RewardRootDisruptedOffsetY;
		[SerializeField] private Transform resultItemList; // 報酬リスト
		[SerializeField] private ScrollRect rewardScrollRect;// スクロールビュー
		[SerializeField] private GameObject btnNext;       // ボタン"次へ"
		[SerializeField] private List<I18nImageChanger> i18nImageChangerList;
		[SerializeField] private List<I18nAtlasAssetImageLoader> i18nAtlasAssetImageLoaderList;

		/// <summary>
		/// Captured from the HP bar before it is resized and used as the full-HP reference size.
		/// </summary>
		private Vector2 initHPBarSizeDelta = Vector2.zero;
		/// <summary>
		/// Filled by SetGetItems and walked in order by OpenHolyboxes.
		/// </summary>
		protected List<Animator> resultHolyboxAnimators = new List<Animator>();

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="_root">生成時の親</param>
		public static void Show(Transform _root, GuildBattleMapCellData _cellData, GuildBattleMapObjectData obj, GuildBattleAttackWallData attackWallData)
		{
			// The loading indicator stays up until the prefab callback runs.
			LoadingManager.Instance.ShowLoading();

			Singleton<ResourceManager>.Instance.GetAssetBundle(popupPrefabPath, AssetType.COMMON, false, (_obj) => {
				LoadingManager.Instance.HideLoading();
				UnityEngine.GameObject resultViewObj = UnityEngine.Object.Instantiate((UnityEngine.GameObject)_obj);
				resultViewObj.transform.SetParent(_root, false);
				GuildBattleAttackWallResultView _resultView = resultViewObj.GetComponent<GuildBattleAttackWallResultView>();
				// Every section starts hidden so nothing shows before Initialize picks the hit or
				// disrupted branch.
				_resultView.HitRoot.SetActive(false);
				_resultView.IconRoot.SetActive(false);
				_resultView.HPRoot.SetActive(false);
				_resultView.DisruptedRoot.SetActive(false);
				_resultView.btnNext.SetActive(false);
				_resultView.StartCoroutine(_resultView.Initialize(_cellData, obj, attackWallData));
			});
		}

		public IEnumerator Initialize(GuildBattleMapCellData _cellData, GuildBattleMapObjectData obj, GuildBattleAttackWallData attackWallData)
		{
			// i18n画像の差し替え待ち
			for(int i=0; i < i18nImageChangerList.Count; ++i){
				// Each entry is polled every frame until it compares equal to null, which for a
				// Unity object also happens once it has been destroyed.
				while(i18nImageChangerList[i] != null){
					yield return null;
				}
			} 
			for(int i=0; i < i18nAtlasAssetImageLoaderList.Count; ++i){
				while(i18nAtlasAssetImageLoaderList[i] != null){
					yield return null;
				}
			} 
			// On WIN only the disrupted section appears, and the reward block moves vertically by
			// RewardRootDisruptedOffsetY; any other judge shows the hit, icon and HP sections.
			if (attackWallData.judge == BattleConst.Judge.WIN)
            {
				DisruptedRoot.SetActive(true);
				RectTransform rtrans = RewardRoot.GetComponent<RectTransform>();
				rtrans.anchoredPosition = rtrans.anchoredPosition + new Vector2(0, RewardRootDisruptedOffsetY);
			} else
            {
				int wallId = obj.wall.wallId;;
				int hpMax = obj.hpMaxTotal;
				int hp = attackWallData.hp;

				HitRoot.SetActive(true);
				IconRoot.SetActive(true);
				HPRoot.SetActive(true);

				GuildBattleWallIcon icon = GuildBattleWallIcon.Create();	//項目生成
				icon.StretchParentRect();
				icon.transform.SetParent(IconRoot.transform,false);

				icon.SetSourceImage(wallId, hp, hpMax);
				initHPBarSizeDelta = HPBar.sizeDelta;
				// The bar size and the label both come from hp against hpMaxTotal, with the bar
				// scaled from the size captured just above.
				HPBar.sizeDelta = GuildBattleUtility.GetWallHpBarSizeDelta(hp, hpMax, initHPBarSizeDelta);
				HPText.text = GuildBattleUtility.GetWallHpText(hp, hpMax);
			}			
			SetGetItems(attackWallData.results);
			// Runs as a separate coroutine, so Initialize ends while the boxes are still waiting
			// to open.
			StartCoroutine(OpenHolyboxes());
		}

		/// <summary>
		/// 戦闘結果画面を閉じる
		/// </summary>
		private void Hide()
		{
			UnityEngine.Object.Destroy(gameObject);
		}

		/// <summary>
		/// 次へ　ボタン押下時
		/// </summary>
		public void OnClickNext()
		{
			SoundPlayer.Instance.PlayButtonOK();

			// 閉じる
			Hide();
		}

		/// <summary>
		/// ドロップ品アイテムのICON生成
		/// </summary>
		/// <param name="_results"></param>
		private void SetGetItems(List<object> _results)
		{
			int cnt = 0;
			// Entries that are not dictionaries are skipped and not counted; each counted entry
			// reads "type", "id" and "amount", and equipment also reads "star", which defaults to
			// 1.
			GameObject holyboxPrefab = Resources.Load<GameObject>("UI/Battle/ResultHolybox");
			for (int i = 0; i < _results.Count; ++i) {
				var _resultMap = _results[i] as Dictionary<string, object>;
				if (_resultMap == null) {
					continue;
				}
				BattleConst.DropType dropType = (BattleConst.DropType)_resultMap["type"].ToInt();
				int id = _resultMap["id"].ToInt();
				int amount = _resultMap["amount"].ToInt();

				Transform itemIconTran = null;
				if (dropType == BattleConst.DropType.ITEM)
				{
					Item _item = Item.Create(id, amount);
					ItemIcon icon = ItemHelper.CreateIcon(_item, ItemIcon.DefineParts.AMOUNT_FRAME, true, false);
					if (icon != null) itemIconTran = icon.transform;
				}
				else if (dropType == BattleConst.DropType.EQUIPMENT)
				{
					int star = 1;
					if (_resultMap.ContainsKey("star")) star = _resultMap["star"].ToInt();
					Equipment equip = Equipment.Create(new Dictionary<string, object>(){
							{ "equipment_id", id },
							{ "star", star }
						}, null);
					EquipmentIcon icon = EquipmentHelper.CreateIcon(equip, EquipmentIcon.DefineParts.SIMPLE_ICON);
					if (icon != null)
					{
						// Only equipment icons respond to clicks, and a click opens the detail
						// popup.
						icon.notifyClicked = NotifyClickedEquipmentIcon;
						itemIconTran = icon.transform;
					}
				}
				else
				{
					ItemIcon icon = ItemHelper.CreateIcon((int)dropType, id, amount, ItemIcon.DefineParts.AMOUNT_FRAME, false, null);
					if (icon != null) itemIconTran = icon.transform;
				}

				if (itemIconTran != null){
					itemIconTran.name = "ItemIcon";
					// cnt counts every dictionary entry, even one that produced no icon, so the
					// first seven entries (cnt 0 to 6) get a box; with ten items, the eighth and
					// later go straight into the list without an opening animation.
					if( cnt <= 6 ){
						GameObject holyboxObj = GameObject.Instantiate(holyboxPrefab) as GameObject;
						itemIconTran.SetParent(holyboxObj.transform.Find("Item").transform, false);
						resultHolyboxAnimators.Add(holyboxObj.GetComponent<Animator>());
						holyboxObj.transform.SetParent(this.resultItemList, false);
					}else{
						itemIconTran.SetParent(this.resultItemList, false);
					}
				}
				cnt++;
			}
		}

		public IEnumerator OpenHolyboxes(){
			// The loop ends as soon as either the hit animation or the disrupted animation reports
			// its end.
			while(HittxtEffection.isAnimationEnd == false && DisruptedEffection.isAnimationEnd == false){
				yield return null;
			}
			// Boxes open one at a time, 0.3 s apart, with a sound for each, plus a 0.3 s pause
			// before the first and after the last; with no boxes the sequence finishes at once.
			if( 0 < resultHolyboxAnimators.Count ){
				yield return new WaitForSeconds(0.3f);
				foreach(Animator animator in resultHolyboxAnimators){
					animator.SetTrigger("Open");
					SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_RESULT_GET);
					yield return new WaitForSeconds(0.3f);
				}
				yield return new WaitForSeconds(0.3f);
			}
			GameManager.GetConvertResourceInfo().ShowConvertList();
			// Scrolling and the Next button become available only after every box has opened.
			rewardScrollRect.enabled = true;
			btnNext.gameObject.SetActive(true);
		}


		/// <summary>
		/// 装備クリック時
		/// </summary>
		/// <param name="_equipment"></param>
		public void NotifyClickedEquipmentIcon(Equipment _equipment)
		{
			LoadingManager.Instance.ShowLoading();
			// The UI root is looked up before the asynchronous request, and the popup is parented
			// under it once the equipment information arrives.
			Transform UIRoot = GameObject.Find("UIRoot").transform;
			_equipment.GetInformation(_equipment.equipmentId, (_equip) => {
				LoadingManager.Instance.HideLoading();
				PopupManager.Instance.AddImmediately(() => {
					EquipmentDetailPopup _popup = EquipmentDetailPopup.Show();
					_popup.transform.SetParent(UIRoot.transform, false);

					_popup.SetContents(_equip, null, true);

					SoundPlayer.Instance.PlayButtonOK();
					return _popup.gameObject;
				});
			});
		}

	}
}
