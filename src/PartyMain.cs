/*
 * Scene entry for party formation. Awake reads the stored PARTY scene data, initializes the
 * formation view with its event id and starts the Initialize coroutine. Initialize waits for the
 * view, stores the data again, builds a category label and opens the view. The view gets a
 * callback that, on battle start, rereads the stored data and runs
 * RequestConnectBattleReserveFixed, which connects to the battle server if needed and sends packet
 * 5005 with the room id. ReceiveReserveFixed handles the reply by loading CONNECT_BATTLE or going
 * home, and Dispose sends packet 5004 for the room unless that reply succeeded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Saga {
	public class PartyMain : SceneMainBase {
		[SerializeField]
		private PartyFormation2 formation;

		/// <summary>
		/// 初期化フラグ
		/// </summary>
		private bool isInitialized;

		/// <summary>
		/// パーティ編成からメイン画面へ遷移した際に事前マッチングのキャンセル要求を行っているかどうかのフラグ
		/// </summary>
		private bool isConnectBattleReserveFixed;

		/// <summary>
		/// 戦闘に必要なデータ
		/// </summary>
		private Dictionary<string, object> storeData;

		/// <summary>
		/// 事前マッチング時の部屋ID
		/// キャンセル時に使う
		/// </summary>
		private int roomId;

		public override string GetTutorialName () {
			return "party";
		}

		protected override void Awake() {
			base.Awake ();

			// 戦闘情報
			this.storeData = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.PARTY) as Dictionary<string, object>;
			if(this.storeData == null) {
				SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
			}

			// event_id and room_id are optional; both default to 0 when absent.
			int eventId = 0;
			if(this.storeData.ContainsKey("event_id")) {
				eventId = this.storeData["event_id"].ToInt();
			}

			// 事前マッチング情報
			this.roomId = 0;
			if(this.storeData.ContainsKey("room_id")) {
				this.roomId = this.storeData["room_id"].ToInt();
			}

			this.formation.Initialize(eventId);

			this.StartCoroutine("Initialize");
		}

		public override void Dispose () {
			base.Dispose ();

			// 事前マッチング情報が残っていたらキャンセル要求を行う
			if(this.isConnectBattleReserveFixed == false && Network.Instance.ConnectBattleServer.IsConnected()) {
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("room_id", this.roomId);
				PacketMessage packet = PacketMessage.Create(5004, param, 30);
				Network.Instance.ConnectBattleServer.Send(packet);
			}
		}

		/// <summary>
		/// パーティ編成からメイン画面へ戻る
		/// </summary>
		public override void PressBackButton() {
			StartCoroutine (BackSceneCoroutine ());
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns></returns>
		private IEnumerator Initialize() {
			// Polls once per frame until the formation view reports IsInitialized, after the
			// Initialize(eventId) call made in Awake.
			while(this.formation.IsInitialized == false) { yield return null; }

			// 戦闘開始時に戻るシーンデータとしてダイアログを除いた戦闘情報を入れておく
			SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY, this.storeData);

			// パーティ編成画面内カテゴリ表示
			string formationText = string.Empty;
			// Example: battle_id 3 with difficulty 2 gives the "event_top_3" text from event_data,
			// a space, then the "event_star" text twice. Without battle_id the label is empty.
			if(storeData.ContainsKey("battle_id")) {
				int battleId = storeData["battle_id"].ToInt();
				formationText = I18n.Instance.t("event_top_" + battleId.ToString(), "event_data");
				if(storeData.ContainsKey("difficulty")) {
					int difficulty = storeData["difficulty"].ToInt();
					formationText += " ";
					for (var i=0; i < difficulty; i++){
						formationText += I18n.Instance.t("event_star", "");
					}
				}
			}
			// The callback reads the PARTY scene data again when battle starts, rather than
			// reusing the dictionary loaded in Awake.
			this.formation.Open (() => {
				// 編成画面で戦闘開始時の処理
				this.storeData = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.PARTY) as Dictionary<string, object>;
				if(this.storeData == null) {
					// 編成データは破棄された。。。
					// というかバグ
					SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
				}
				else {
					// 戦闘関連のデータを用意して遷移する
					this.StartCoroutine(this.RequestConnectBattleReserveFixed());
				}
			}, formationText);

			// After the view becomes active there is a further 2-second wait before the screen
			// fades in.
			while (this.formation.gameObject.activeSelf == false) { yield return null; }

			yield return new WaitForSeconds(2);

			// 起動時の画面内だけフェード
			LoadingManager.Instance.FadeIn(0.2f);

			yield break;
		}

		protected override void Update() {
			base.Update ();
		}

		/// <summary>
		/// パーティ編成からメイン画面へシーンを遷移する
		/// </summary>
		private IEnumerator BackSceneCoroutine() {
			LoadingManager.Instance.FadeOut ();

			// The formation's back action runs only once the fade-out has finished.
			while(LoadingManager.Instance.isFadeing) {
				yield return null;
			}

			this.formation.PressBackButton ();
		}

		/// <summary>
		/// 戦闘前の事前マッチングの結果を受け取ったあとの準備処理を行う
		/// </summary>
		private IEnumerator RequestConnectBattleReserveFixed() {
			if(Network.Instance.ConnectBattleServer.IsConnected() == false) {
				// 事前マッチングの結果を受け取ったあとの準備処理を行うために接続する
				Network.Instance.ConnectBattleServer.Connect();
			}

			// There is no timeout: this loops every frame until the connection is up.
			while(Network.Instance.ConnectBattleServer.IsConnected() == false) {
				yield return null;
			}

			var param = new Dictionary<string, object>();
			param.Add("room_id", this.roomId);
			PacketMessage packet = PacketMessage.Create(5005, param, 30);
			Network.Instance.ConnectBattleServer.Send(packet);
		}

		/// <summary>
		/// 事前マッチング結果
		/// </summary>
		[PacketDispatch(5005)]
		public PacketResult ReceiveReserveFixed(IMessage _msg) {
			// A failed result still returns SUCCESS. The dialog's OK disconnects if connected and
			// loads HOME, and isConnectBattleReserveFixed is left false.
			if(_msg.IsStateOK == false) {
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), (sender, result) => {
					if(Network.Instance.ConnectBattleServer.IsConnected()) {
						Network.Instance.ConnectBattleServer.Disconnect();
					}
					SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
				}, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				return PacketResult.SUCCESS;
			}

			// 事前マッチングキャンセル処理を行わないようにフラグを立てる
			this.isConnectBattleReserveFixed = true;

			// 事前マッチング完了して戦闘開始
			SceneManager.Instance.LoadScene(SceneManager.SceneId.CONNECT_BATTLE, this.storeData);

			return PacketResult.SUCCESS;
		}
	}
}
