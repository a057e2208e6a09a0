/*
 * Drives one unit's panel on a result screen: an experience gain label, a fill bar with a flash
 * marker that follows its end, an MVP badge, a level-up animation trigger, and a level shown
 * through the assigned icon. Icon must be set before SetLevel is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class ResultUnitUIView : MonoBehaviour
	{
		public Transform iconArea;
		private CharacterRawIcon icon = null;
		[SerializeField] private Image imageExp;
		[SerializeField] private GameObject expMax;
		[SerializeField] private Text textExp;
		[SerializeField] private GameObject iconMvp;
		[SerializeField] private Animator levelUpAnimator;
		[SerializeField] private RectTransform gaugeFlash;

		public CharacterRawIcon Icon
		{
			set
			{
				this.icon = value;
			}
			get
			{
				return this.icon;
			}
		}

		public void SetExp(int _exp)
		{
			this.textExp.text = "+" + _exp;
		}

		public void EnableExp(bool _bool)
		{
			this.textExp.gameObject.SetActive(_bool);
			this.gaugeFlash.gameObject.SetActive(_bool);
			// Toggles the parent of the fill image, so the bar's frame is hidden and shown along
			// with it.
			this.imageExp.transform.parent.gameObject.SetActive(_bool);
		}

		public void EnableGaugeEffect(bool _bool)
		{
			this.gaugeFlash.gameObject.SetActive(_bool);
		}

		public void EnableMvp(bool _bool)
		{
			this.iconMvp.SetActive(_bool);
		}

		public void ShowLevelUp()
		{
			this.levelUpAnimator.SetTrigger("levelup");
		}

		public void SetLevel(int _level)
		{
			this.icon.SetLevel(_level);
		}

		public void SetTowerLayout()
		{
			this.iconMvp.transform.localPosition = this.iconMvp.transform.localPosition - new Vector3(0, 8);
		}

		public void SetExpBar(float _rate)
		{
			this.imageExp.fillAmount = _rate;
			// Places the flash 10 units past the fill edge: for a 200-wide bar at rate 0.5 it sits
			// at x = 110.
			gaugeFlash.localPosition = new Vector2(imageExp.rectTransform.rect.width * _rate + 10.0f, gaugeFlash.localPosition.y);

			// fillAmount is a 0 to 1 fraction, so this branch runs when the bar is full.
			if (_rate >= 1.0f)
				DisplayExpMax();
		}

		void DisplayExpMax()
		{
			expMax.SetActive(true);
		}
	}
}
