using UnityEngine;
using UnityEngine.UI;

namespace Saga.Tips
{
	/// <summary>
	/// A loading-screen tip: the text of the tip id in the "tips" text file.
	/// </summary>
	public class UILoadingPanelTips : UILoadingPanel
	{
		private const string TEXT_FILE_TIPS = "tips";

		[SerializeField]
		private Text textTips;

		public override void InitializeWithId(int _id)
		{
			Hide();
			textTips.text = I18n.Instance.t(_id.ToString(), TEXT_FILE_TIPS);
			StartFade();
		}
	}
}
