/*
 * Shows one speech panel at a time, for the player or the enemy side. ShowStory fills the text,
 * starts loading the character icon, and arms a four-phase animation that Update then plays. The
 * panel slides in and fades up over 0.5 seconds, holds for 1.5 seconds, and fades out over 0.5
 * seconds. The callback then runs and the panel is hidden. A new ShowStory call resets the phase
 * and timer and retargets the animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class StoryUIView : MonoBehaviour
	{
		[SerializeField] private GameObject player;
		[SerializeField] private Text playerText;
		[SerializeField] private Image playerIcon;
		[SerializeField] private CanvasGroup playerGroup;

		[SerializeField] private GameObject enemy;
		[SerializeField] private Text enemyText;
		[SerializeField] private Image enemyIcon;
		[SerializeField] private CanvasGroup enemyGroup;

		int phase = 0;
		float timer = 0;
		GameObject target;
		CanvasGroup group;
		System.Action callback;

		float startX;
		float endX;

		// Unityのイベント
		public void Awake()
		{
			playerGroup.alpha = 0;
			enemyGroup.alpha = 0;
			// Each icon gets its own copy of the mask material, which ShowStory then passes to the
			// icon loader.
			playerIcon.material = new Material(Resources.Load<Material>("QuestBattle/CharacterOutline/character_mask"));
			enemyIcon.material = new Material(Resources.Load<Material>("QuestBattle/CharacterOutline/character_mask"));
		}

		// 会話アニメ表示
		public void ShowStory(int _characterId, int _displayLevel, string _story, bool _isPlayer, System.Action _callback)
		{
			Text text = _isPlayer ? playerText : enemyText;
			GameObject go = _isPlayer ? player.gameObject : enemy.gameObject;
			CanvasGroup cg = _isPlayer ? playerGroup : enemyGroup;
			Image icon = _isPlayer ? playerIcon : enemyIcon;
			
			text.text = _story;

			startX = _isPlayer ? -1120 : 318;
			// The panel travels 475 units inward: the player from -1120 to -645, the enemy from
			// 318 to -157.
			endX = _isPlayer ? startX + 475 : startX - 475;

			icon.gameObject.SetActive(false);
			Character.CreateIconStory(_characterId, _displayLevel, () =>
			{
				icon.gameObject.SetActive(true);
			}, icon.material);

			go.SetActive(true);

			target = go;
			group = cg;
			callback = _callback;

			timer = 0;
			phase = 0;
		}

		// 移動開始
		public void Update()
		{
			if(target == null)
			{
				return;
			}

			switch (phase)
			{
				case 0:
					Vector3 pos = target.transform.localPosition;
					// timer*2 maps 0 to 0.5 seconds onto 0 to 1, so at 0.25 seconds the ease gives
					// sin(pi/4), about 71 percent of the way.
					pos.x = easeOutSine(startX, endX, timer * 2);
					target.transform.localPosition = pos;
					group.alpha = easeOutSine(0, 1, timer * 2);
					timer += Time.deltaTime;
					if(timer >= 0.5f)
					{
						timer = 0;
						// Snaps to endX because the eased value from the last frame, computed
						// before the timer increment, stops short of it.
						pos.x = endX;
						target.transform.localPosition = pos;
						phase++;
					}
					break;
				case 1:
					timer += Time.deltaTime;
					if(timer >= 1.5f)
					{
						timer = 0;
						phase++;
					}
					break;
				case 2:
					group.alpha = Mathf.Lerp(1f, 0f, timer * 2);
					timer += Time.deltaTime;
					if (timer >= 0.5f)
					{
						timer = 0;
						phase++;
					}
					break;
				case 3:

					if (callback != null)
					{
						callback();
					}

					target.SetActive(false);
					phase = 0;
					timer = 0;
					target = null;
					callback = null;
					break;
			}
		}

        /// <summary>
        ///easing f(x) = end * sin(value / time * (PI * 0.5f)) + start.
        /// </summary>
        private float easeOutSine(float start, float end, float value)
        {
            end -= start;
            return end * Mathf.Sin(value / 1 * (Mathf.PI * 0.5f)) + start;
        }

	}
}
