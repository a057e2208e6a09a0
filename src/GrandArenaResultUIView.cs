/*
 * Shows the win or lose result panel after a Grand Arena battle, then waits for a tap or, when
 * another battle follows, counts down to it. Call SetUp before Show; Show starts a coroutine that
 * creates the matching prefab, waits for its intro animation to reach the loop state, and then
 * enables the tap button. IsFinished is the completion signal: it becomes true either when the
 * button is tapped or when the countdown to the next battle runs out. Either way the panel
 * deactivates itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class GrandArenaResultUIView : MonoBehaviour
    {
        public Object winPrefab;
        public Object losePrefab;
        public GameObject restTime;
        public Text restTimeText;
        public GameObject tapScreen;

        /// <summary>
        /// Show resets this to false; it turns true only from the click listener or from the end of
        /// the countdown.
        /// </summary>
        public bool IsFinished { get; set; }
        Button button;
        BattleConst.Judge judge;
        int battle_count;
        bool is_next;
        string formatText;

        int intervalTimeSecond;
        /// <summary>
        /// Seconds since intervalStartTime, recomputed from UTC timestamps on every frame of the
        /// countdown.
        /// </summary>
        double elapsedTimeSecond;			/// 経過実時間
        System.DateTime intervalStartTime;	/// 起動からの実時間計測開始時刻

        /// <summary>
        /// Expects a Button on this same object. It starts non-interactive so the result cannot be
        /// dismissed before the intro animation finishes.
        /// </summary>
        void Awake()
        {
            button = this.gameObject.GetComponent<Button>();
            if (this.button.IsInteractable())
            {
                this.button.interactable = false;
            }

            this.button.onClick.AddListener(() =>
                {
                    SoundPlayer.Instance.PlayButtonOK();
                    this.gameObject.SetActive(false);
                    IsFinished = true;
                });

            this.restTime.SetActive(false);
            this.tapScreen.SetActive(false);
            // A plain pass-through format, so the countdown text shows only the formatted
            // remaining time.
            formatText = "{0}";
        }

        /// <summary>
        /// Only stores values; nothing is shown until Show is called.
        /// </summary>
        public void SetUp(int _battle_count, BattleConst.Judge _judge, bool _is_next, int _rest_next_battle_second)
        {
            this.battle_count = _battle_count;
            this.judge = _judge;
            this.is_next = _is_next;
            this.intervalTimeSecond = _rest_next_battle_second;
        }

        public void Show()
        {
            IsFinished = false;
            this.StartCoroutine(this.ShowCoroutine());
        }

        private IEnumerator ShowCoroutine()
        {
            //表示生成
            if (this.judge == BattleConst.Judge.WIN)					//勝利画面
            {
                // The prefab must contain a Text at "team_mark/num" and an Animator with the named
                // states, or the lookups fail.
                var go = Instantiate((GameObject)this.winPrefab);
                go.transform.SetParent(this.transform, false);
                go.transform.Find("team_mark/num").GetComponent<Text>().text = string.Empty + this.battle_count;
                var animator = go.GetComponent<Animator>();
                animator.Play("result_win@In");
                // Polls once per frame until the animator has moved from the intro state into the
                // loop state.
                while (animator.GetCurrentAnimatorStateInfo(0).IsName("result_win@Loop") == false)
                {
                    yield return null;
                }
            }
            else
            {
                var go = Instantiate((GameObject)this.losePrefab);
                go.transform.SetParent(this.transform, false);
                go.transform.Find("team_mark/num").GetComponent<Text>().text = string.Empty + this.battle_count;
                var animator = go.GetComponent<Animator>();
                animator.Play("result_lose@In");
                while (animator.GetCurrentAnimatorStateInfo(0).IsName("result_lose@Loop") == false)
                {
                    yield return null;
                }
            }

            // Tapping becomes possible only after the intro animation has finished.
            this.button.interactable = true;
            this.tapScreen.SetActive(true);

            //タップで次の戦闘開始
            if (this.is_next)
            {
                this.restTime.SetActive(true);
                this.intervalStartTime = TimeUtil.UtcNow;
                while (true)
                {
                    this.elapsedTimeSecond = (TimeUtil.UtcNow - this.intervalStartTime).TotalSeconds;
                    // The elapsed time is truncated before subtracting and the result is clamped
                    // at zero. For example, an interval of 10 with 3.7 seconds elapsed gives 10 -
                    // 3 = 7.
                    var remainTimeSecond = Mathf.Max(this.intervalTimeSecond - (int)this.elapsedTimeSecond, 0);
                    if (remainTimeSecond > 0)
                    {
                        var ts = new System.TimeSpan(0, 0, remainTimeSecond);
                        this.restTimeText.text = string.Format(this.formatText, StringCommon.FormatTimeSpan(ts));
                        yield return null;
                    }
                    else
                    {
                        break;
                    }
                }

                // Closes on its own without a tap once the countdown reaches zero.
                this.gameObject.SetActive(false);
                IsFinished = true;
            }
        }
    }
}
