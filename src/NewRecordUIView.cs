/*
 * Displays a new-ranking-record popup: the rank as digit sprites, plus text for the rank change,
 * best rank and gem and mana rewards. SetRecord or SetResultRanking fills the content. Show plays
 * a sound, activates the popup and starts a coroutine that enables its button after one second.
 * Clicking the button hides the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Saga
{
    public class NewRecordUIView : MonoBehaviour
    {
        /// <summary>
        /// Indexed directly by decimal digit, so it needs sprites for 0 through 9 in order.
        /// </summary>
        public List<Sprite> numberSprites;

        [SerializeField]
        private Transform upRankingImage;

        [SerializeField]
        private GameObject upRanking;

        [SerializeField]
        private Transform rankingImage;

        [SerializeField]
        private GameObject ranking;

        [SerializeField]
        private Text upRankingText;

        [SerializeField]
        private Text bestRankingText;

        [SerializeField]
        private Text rewardTextGem;
        [SerializeField]
        private Text rewardTextMana;

        /// <summary>
        /// Requires a Button on the same object. It stays non-interactive until InputWait enables
        /// it, so an early tap cannot close the popup.
        /// </summary>
        void Awake()
        {
            Button button = this.gameObject.GetComponent<Button>();
            if (button.IsInteractable())
            {
                button.interactable = false;
            }

            button.onClick.AddListener(() =>
                {
                    SoundPlayer.Instance.PlayButtonOK();
                    this.gameObject.SetActive(false);
                });
        }

        public void Show()
        {
            SoundPlayer.Instance.PlaySE(SoundPlayer.SE.LEVELUP_SE02);
            this.gameObject.SetActive(true);
            // Started by name, so renaming InputWait breaks this call without a compile error.
            this.StartCoroutine("InputWait");
        }

        private IEnumerator InputWait()
        {
            //表示開始
            yield return new WaitForSeconds(1.0f);
            // Looks the button up again; without one the popup could never be dismissed, so it
            // hides itself instead.
            Button button = this.gameObject.GetComponent<Button>();
            if (button == null)
            {
                //ボタンが見つからなかったので非表示に
                this.gameObject.SetActive(false);
            }
            else
            {
                //見つかった場合ボタン有効化
                button.interactable = true;
            }
        }

        /// <summary>
        /// Both digit groups are filled from _ranking, while _upRanking and _bestRanking appear
        /// only in the localized text.
        /// </summary>
        public void SetRecord(int _ranking, int _upRanking, int _bestRanking, int _gem, int _mana)
        {
            this.SetRanking(this.upRanking, this.upRankingImage, _ranking);
            this.SetRanking(this.ranking, this.rankingImage, _ranking);
            //0はtxtの値も含む
            this.upRankingText.text = string.Format(I18n.Instance.t("up_ranking"), _upRanking);
            //0はtxtの値も含む
            this.bestRankingText.text = string.Format(I18n.Instance.t("best_ranking"), _bestRanking);

            this.rewardTextGem.text = _gem.ToString();
            this.rewardTextMana.text = _mana.ToString();
        }

        public void SetResultRanking(int _ranking)
        {
            this.SetRanking(this.ranking, this.rankingImage, _ranking);
        }

        /// <summary>
        /// Draws a positive number into child Images named "1" (ones) upward, hiding unused slots
        /// from "5" down.
        /// </summary>
        private void SetRanking(GameObject _object, Transform _transform, int _ranking)
        {
            int value = _ranking;
            int digits = 1;
            // A zero rank hides the whole group instead of drawing a digit.
            if (value == 0)
            {
                _object.SetActive(false);
                return;
            }

            _object.SetActive(true);

            //0以下はダメ
            digits = (int)Mathf.Log10(value) + 1;
            int i = 5;
            // Clears and hides the slots above the digit count; with 3 digits, those are "5" and
            // "4".
            for (int n = i; n > digits; n--)
            {
                Image image = _transform.Find(n.ToString()).GetComponent<Image>();
                image.sprite = this.numberSprites[0];
                image.gameObject.SetActive(false);
            }

            i = 1;
            // Peels off the lowest digit each pass; 342 fills slot "1" with 2, "2" with 4 and "3"
            // with 3.
            while (value != 0)
            {
                int lowerDigit = value % 10;
                value = value / 10;

                Image image = _transform.Find(i.ToString()).GetComponent<Image>();
                image.sprite = this.numberSprites[lowerDigit];
                image.gameObject.SetActive(true);

                i++;
            }
        }
    }
}
