/*
 * Chapter-clear overlay: clicks are ignored until effectionTime seconds after Start, then a click
 * plays a sound, destroys the overlay and advances the map view.
 */
using UnityEngine;

namespace Saga
{
	public class ChapterClearEffection : MonoBehaviour
	{
		private QuestMapUIView view;
		[SerializeField] private float effectionTime = 2f;
		private float startedTime;

		void Start()
		{
			startedTime = Time.timeSinceLevelLoad;
		}

		public void Initialize(QuestMapUIView _view)
		{
			view = _view;
		}

		public void OnClick()
		{
			// With the default 2, a click 1.5 seconds after Start is dropped.
			if (Time.timeSinceLevelLoad - startedTime < effectionTime)
				return;

			SoundPlayer.Instance.PlayButtonOK();
			Destroy(this.gameObject);

			if (view != null)
			{
				view.GoToNextPage();
			}

			SceneManager.Instance.EnableBackKeyEvent(true);
		}

		public void PlayClearSE()
		{
			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.LEVELUP_SE02, this.gameObject);
		}
	}
}
