using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// The chapter list of one scenario difficulty (the chapter list reply).
	/// </summary>
	public class ScenarioQuestChapters
	{
		/// <summary>
		/// Highest chapter the player has reached; later chapters cannot be chosen.
		/// </summary>
		public int lastChapterId { get; private set; }

		public int difficulty { get; private set; }

		public List<Chapter> chapters { get; private set; }

		/// <summary>
		/// _complete tells, by chapter id, whether every quest of the chapter is cleared.
		/// </summary>
		public ScenarioQuestChapters(int _lastChapterId, int _difficulty, Dictionary<string, object> _complete, List<object> _chapterInfos)
		{
			lastChapterId = _lastChapterId;
			difficulty = _difficulty;
			chapters = new List<Chapter>();
			if (_chapterInfos == null)
			{
				return;
			}
			for (int i = 0; i < _chapterInfos.Count; i++)
			{
				Dictionary<string, object> info = _chapterInfos[i] as Dictionary<string, object>;
				if (info == null)
				{
					continue;
				}
				int chapterId = info.GetKeyValue<int>("chapter_id", 0);
				bool isComplete = _complete != null && _complete.GetKeyValue<bool>(chapterId.ToString(), false);
				chapters.Add(new Chapter(chapterId, isComplete));
			}
			chapters.Sort((x, y) => x.chapterId - y.chapterId);
		}

		public class Chapter
		{
			public int chapterId { get; private set; }

			public bool isComplete { get; private set; }

			public Chapter(int _chapterId, bool _isComplete)
			{
				chapterId = _chapterId;
				isComplete = _isComplete;
			}
		}
	}
}
