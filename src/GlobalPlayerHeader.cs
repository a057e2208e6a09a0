using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// The player header shown over the scenes; it follows the player's mana, and a screen may show
	/// a previewed amount through ChangeMana.
	/// </summary>
	public class GlobalPlayerHeader : MonoBehaviour, Player.IChangeManaListener
	{
		/// <summary>
		/// The header of the current scene, or null when the scene has none.
		/// </summary>
		public static GlobalPlayerHeader Instance { get; private set; }

		[SerializeField]
		private Text textMana;

		private void Awake()
		{
			Instance = this;
		}

		private void Start()
		{
			GameManager.Instance.AddPlayerListener(this);
			ChangeMana(GameManager.GetPlayer().mana);
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			GameManager.Instance.RemovePlayerListener(this);
		}

		public void ChangeMana(int _param)
		{
			textMana.text = _param.ToString("#,0");
		}
	}
}
