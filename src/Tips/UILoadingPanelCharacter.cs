using UnityEngine;
using UnityEngine.UI;

namespace Saga.Tips
{
	/// <summary>
	/// A loading-screen character introduction: the character's standing picture with its name and
	/// description from the "characters" text file.
	/// </summary>
	public class UILoadingPanelCharacter : UILoadingPanel
	{
		private const string TEXT_FILE_CHARACTERS = "characters";
		private const int DISPLAY_LEVEL = 1;

		[SerializeField]
		private Image imageCharacter;

		[SerializeField]
		private Text textName;

		[SerializeField]
		private Text textDetail;

		public override void InitializeWithId(int _id)
		{
			Hide();
			textName.text = I18n.Instance.t("name_" + _id, TEXT_FILE_CHARACTERS);
			textDetail.text = I18n.Instance.t("detail_" + _id, TEXT_FILE_CHARACTERS);

			// The panel fades in once the picture has loaded.
			imageCharacter.material = Character.CreateStandingMaterial(_id, DISPLAY_LEVEL, StartFade);
		}
	}
}
