/*
 * Shows one entry of the raid result list: a battle's title, experience, mana and reward boxes, or
 * a bonus panel for the generator's last entry. The popup view or the infinite scroll binds a
 * result by index through ManualUpdateItem or UpdateItem. Reward boxes are created from a resource
 * on first need, reused afterwards, and spare ones are deactivated. Animators of boxes to be
 * opened are queued in resultHolyboxAnimators; StartAnimation drains that queue one box every 0.3
 * s, while SkipAnimation empties it and ends every box at once. waitAnimation tells the popup
 * whether the box animation is still pending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Saga
{
	public class RaidResultUIView : MonoBehaviour, Saga.InfiniteScrolls.Item
	{
		[SerializeField]
		private RaidResultPopupUIView popupView;
		[SerializeField]
		private RaidResultListGenerator generator;
		[SerializeField]
		private GameObject goComplete;
		[SerializeField]
		private RectTransform rectResultDatas;
		[SerializeField]
		private Text textTitle;
		[SerializeField]
		private Text txtExp;
		[SerializeField]
		private Text txtMana;
		[SerializeField]
		private Transform itemArea;
		[SerializeField]
		private RectTransform rectResultItems;
		[SerializeField]
		private GameObject resultNone;
		[SerializeField]
		private GameObject goStatus;
		[SerializeField]
		private GameObject goTitle;
		[SerializeField]
		private GameObject goBonus;
		[SerializeField]
		private Text txtBonusMana;
		[SerializeField]
		private Animator panelAnimatior;
		[SerializeField]
		private Animator completeAnimatior;

		private const int BONUS_OFFSET_TOP = -90;
		private const int BONUS_OFFSET_ITEM_LIST = -130;

		public bool waitAnimation { get; protected set; }

		private RaidResult data;
		/// <summary>
		/// offset and offsetY keep the item list's vertical position from before the bonus layout,
		/// so a later battle layout can restore it.
		/// </summary>
		private bool offset = false;
		private float offsetY = 0;
		private bool isBonusObject = false;


		/// <summary>
		/// itemIcons and holyBoxs grow together, one entry per box ever created; index i matches
		/// the i-th reward of the bound result.
		/// </summary>
		private List<ItemIcon> itemIcons = new List<ItemIcon>();
		private List<RaidResultHolyboxUIView> holyBoxs = new List<RaidResultHolyboxUIView>();
		private List<Animator> resultHolyboxAnimators = new List<Animator>();
		private System.Collections.IEnumerator currentCoroutine;

		public void UpdateItem(int _count)
		{
			// While the popup's walk runs, entries scrolled into view stay hidden so the walk can
			// reveal them itself.
			if (!popupView.IsFinishAnimation())
			{
				rectResultDatas.gameObject.SetActive(false);
				goComplete.SetActive(false);
				goBonus.SetActive(false);
				return;
			}

			// 画面外で1度呼ばれている為、確実に画面内で初期化が行われるよう再度初期化を行う
			ManualUpdateItem(_count);
		}

		public void ManualUpdateItem(int _count, bool _isInit = false, bool _isSkip = false)
		{
			// When both flags are set, _isSkip wins and waitAnimation ends false.
			if (_isInit)
			{
				waitAnimation = true;
			}

			if (_isSkip)
			{
				waitAnimation = false;
			}

			Initialize(generator.GetData(_count), _count, _isSkip);
		}

		private void Initialize(RaidResult _raidResult, int _num, bool _isSkip = false)
		{
			data = _raidResult;
			goComplete.SetActive(false);
			goStatus.SetActive(true);
			rectResultDatas.gameObject.SetActive(true);
			goBonus.SetActive(false);
			goTitle.SetActive(true);

			// The bonus entry shows only the result's mana; its experience and items are not
			// bound.
			if (generator.CheckLast(_num))
			{
				DisplayForBonus();
				isBonusObject = true;
			}
			else
			{
				isBonusObject = false;
				SetTitleBattleNum(_num);
				SetExp(_raidResult.exp);
				SetMana(_raidResult.mana);
				SetGetItems(_raidResult.items, _isSkip);
			}

			// Both panel animators stay off until StartPanelAnimation enables one.
			panelAnimatior.enabled = false;
			completeAnimatior.enabled = false;
		}

		void Awake()
		{
			waitAnimation = true;
		}

		public void SetExp(int _exp)
		{
			txtExp.text = "+" + _exp.ToString();
		}

		public void SetMana(int _mana)
		{
			txtMana.text = "+" + _mana.ToString();
		}


		public void SetTitleBattleNum(int _num)
		{
			// Titles are one-based: index 0 shows battle 1.
			textTitle.text = string.Format(I18n.Instance.t("battleNum", string.Empty), (_num + 1).ToString());

			if (offset)
			{
				rectResultDatas.anchoredPosition = new Vector2(0f, 0f);
				rectResultItems.anchoredPosition = new Vector2(0f, offsetY);
				offset = false;
				offsetY = 0;
			}
		}

		public void DisplayForBonus()
		{
			textTitle.text = I18n.Instance.t("raidTitleBonus", string.Empty);
			goComplete.SetActive(true);
			goStatus.SetActive(false);
			goBonus.SetActive(true);
			goTitle.SetActive(false);
			rectResultDatas.gameObject.SetActive(false);
			txtBonusMana.text = "+" + data.mana;

			// The position is saved only on the first bonus layout, so repeated calls don't
			// overwrite it.
			if (!offset)
			{
				offsetY = rectResultItems.anchoredPosition.y;
				offset = true;
			}
		}

		void SetGetItems(List<Item> _items, bool _isSkip = false)
		{
			int itemCount = _items.Count;

			resultNone.SetActive(itemCount == 0);

			int i = 0;
			for (i = 0; i < itemCount; i++)
			{
				Item item = _items[i];

				// Boxes are created only when a result has more rewards than existing boxes: after
				// results with 2 and then 4 rewards, 4 boxes exist, and a later result with 1
				// reward reuses box 0 and deactivates boxes 1 to 3.
				if (itemIcons.Count <= i)
				{
					GameObject newItem = Object.Instantiate(Resources.Load<GameObject>("UI/QuestMap/RaidResultHolybox"));

					var placeholder = newItem.transform.Find("Item");
					ItemIcon icon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.AMOUNT_FRAME, true, false);
					icon.transform.SetParent(placeholder.transform, false);
					itemIcons.Add(icon);
					resultHolyboxAnimators.Add(newItem.GetComponent<Animator>());

					// A new box's animator is queued either way; when the entry is not waiting or
					// is skipping, the box also jumps to its end state.
					if (!waitAnimation || _isSkip)
					{
						newItem.GetComponent<RaidResultHolyboxUIView>().SkipAnimation();
					}

					var holyBox = newItem.GetComponent<RaidResultHolyboxUIView>();
					holyBoxs.Add(holyBox);
					newItem.transform.SetParent(itemArea, false);
				}
				else
				{

					// A reused box either jumps to its end or is reset to waiting and queued to
					// open again.
					if (!waitAnimation || _isSkip)
					{
						holyBoxs[i].SkipAnimation();
					}
					else
					{
						var holyBox = holyBoxs[i];
						holyBox.ResetAnimation();

						resultHolyboxAnimators.Add(holyBox.GetComponent<Animator>());
					}

					itemIcons[i].UpdateData(item);
				}
			}

			int holyboxCount = holyBoxs.Count;
			// After the loop, i equals the reward count, so this deactivates every box past the
			// current rewards.
			for (int n = i; n < holyboxCount; n++)
			{
				holyBoxs[n].SetInactiveComponent();
			}
		}

		public void StartAnimation()
		{
			this.gameObject.SetActive(true);
			currentCoroutine = AnimationCoroutine();
			StartCoroutine(currentCoroutine);
		}

		private System.Collections.IEnumerator AnimationCoroutine()
		{
			int i = 0;
			// The head of the queue is removed each step, so i stays 0 and the loop runs once per
			// queued animator.
			while (i < resultHolyboxAnimators.Count)
			{
				this.gameObject.SetActive(true);
				resultHolyboxAnimators[i].SetTrigger("Open");
				resultHolyboxAnimators.RemoveAt(i);

				yield return new WaitForSeconds(0.3f);

				// The sound plays 0.3 s after each box opens.
				SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_RESULT_GET);
			}

			waitAnimation = false;
			currentCoroutine = null;
		}

		public void ResetNoneAnimation()
		{
			this.gameObject.SetActive(true);

			int i = 0;
			// Opens every queued box in the same frame, with no delay or sound.
			while (i < resultHolyboxAnimators.Count)
			{
				resultHolyboxAnimators[i].SetTrigger("Open");
				resultHolyboxAnimators.RemoveAt(i);
			}

			waitAnimation = false;
		}

		public void SkipAnimation()
		{
			if (currentCoroutine != null)
			{
				StopCoroutine(currentCoroutine);
				currentCoroutine = null;
			}

			resultHolyboxAnimators.Clear();
			waitAnimation = false;

			// Relies on SetGetItems having created at least as many boxes as the bound result has
			// items.
			int itemCount = data.items.Count;
			for (int i = 0; i < itemCount; i++)
			{
				holyBoxs[i].SkipAnimation();
			}
		}

		public void StartPanelAnimation(bool _skip = false)
		{
			Animator anim;
			// The bonus entry enables the complete animator with a sound; battle entries pass
			// _skip to the panel animator.
			if (isBonusObject)
			{
				// 最終報酬
				anim = completeAnimatior;
				SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_WIN);
			}
			else
			{
				// 戦闘毎報酬
				anim = panelAnimatior;
				anim.SetBool("skip", _skip);
			}

			anim.enabled = true;
		}

		public void SkipPanelAnimation()
		{
			if (!isBonusObject)
			{
				panelAnimatior.SetBool("skip", true);
			}
		}
	}

}
