/*
 * Displays one quest row with chapter and quest names and an optional quest icon, and can open
 * that quest on the quest map. Initialize fills the texts, stores the ids and sets the touch
 * state. When the row is touchable, it also wires a click that loads the quest map for the stored
 * chapter and quest. Start writes the cached name strings back into the text components.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Saga
{
	public class OrbHowToGetObjectParts : MonoBehaviour
	{
		[SerializeField]
		private I18nText chapterText;
		[SerializeField]
		private I18nText questText;
		[SerializeField]
		private Image tartget;
		[SerializeField]
		private Image arrowButton;

		/// <summary>
		/// Ensures the click listener is added only once. The listener reads chapterId and questId
		/// at click time, so later Initialize calls still change where it leads.
		/// </summary>
		protected bool initializeFlag = false;
		protected Button button;
		protected Image bg;

		protected string chapterString;
		protected string questString;

		private const string MAP_SYMBOL_PATH = "Additional/Images/icon_quest_001";
		private const float GRAY_COLOR = 100f;

		public int questId
		{
			get;
			set;
		}

		public int chapterId
		{
			get;
			set;
		}

		#region Access

		public I18nText chapterNameText
		{
			get
			{
				return chapterText;
			}
		}

		public I18nText questNameText
		{
			get
			{
				return questText;
			}
		}

		#endregion

		private void Awake()
		{
		}

		/// <summary>
		/// Before any Initialize call, the cached strings are null.
		/// </summary>
		private void Start ()
		{
			if (chapterText != null)
			{
				chapterText.text = chapterString;
			}

			if (questText != null)
			{
				questText.text = questString;
			}
		}

		public void Initialize(
			bool _touchEnable = false,
			int _questId = 0, int _chapterId = 0, int _questIconId = 0,
			string _chapterNameText = "", string _questNameText = "")
		{
			// bg and button are looked up lazily because SetTouchEnable below needs both.
			if (bg == null)
			{
				bg = this.gameObject.GetComponent<Image>();
			}

			if (button == null)
			{
				button = this.gameObject.GetComponent<Button>();
			}

			// The icon stays hidden until setTargetIcon finds a sprite; an icon id of 0 never
			// loads one.
			tartget.enabled = false;

			SetTouchEnable(_touchEnable);
			chapterText.text = chapterString = _chapterNameText;
			questText.text = questString = _questNameText;

			questId = _questId;
			chapterId = _chapterId;

			if (_questIconId != 0)
			{
				setTargetIcon(_questIconId, _touchEnable);
			}

			// A row first initialized as untouchable gets its listener on a later touchable call.
			if (_touchEnable)
			{
				if (!initializeFlag)
				{
					button.onClick.AddListener(() =>
					{
                        var parameter = new Dictionary<string, object>{{"chapterId", chapterId}, {"questType", 1}, {"questId", questId}};

						SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP, parameter);
						SoundPlayer.Instance.PlayButtonOK();
					});

					initializeFlag = true;
				}
			}
		}

		/// <summary>
		/// Picks the sub-asset named "icon_quest_" plus the id, e.g. 3 gives "icon_quest_3". The
		/// icon is tinted half grey when not touchable.
		/// </summary>
		public void setTargetIcon(int iconId, bool flag)
		{
			ResourceManager.Instance.GetAssetBundle(MAP_SYMBOL_PATH, AssetType.SPRITESHEET, false, _res =>
			{
				if (tartget == null)
				{
					return;
				}

				var pathes = ResourceManager.Instance.FetchWithSubAssets<Sprite>(MAP_SYMBOL_PATH, "icon_quest_001");
				var sprite = pathes != null ? (Sprite)System.Array.Find<Object>(pathes, item => item.name == "icon_quest_" + iconId) : null;

				if (sprite != null)
				{
					tartget.enabled = true;
					tartget.sprite = sprite;

					if (!flag)
					{
						tartget.color = new Color(0.5f, 0.5f, 0.5f, 1f);
					}
				}
				else
				{
					tartget.enabled = false;
				}
			});
		}

		/// <summary>
		/// A disabled row is greyed, and its Button is turned off so clicks do nothing.
		/// </summary>
		public void SetTouchEnable(bool flag)
		{
			if (flag)
			{
				arrowButton.color = Color.white;
				bg.color = Color.white;
				button.enabled = true;
			}
			else
			{
				arrowButton.color = Color.grey;
				bg.color = Color.grey;
				button.enabled = false;
			}
		}
	}
}
