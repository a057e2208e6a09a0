using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Root of the chat UI ("UIChatRoot"), kept across scenes. ChatWindow is null when the root
	/// was made without a chat window, so callers check it before use.
	/// </summary>
	public class ChatRoot : MonoBehaviour
	{
		private const string ROOT_NAME = "UIChatRoot";

		private static ChatRoot instance;

		[SerializeField]
		private ChatWindow chatWindow;

		/// <summary>
		/// The root in the scene; an empty one is made when there is none.
		/// </summary>
		public static ChatRoot Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject root = GameObject.Find(ROOT_NAME);
					if (root == null)
					{
						root = new GameObject(ROOT_NAME);
					}
					instance = root.GetComponent<ChatRoot>();
					if (instance == null)
					{
						instance = root.AddComponent<ChatRoot>();
					}
				}
				return instance;
			}
		}

		public ChatWindow ChatWindow
		{
			get { return chatWindow; }
		}

		private void Awake()
		{
			if (instance != null && instance != this)
			{
				Destroy(gameObject);
				return;
			}
			instance = this;
			DontDestroyOnLoad(gameObject);
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}
	}
}
