using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// ユニットリストの一覧でアイコン
	/// </summary>
	public abstract class UnitIconBase
	{
		// ユニットデータ
		protected Character character;
		// オブジェクト
		protected GameObject iconObject;

		/// <summary>
		/// アイコンオブジェクトのBind処理用デリケート
		/// </summary>
		/// <param name='_icon'>バインド対象アイコン</param>
		public delegate void IconBindDelegate(UnitIconBase _icon);

		/// <summary>
		/// アイコンオブジェクトのBind処理
		/// </summary>
		/// <param name='_call'>バインド時のコールバック</param>
		public abstract void Bind(IconBindDelegate _call);

		/// <summary>
		/// アイコンオブジェクトのBind処理 Long長押し用
		/// </summary>
		/// <param name='_call'>バインド時のコールバック</param>
		public abstract void BindLongPressAction(IconBindDelegate _call);

		/// <summary>
		/// インスタンスの生成処理
		/// </summary>
		public abstract GameObject CreateIconObject();

		/// <summary>
		/// インスタンスの生成処理 EventウィンドUI 可変サイズ
		/// </summary>
		public abstract GameObject CreateIconObject(int _eventId);

		/// <summary>
		/// 配置タイプを取得
		/// </summary>
		public abstract CharacterConst.FormationType GetFormationType();

		/// <summary>
		/// ユニットのデータをセット
		/// </summary>
		public virtual void SetCharacterData(Character _character)
		{
			// UIUnitsListBase.Initialize calls this right after construction, before any icon
			// object exists.
			this.character = _character;
		}
		
		/// <summary>
		/// ユニットのデータを返す
		/// </summary>
		public virtual Character GetCharacterData()
		{
			return this.character;
		}
		
		/// <summary>
		/// IconObjectを返す
		/// </summary>
		/// <returns>The icon object.</returns>
		public virtual GameObject GetIconObject()
		{
			// Stays null until a subclass assigns it. The list filters call SetActive on it.
			return this.iconObject;
		}
	}
}
