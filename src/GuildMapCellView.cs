/*
 * Drives one cell of the guild battle map. LoadChildObjects must run first. It creates the avatar,
 * wall and king icons inside their slots, and the set methods use those icons without checking
 * them. SetCellStateData chooses which icon is visible and sets the selection arrow, icon
 * materials, battle, cloud and king effects, and the hp bar. It keeps the previous state so it can
 * detect a cloud clearing. SetObjectData fills icon contents and the hp gauge from object data;
 * the auto-effect variant also plays hit or break effects when the data reports a change. A click
 * reports the cell id set from master data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Saga
{
	public class GuildMapCellView : MonoBehaviour
	{
		/// <summary>
		/// Holds the effect prefabs. They are instantiated under effectRoot when needed and are
		/// never shown directly.
		/// </summary>
		[System.Serializable]
		public class EffectBase
		{
			public GameObject cloudEffect = null; 
			public GameObject sunnyCloudEffect = null;
			public GameObject inBattleEffect = null;
			public GameObject wallAttackEffect = null;
			public GameObject wallBreakEffect = null;
			public GameObject playerAttackEffect = null;
			public GameObject playerBreakEffect = null;
			public GameObject kingAttackEffect = null;
			public GameObject kingBreakEffect = null;
			public GameObject kingEffect = null;
		}

		#region Inspector 設定
		[SerializeField]
		private EffectBase effectBase = null;
		[SerializeField]
		private GameObject avatarRect = null;
		[SerializeField]
		private GameObject wallRect = null;
		[SerializeField]
		private GameObject kingRect = null;
		[SerializeField]
		private Text levelText = null;
		[SerializeField, ReadOnly]
		private int cellId;
		[SerializeField, ReadOnly]
		private AvatarIcon avatarIcon;
		[SerializeField, ReadOnly]
		private GuildBattleWallIcon wallIcon;
		[SerializeField, ReadOnly]
		private GuildBattleKingIcon kingIcon;
		[SerializeField]
		private GameObject avatarFlag = null;

		/// <summary>
		/// Set by SetClickDelegate and called with cellId by OnCellClick.
		/// </summary>
		private System.Action<int> onClick = null;

		[SerializeField, ReadOnly]
		private bool loadedChildObjects = false;

		[SerializeField]
		private Material grayScaleMaterial;
		[SerializeField]
		private Material blinkMaterial;

		/// <summary>
		/// These hold the live effect instances, so each Enable method creates at most one while a
		/// live one exists.
		/// </summary>
		[ReadOnly, SerializeField]
		private GameObject inBattleEffect;
		[ReadOnly, SerializeField]
		private GameObject cloudEffect;
		/// <summary>
		/// The state from the previous SetCellStateData call. The cloud-clearing check compares the
		/// new state against it.
		/// </summary>
		[SerializeField]
		private GuildBattleConst.CellState currentCellState;

		[SerializeField]
		private RectTransform effectRoot;
		#endregion

		#region Inspector 設定 セル選択時の矢印
		/// <summary>
		/// Chooses which flag in the state data, if any, shows the selection arrow.
		/// </summary>
		[ReadOnly, SerializeField]
		private GuildBattleConst.SelectArrowMode selectArrowMode;
		[SerializeField]
		private GameObject arrowRoot;
		[SerializeField]
		private GameObject inBattleRoot = null;
		[SerializeField]
		private Text inBattlePlayerName = null;
		#endregion

		[SerializeField]
		private GameObject hpBarRoot = null;
		[SerializeField]
		private Image hpBarGauge = null;

		[SerializeField]
		private GameObject kingEffect;

		#region Private メソッド
		/// <summary>
		/// Unity標準のオブジェクトをRTSUIにセットする.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="target"></param>
		private void ResetRTSUIObjectWithParent(Transform parent, Transform target)
		{
			// Both transforms are used as RectTransforms.
			var parentRect = parent as RectTransform;
			var targetRect = target as RectTransform;

			targetRect.SetParent(parentRect, false);
			targetRect.anchoredPosition = Vector2.zero;
			targetRect.localScale = Vector3.one;
			targetRect.localRotation = Quaternion.identity;
			// The child takes the parent's sizeDelta instead of stretching to it.
			targetRect.sizeDelta = parentRect.sizeDelta;
			// As the first sibling, the icon is drawn beneath the slot's other children.
			targetRect.SetAsFirstSibling();
		}

		/// <summary>
		/// エフェクト用の配置処理.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="target"></param>
		private void ResetRTSEffectWithParent(Transform parent, Transform target)
		{
			// Effects only have their local position, scale and rotation reset, with no
			// RectTransform handling.
			target.SetParent(parent, false);
			target.localPosition = Vector3.zero;
			target.localScale = Vector3.one;
			target.localRotation = Quaternion.identity;
		}

		#endregion
		/// <summary>
		/// UI オブジェクトのロード.
		/// </summary>
		public void LoadChildObjects()
		{
			// This guard makes repeated calls do nothing, so icons are never created twice.
			if (this.loadedChildObjects)
			{
				return;
			}

			// The avatar starts with all-zero arguments. Its face and level are filled later by
			// SetObjectData.
			this.avatarIcon = AvatarHelper.CreateIcon(0, 0, 0);
			this.ResetRTSUIObjectWithParent(this.avatarRect.transform, this.avatarIcon.transform);

			this.wallIcon = GuildBattleWallIcon.Create();
			this.ResetRTSUIObjectWithParent(this.wallRect.transform, this.wallIcon.transform);

			this.kingIcon = GuildBattleKingIcon.Create();
			this.ResetRTSUIObjectWithParent(this.kingRect.transform, this.kingIcon.transform);

			this.loadedChildObjects = true;
		}

		/// <summary>
		/// セルの状態データの設定.
		/// </summary>
		/// <param name="data"></param>
		public void SetCellStateData(GuildBattleMapCellStateData data)
		{
			// The arrow appears only when the mode's matching flag equals 1. Any other mode hides
			// it.
			if (this.selectArrowMode == GuildBattleConst.SelectArrowMode.CLOUD)
			{
				this.arrowRoot.SetActive(data.enableOpenCloud == 1);
			}
			else if (this.selectArrowMode == GuildBattleConst.SelectArrowMode.STONE)
			{
				this.arrowRoot.SetActive(data.enableThrowStone == 1);
			}
			else
			{
				this.arrowRoot.SetActive(false);
			}

			// キャラ旗
			this.avatarFlag.SetActive(false);

			// アイコンの決定
			if (data.isVisible == false || data.objectType == GuildBattleConst.ObjectType.None)
			{
				this.avatarRect.SetActive(false);
				this.wallRect.gameObject.SetActive(false);
				this.kingRect.gameObject.SetActive(false);
			}
			else if (data.objectType == GuildBattleConst.ObjectType.Player)
			{
				this.avatarRect.SetActive(true);
				this.wallRect.gameObject.SetActive(false);
				this.kingRect.gameObject.SetActive(false);

				// Each call sets a face material, or clears it with null, so a material from an
				// earlier state does not remain.
				if (data.state == GuildBattleConst.CellState.Defeat)
				{
					// 敗退しているキャラは旗を掲げる。
					this.avatarFlag.SetActive(true);

					// 敗退のみグレースケール
					avatarIcon.SetFaceMaterial(grayScaleMaterial);
				}
				else if (data.state == GuildBattleConst.CellState.EnableBattle)
				{
					// 戦闘可能時は明滅
					this.avatarIcon.SetFaceMaterial(this.blinkMaterial);
				}
				else
				{
					this.avatarIcon.SetFaceMaterial(null);
				}
			}
			else if (data.objectType == GuildBattleConst.ObjectType.Wall)
			{
				this.avatarRect.SetActive(false);
				this.wallRect.gameObject.SetActive(true);
				this.kingRect.gameObject.SetActive(false);

				if (data.state == GuildBattleConst.CellState.EnableBattle)
				{
					this.wallIcon.SetImageMaterial(this.blinkMaterial);
				}
				else
				{
					this.wallIcon.SetImageMaterial(null);
				}
			}
			else if (data.objectType == GuildBattleConst.ObjectType.King)
			{
				this.avatarRect.SetActive(false);
				this.wallRect.gameObject.SetActive(false);
				this.kingRect.gameObject.SetActive(true);

				// A defeated king loses its effect; any other king state creates the effect if it
				// is not already present.
				if (data.state == GuildBattleConst.CellState.Defeat)
				{
					this.DiasbleKingEffect();
				}
				else
				{
					this.EnableKingEffect();
				}
			}

			// 戦闘エフェクト
			if (data.state == GuildBattleConst.CellState.InBattle)
			{
				this.EnableInBattleEffect();

				// 闘い参加
				this.inBattleRoot.SetActive(true);
				// Shows the locking player's name while the cell is in battle.
				this.inBattlePlayerName.text = data.lockPlayer.name;
			}
			else
			{
				this.DisableInBattleEffect();
				this.inBattleRoot.SetActive(false);
			}

			// 煙エフェクト
			if (data.state == GuildBattleConst.CellState.Invisible)
			{
				this.EnableCloudEffect();
			}
			else
			{
				this.DiasbleCloudEffect();
			}

			// 煙が晴れた時
			if (this.currentCellState == GuildBattleConst.CellState.Invisible
				&& data.state != GuildBattleConst.CellState.Invisible)
			{
				this.CreateSunnyCloudEffect();
			}

			// The hp bar is visible only while the cell can be attacked or is in battle.
			this.hpBarRoot.SetActive(data.state == GuildBattleConst.CellState.EnableBattle || data.state == GuildBattleConst.CellState.InBattle);

			// This must come last so that the cloud check above compares the old state with the
			// new one.
			this.currentCellState = data.state;
		}

		/// <summary>
		/// 煙が晴れるエフェクト
		/// </summary>
		private void CreateSunnyCloudEffect()
		{
			// This effect is not tracked, so each clearing spawns a separate instance.
			var effectPrefab = this.effectBase.sunnyCloudEffect;
			var go = GameObject.Instantiate<GameObject>(effectPrefab);
			// The effect is kept inactive while it is moved, so anything it does when activated
			// happens in its final place under effectRoot.
			go.SetActive(false);
			this.ResetRTSEffectWithParent(this.effectRoot, go.transform);
			go.SetActive(true);
		}

		#region Enable VS Disable
		private void EnableInBattleEffect()
		{
			if (this.inBattleEffect == null)
			{
				this.inBattleEffect = GameObject.Instantiate<GameObject>(this.effectBase.inBattleEffect);
				this.inBattleEffect.SetActive(false);
				this.ResetRTSEffectWithParent(this.effectRoot, this.inBattleEffect.transform);
				this.inBattleEffect.SetActive(true);
			}
		}

		private void DisableInBattleEffect()
		{
			if (this.inBattleEffect != null)
			{
				GameObject.Destroy(this.inBattleEffect);
			}
		}

		private void EnableCloudEffect()
		{
			if (this.cloudEffect == null)
			{
				this.cloudEffect = GameObject.Instantiate<GameObject>(this.effectBase.cloudEffect);
				this.cloudEffect.SetActive(false);
				this.ResetRTSEffectWithParent(this.effectRoot, this.cloudEffect.transform);
				this.cloudEffect.SetActive(true);
			}
		}

		private void DiasbleCloudEffect()
		{
			if (this.cloudEffect != null)
			{
				GameObject.Destroy(this.cloudEffect);
				this.cloudEffect = null;
			}
		}

		private void EnableKingEffect()
		{
			if (this.kingEffect == null)
			{
				this.kingEffect = GameObject.Instantiate<GameObject>(this.effectBase.kingEffect);
				this.kingEffect.SetActive(false);
				this.ResetRTSEffectWithParent(this.effectRoot, this.kingEffect.transform);
				this.kingEffect.SetActive(true);
			}
		}

		private void DiasbleKingEffect()
		{
			if (this.kingEffect != null)
			{
				GameObject.Destroy(this.kingEffect);
			}
		}

		#endregion

		/// <summary>
		/// The only difference from SetObjectData is that hit and break effects may play.
		/// </summary>
		public void SetObjectDataWithAutoEffect(GuildBattleMapObjectData objectData)
		{
			this.SetObjectData(objectData, true);
		}

		public void SetObjectData(GuildBattleMapObjectData objectData)
		{
			this.SetObjectData(objectData, false);
		}

		private void SetObjectData(GuildBattleMapObjectData objectData, bool withAutoEffect)
		{
			//オブジェクトがない場合は処理しない
			if (objectData != null)
			{
				//キャラ
				if (objectData.objectType == GuildBattleConst.ObjectType.Player)
				{
					var player = objectData.player;

					// The check reads the player's icon id. When that id is 0, the face is
					// tinted Color.clear and stays invisible.
					if (player.iconId != 0)
					{
						this.avatarIcon.SetFaceImage(player.iconId,Color.white);
					}
					else
					{
						this.avatarIcon.SetFaceImage(player.iconId, Color.clear);
					}

					//レベル設定
					this.levelText.text = string.Format(I18n.Instance.t("lv_with_param", string.Empty), player.level);
					
				}
				//その他障害物
				else if (objectData.objectType == GuildBattleConst.ObjectType.Wall)
				{
					// The wall icon chooses its sprite from the current and maximum hp, and skips
					// the load if nothing changed.
					wallIcon.SetSourceImage(objectData.wall.wallId, objectData.hpTotal, objectData.hpMaxTotal);
				}
				// King
				else if (objectData.objectType == GuildBattleConst.ObjectType.King)
				{
					this.kingIcon.SetSourceImage(objectData.king.step);
				}

				// 状態変化時エフェクト
				if (withAutoEffect == true && objectData.hasChanged == true)
				{
					// Only attack effect types count. Hp at or below 0 plays a break effect, hp
					// below the maximum plays a hit effect, and full hp plays nothing.
					if (objectData.effectType == GuildBattleConst.ObjectEffectType.NORMAL_ATTACK ||
						objectData.effectType == GuildBattleConst.ObjectEffectType.STONE_ATTACK)
					{
						if (objectData.hpTotal <= 0)
						{
							// 破壊
							this.PlayAttackEffect(true, objectData.objectType);
						}
						else if (objectData.hpTotal < objectData.hpMaxTotal)
						{
							// 攻撃
							this.PlayAttackEffect(false, objectData.objectType);
						}
					}
				}

				//HPバー
				this.hpBarGauge.fillAmount = (float)objectData.hpTotal / (float)objectData.hpMaxTotal;

				// This runs after the effect check, whether or not an effect played.
				objectData.ConsumeEffect();
			}
		}

        /// <summary>
        /// セルマスターデータの設定.
        /// </summary>
        /// <param name="data"></param>
        public void SetCellMasterData(GuildBattleMapCellMasterData data)
		{
			this.cellId = data.cellId;
		}
        /// <summary>
        /// クリック時の処理を登録
        /// </summary>
        /// <param name="clickDelegate"></param>
        public void SetClickDelegate(System.Action<int> clickDelegate)
		{
			this.onClick = clickDelegate;
		}

		/// <summary>
		/// 矢印用の表示モードをセット
		/// </summary>
		/// <param name="mode"></param>
		public void SetArrowMode(GuildBattleConst.SelectArrowMode mode)
		{
			this.selectArrowMode = mode;
		}

		/// <summary>
		/// クリック時の処理.
		/// </summary>
		public void OnCellClick()
		{
			// With no delegate registered, a click does nothing.
			this.onClick?.Invoke(this.cellId);
		}
		#region 攻撃Effect再生関連
		private IEnumerator PlayAttackEffectProcess(bool isBroken, GuildBattleConst.ObjectType objectType)
		{
			GameObject baseGo = null;

			// The effect prefab depends on the object type and on whether the object broke.
			// Unknown types use the wall hit effect.
			switch (objectType)
			{
				case GuildBattleConst.ObjectType.Wall:
					baseGo = isBroken ? this.effectBase.wallBreakEffect : this.effectBase.wallAttackEffect;
					break;
				case GuildBattleConst.ObjectType.Player:
					baseGo = isBroken ? this.effectBase.playerBreakEffect : this.effectBase.playerAttackEffect;
					break;
				case GuildBattleConst.ObjectType.King:
					baseGo = isBroken ? this.effectBase.kingBreakEffect : this.effectBase.kingAttackEffect;
					break;
				default:
					//undefined.
					baseGo = this.effectBase.wallAttackEffect;
					break;
			}

			var go = GameObject.Instantiate<GameObject>(baseGo);
			var eff = go.GetComponent<GuildBattleMapCellEffectView>();
			// The effect view places itself under effectRoot.
			eff.Initialize(this.effectRoot);

			// A caller that yields on the returned coroutine waits for the effect's displayTime.
			yield return new WaitForSeconds(eff.displayTime);
		}

		public Coroutine PlayAttackEffect(bool isBroken, GuildBattleConst.ObjectType objectType)
		{
			// The coroutine runs on this component, so it stops if this object is disabled or
			// destroyed.
			return this.StartCoroutine(this.PlayAttackEffectProcess(isBroken, objectType));
		}
		#endregion
	}
}
