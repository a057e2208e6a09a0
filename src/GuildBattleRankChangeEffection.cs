/*
 * Rank change effect that shows the sprite for a given rank and plays the shared animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class GuildBattleRankChangeEffection : UIEffectionBase
	{
		[SerializeField] private Image rankImage;
		[SerializeField] private List<Sprite> rankSprites = new List<Sprite>();

		public static void Show(Transform _root, Action<GuildBattleRankChangeEffection> _callback)
		{
			UIEffectionBase.Create("Additional/GuildBattle/Effection/RankChangeEffection", _root, _callback);
		}

		public void Initialize(int _rank)
		{
			// Ranks are 1-based, so rank 1 uses rankSprites[0]; zero, negative ranks and ranks
			// past the list keep the current sprite.
			if (_rank - 1 >= 0 && _rank - 1 < rankSprites.Count)
			{
				rankImage.sprite = rankSprites[_rank - 1];
			}
			else
			{
			}
		}

		public void Play()
		{
			PlayAnimation();
		}
	}
}
