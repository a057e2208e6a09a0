namespace Saga
{
	/// <summary>
	/// ギルドバトルの定数
	/// </summary>
	public class GuildBattleConst
	{
		/// <summary>ギルドバトルの状態</summary>
		public enum BattleState
		{
			Close = 0,		// 開催期間外
			Ready = 1,		// 開戦可能
			Open = 2,		// 対戦中
			StartLimit = 3,	// 開戦回数上限
		}

		/// <summary>対戦結果 (BattleConst.Judge と同じ値)</summary>
		public enum Judge
		{
			NONE,
			WIN,			// 勝利
			FAILED,			// 敗北
			RETIRE,			// リタイア
			TIMEOUT			// 時間切れ
		}

		/// <summary>マスの種類</summary>
		public enum CellType
		{
			None = 0,		// 通路
			Object = 1,		// オブジェクト設置マス
		}

		/// <summary>マスの状態</summary>
		public enum CellState
		{
			None = 0,
			Invisible = 1,		// 雲で見えない
			DisableBattle = 2,	// 攻撃できない
			EnableBattle = 3,	// 攻撃できる
			InBattle = 4,		// 戦闘中
			Defeat = 5,			// 撃破済み
		}

		/// <summary>マスに置かれたオブジェクトの種類</summary>
		public enum ObjectType
		{
			None = 0,
			Player = 1,		// プレイヤー
			Wall = 2,		// 壁
			King = 3,		// キング
		}

		/// <summary>オブジェクトに起きた変化の演出</summary>
		public enum ObjectEffectType
		{
			NONE = 0,
			NORMAL_ATTACK = 1,	// 通常攻撃
			STONE_ATTACK = 2,	// 投石
		}

		/// <summary>サポートスキルの対象選択</summary>
		public enum SelectArrowMode
		{
			NONE,
			CLOUD,	// 雲を晴らす
			STONE,	// 投石
		}

		/// <summary>サポートスキルの種類</summary>
		public enum SupportSkillType
		{
			OPEN_CLOUD = 1,				// 雲を晴らす
			RECOVER_AP = 2,				// 行動力回復
			RECOVER_ALL_CHARACTERS = 3,	// 全キャラクター回復
			THROW_STONE = 4,			// 投石
		}

		/// <summary>アクティビティの種類</summary>
		public enum ActionType
		{
			None = 0,
		}
	}
}
