/*
 * Fills one row of the level-up panel with a localized label and the parameter's value before and
 * after.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class EquipmentLevelUpParamUIView : MonoBehaviour 
	{
		[SerializeField] private Text textLabel;
		[SerializeField] private Text textNum;
        [SerializeField] private Text textNumAfter;

		public void Initialize(string _label, int _num, int _numAfter)
		{
			textLabel.text = _label;
			textNum.text = _num.ToString();
            textNumAfter.text = _numAfter.ToString();
		}
	}
}
