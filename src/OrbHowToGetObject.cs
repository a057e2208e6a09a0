/*
 * Holds a quest id, its chapter id and a quest icon id. They are set through the constructor, and
 * only subclasses can change them afterwards.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Saga
{
	/// <summary>
	/// オーブの入手方法表示に使用するデータ
	/// </summary>
	public class OrbHowToGetObject
	{
		public OrbHowToGetObject(int _questId, int _chapterId, int _questIconId)
		{
			questId = _questId;
			chapterId = _chapterId;
			questIconId = _questIconId;
		}

		public int questId
		{
			get;
			protected set;
		}

		public int chapterId
		{
			get;
			protected set;
		}

		public int questIconId
		{
			get;
			protected set;
		}
	}
}
