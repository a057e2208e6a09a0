using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// Ticon needs a parameterless constructor. Initialize builds one icon per character, in the
	/// same order.
	/// </summary>
	public abstract class UIUnitsListBase<Ticon> where Ticon : UnitIconBase, new()
	{
		// キャラクタ一覧
		private List<Character> characters;
		// アイコン用リスト
		private List<Ticon> icons;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="_characters">キャラクタリスト</param>
		public UIUnitsListBase(List<Character> _characters)
		{
			Initialize(_characters);
		}

		/// <summary>
		/// 一覧の作成
		/// </summary>
		/// <param name='unlockedGrid'>アンロック中キャラクター格納先</param>
		/// <param name='mercenaryGrid'>傭兵格納先</param>
		/// <param name='eventId'>イベントID</param>
		public abstract void CreateList(UnityEngine.GameObject unlockedGrid = null, UnityEngine.GameObject mercenaryGrid = null, int eventId = 0);

		/// <summary>
		/// コンストラクタの共通処理　初期化
		/// </summary>
		/// <param name="_characters">キャラクタリスト</param>
		public void Initialize(List<Character> _characters)
		{
			// Stored by reference, not copied, so GetCharacters returns the caller's list.
			this.characters = _characters;
			
			// Each call builds a fresh icon list. Earlier icons are dropped here, but their
			// objects are not destroyed.
			this.icons = new List<Ticon>();

			for(int i = 0; i < characters.Count; i++)
			{
				Character character = characters[i];
				Ticon icon = new Ticon();
				icon.SetCharacterData(character);
				this.icons.Add(icon);
			}
		}

		/// <summary>
		/// オリジナルのキャラクタ配列を取得
		/// </summary>
		/// <returns>キャラクタ配列</returns>
		public List<Character> GetCharacters()
		{
			return this.characters;
		}

		/// <summary>
		/// 作成されたアイコン配列を取得
		/// </summary>
		/// <returns>アイコン配列</returns>
		public List<Ticon> GetIcons()
		{
			return this.icons;
		}
	}
}
