namespace Saga
{
	/// <summary>
	/// キャラクター進化クエストを表示するクエストユニットのデータです。
	/// </summary>
	public class CharacterQuestData
	{
		/// <summary>
		/// NEWマークを表示するかどうか
		/// </summary>
		public bool isNew;

		/// <summary>
		/// キャラクターID
		/// </summary>
		public int characterId;

		/// <summary>
		/// ロックされているかどうか
		/// </summary>
		public bool isLockedQuest;

		/// <summary>
		/// キャラの種類
		/// リミッター解除やレアリティ違いがあるので種類別に。
		/// </summary>
		public LockedQuestListData lockedQuestData;

		/// <summary>
		/// Quest map that owns this entry.
		/// </summary>
		public QuestMapMain main;
	}
}
