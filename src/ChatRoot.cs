using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Root of the chat UI ("UIChatRoot"), kept across scenes; its prefab holds the chat window.
	/// </summary>
	public class ChatRoot : MonoBehaviour
	{
		private const string ROOT_NAME = "UIChatRoot";

		private static ChatRoot instance;

		[SerializeField]
		private ChatWindow chatWindow;

		/// <summary>
		/// The root in the scene; one is made from its prefab when there is none.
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
						root = Instantiate(Resources.Load<GameObject>("UI/Chat/" + ROOT_NAME));
						root.name = ROOT_NAME;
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
