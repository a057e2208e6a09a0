using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// Gacha scene. Fetches the gacha list, builds the menu on the view, and hands each draw's
	/// reply to the view. After every draw the list is fetched again, and the view waits on
	/// waitForReceiveGachaInfoList before it shows the result.
	/// </summary>
	public class GachaMain : SceneMainBase
	{
		private const string TEXT_FILE_NAME = "gacha";

		[SerializeField]
		private GachaUIView view;

		private List<GachaModel> gachaModels;

		/// <summary>
		/// True from a gacha list request until its reply has updated the models.
		/// </summary>
		public bool waitForReceiveGachaInfoList { get; private set; }

		public override string GetTutorialName()
		{
			return TEXT_FILE_NAME;
		}

		protected override void Start()
		{
			base.Start();
			if (view == null)
			{
				view = GameObject.Find("UIRoot").GetComponent<GachaUIView>();
			}
			StartCoroutine(Initialize());
		}

		/// <summary>
		/// Scene data may be a bare category id or a dictionary holding "gacha_category_id"; that
		/// category's menu is selected, else the first one.
		/// </summary>
		private IEnumerator Initialize()
		{
			while (!readyForStart)
			{
				yield return null;
			}

			int? categoryId = null;
			if (SceneManager.Instance.IsStoredSceneData(SceneManager.SceneId.GACHA))
			{
				object data = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.GACHA);
				if (data is int)
				{
					categoryId = data.ToInt();
				}
				else
				{
					Dictionary<string, object> dic = data as Dictionary<string, object>;
					if (dic != null && dic.ContainsKey("gacha_category_id"))
					{
						categoryId = dic["gacha_category_id"].ToInt();
					}
				}
			}

			if (!I18n.Instance.IsLoaded(TEXT_FILE_NAME))
			{
				I18n.Instance.Load(TEXT_FILE_NAME);
			}
			if (!I18n.Instance.IsLoaded("gacha_data"))
			{
				I18n.Instance.Load("gacha_data");
			}

			RequestGachaInfoList();
			while (waitForReceiveGachaInfoList ||
				!I18n.Instance.IsLoaded(TEXT_FILE_NAME) ||
				!I18n.Instance.IsLoaded("gacha_data"))
			{
				yield return null;
			}

			view.CreateMenu(gachaModels, categoryId);

			SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.GACHA01);
			LoadingManager.Instance.FadeIn(0.2f);
		}

		private void RequestGachaInfoList()
		{
			waitForReceiveGachaInfoList = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_GACHA_INFO_LIST, null, 30));
		}

		/// <summary>
		/// The first reply builds the models; later ones update the models already shown, matched
		/// by category id, so the menu keeps its objects.
		/// </summary>
		[PacketDispatch(PacketConst.PK_GACHA_INFO_LIST)]
		public PacketResult ResponseGachaInfoList(IMessage _msg)
		{
			if (!_msg.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			JSONNode gachaInfo = JSON.Parse(ToJson(_msg.MessageData["gacha_info"]));
			if (gachaModels == null)
			{
				gachaModels = new List<GachaModel>();
				foreach (JSONNode childJson in gachaInfo.Childs)
				{
					// Categories with missing keys are left out of the menu.
					if (!GachaModel.CheckData(childJson))
					{
						continue;
					}
					try
					{
						gachaModels.Add(GachaModel.Create(childJson));
					}
					catch (GachaModel.InvalidGachaParameterException) {}
				}
			}
			else
			{
				for (int i = 0; i < gachaModels.Count; i++)
				{
					JSONNode node = gachaInfo[gachaModels[i].categoryId.ToString()];
					if (node == null || !GachaModel.CheckData(node))
					{
						continue;
					}
					try
					{
						gachaModels[i].UpdateByParameters(node);
					}
					catch (GachaModel.InvalidGachaParameterException) {}
				}
			}
			gachaModels.Sort((a, b) => a.sort - b.sort);
			GameGachaChecker.CheckEnableGacha(gachaModels);

			waitForReceiveGachaInfoList = false;
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// A refused draw returns the view to the menu. A draw that went through refetches the
		/// list (counters and free draws changed) and starts the result effect with the drawn
		/// contents and any bonus.
		/// </summary>
		[PacketDispatch(PacketConst.PK_GACHA_PLAY)]
		public PacketResult ResponseGachaPlay(IMessage _msg)
		{
			if (!_msg.IsStateOK)
			{
				SceneManager.Instance.EnableBackKeyEvent(true);
				LoadingManager.Instance.HideLoading();
				view.PlayFailure();
				return PacketResult.POPUP_FAILURE;
			}

			RequestGachaInfoList();

			string bonus = null;
			if (_msg.MessageData.ContainsKey("gacha_bonus") && _msg.MessageData["gacha_bonus"] != null)
			{
				bonus = ToJson(_msg.MessageData["gacha_bonus"]);
			}
			view.OnGachaResult(ToJson(_msg.MessageData["gacha_result"]), bonus);

			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Nested reply data may arrive as JSON text or as parsed objects.
		/// </summary>
		private static string ToJson(object _value)
		{
			string text = _value as string;
			return text != null ? text : JsonUtils.CustomJson.SerializeObject(_value);
		}
	}
}
