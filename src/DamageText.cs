/*
 * Pops up one floating battle number or status label and fades it out. Each Show method resets the
 * view, picks colors, scale and overlays, then starts an iTween animation. When that animation
 * completes it calls EndTextEvent, which fades the canvas group and releases the object to the
 * EffectManager pool. Update counts the shown number toward its real value, and also releases the
 * object once the three-second timer set by each Show method runs out.
 */
using UnityEngine;

namespace Saga {
    public class DamageText : MonoBehaviour {

        [SerializeField]
        private UnityEngine.UI.Text damage;
        [SerializeField]
        private UnityEngine.UI.Image dodge;
        [SerializeField]
        private UnityEngine.UI.Image miss;
        [SerializeField]
        private UnityEngine.UI.Image disable;
        [SerializeField]
        private UnityEngine.UI.Image critical;
        [SerializeField]
        private UnityEngine.UI.Image cover;

        [SerializeField]
        private UnityEngine.CanvasGroup canvasGroup;

        /// <summary>
        /// Leading symbol characters split off the text by SetString and shown in front of the
        /// number.
        /// </summary>
        private string sign;
        private int value;
        /// <summary>
        /// Offset added to value while counting. Update moves it one step toward zero per frame, so
        /// -15 makes the number rise into its final value over 15 frames.
        /// </summary>
        private int counter;

        /// <summary>
        /// Seconds left before Update hides and releases the object, even if its tween is still
        /// running.
        /// </summary>
        private float timer;

        /// <summary>
        /// Damage text colors per element, chosen in SetDamageColor; HEAL is used by SetHealColor.
        /// </summary>
        private static Color BLUE = new Color(0.32f, 0.85f, 1.0f);
        private static Color GREEN = new Color(0.18f, 0.91f, 0.15f);
        private static Color PURPLE = new Color(0.77f, 0.4f, 1.0f);
        private static Color RED = new Color(1.0f, 0.31f, 0.22f);
        private static Color YELLOW = new Color(0.96f, 0.93f, 0.13f);
        private static Color HEAL = new Color(0.22f, 1.0f, 0.79f);

        // Use this for initialization
        void Awake() {
        }

        void Dispose() {
            Destroy(gameObject);
        }

        private void Update() {
            timer -= Time.deltaTime;
            if (timer <= 0) {
                canvasGroup.alpha = 0;
                Singleton<EffectManager>.Instance.Release(gameObject);
            }
            // Zero means the label already shows the final value.
            if (counter == 0) {
                return;
            }
            // Example: value 200 and counter 15 show 214, 213, … down to 200 after 15 frames.
            if (counter < 0) {
                counter++;
            } else {
                counter--;
            }
            damage.text = sign + (value + counter);
        }

        public void ShowDamageText(string _text, BattleConst.DamageTextType _textType,
                                   BattleConst.Element _elementType, BattleConst.Bonus _bonus, BattleConst.COUNTER _counter) {
            timer = 3.0f;
            critical.enabled = false;
            counter = 0;
            Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
            // Strong shrinks the text to 0.8 and weak enlarges it to 1.2. Weak is checked last, so
            // it wins if both bonuses are set.
            if (BattleConst.IsBonusElementStrong(_bonus)) {
                scale = new Vector3(0.8f, 0.8f, 0.8f);
            }
            if (BattleConst.IsBonusElementWeak(_bonus)) {
                scale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            // Damage up starts the count below the real value and damage down starts above it; if
            // both are set, damage down wins.
            if (BattleConst.IsBonusDamageUp(_bonus)) {
                counter = -15;
            }
            if (BattleConst.IsBonusDamageDown(_bonus)) {
                counter = 15;
            }

            if (BattleConst.IsBonusCritical(_bonus)) {
                critical.enabled = true;
            }

            // Every status overlay is hidden because a number is shown. cover is optional and may
            // be unassigned, hence its null check.
            disable.gameObject.SetActive(false);
            dodge.gameObject.SetActive(false);
            miss.gameObject.SetActive(false);
            if (cover != null) {
                cover.gameObject.SetActive(false);
            }
            canvasGroup.alpha = 1;

            gameObject.transform.localScale = scale;

            // Must follow the counter assignment, because SetString renders value + counter
            // immediately.
            SetString(_text);
            // Only DAMAGE recolours the number; other types keep the label's current color.
            switch (_textType) {
                // 素ダメ
                case BattleConst.DamageTextType.DAMAGE:
                    SetDamageColor(_elementType);
                    break;
            }

            // For a counter hit, the critical image slides 2 units sideways (right for PLAYER,
            // left otherwise) and back, 0.3 s each way, then fades after 0.4 s. Otherwise the
            // whole object shakes for 0.7 s and fades after 0.3 s.
            if (_counter != BattleConst.COUNTER.NONE) {
                float baseX = _counter == BattleConst.COUNTER.PLAYER ? 2.0f : -2.0f;
                iTween.MoveAdd(critical.gameObject, iTween.Hash(
                    "x", baseX,
                    "y", -0.1f,
                    "time", 0.3f,
                    "easeType", iTween.EaseType.easeOutSine,
                    "oncomplete", (System.Action)(() => {
                        iTween.MoveAdd(critical.gameObject, iTween.Hash(
                            "x", baseX * -1,
                            "y", -0.1f,
                            "time", 0.3f,
                            "easeType", iTween.EaseType.easeOutSine,
                            "oncomplete", (System.Action)(() => {
                                EndTextEvent(0.4f);
                            })
                        ));
                    })
                ));
            } else {
                iTween.ShakePosition(gameObject, iTween.Hash(
                    "x", 0.3f,
                    "y", 0.3f,
                    "time", 0.7f,
                    "easeType", "linear",
                    "oncomplete", (System.Action)(() => {
                        EndTextEvent(0.3f);
                    })
                ));
            }
        }

        /// <summary>
        /// Tweens canvas alpha from 1 to 0 over 0.5 s after _delay seconds, then releases the
        /// object. Every Show path ends here, so a heal lasts 0.15 + 0.7 + 0.5 = 1.35 s, well
        /// inside the 3 s timer.
        /// </summary>
        private void EndTextEvent(float _delay) {
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1,
                "to", 0,
                "time", 0.5f,
                "delay", _delay,
                "easeType", iTween.EaseType.easeInOutSine,
                "onupdate", (System.Action<object>)((System.Object value) => {
                    canvasGroup.alpha = (float)value;
                }),
                "oncomplete", (System.Action)(() => {
                    canvasGroup.alpha = 0;
                    Singleton<EffectManager>.Instance.Release(gameObject);
                })
            ));
        }

        /// <summary>
        /// Resets the same way as a damage display but ignores bonuses and element. The text pops
        /// from 0.6 to full scale in 0.15 s, then fades after 0.7 s.
        /// </summary>
        public void ShowHeal(string _text) {
            timer = 3.0f;
            critical.enabled = false;
            counter = 0;
            gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            SetString(_text);
            SetHealColor();

            disable.gameObject.SetActive(false);
            dodge.gameObject.SetActive(false);
            miss.gameObject.SetActive(false);
            if (cover != null) {
                cover.gameObject.SetActive(false);
            }
            canvasGroup.alpha = 1;
            gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", new Vector3(1.0f, 1.0f, 1.0f),
                "time", 0.15f,
                "easeType", "linear",
                "oncomplete", (System.Action)(() => {
                    EndTextEvent(0.7f);
                })
            ));
        }

        /// <summary>
        /// Shows exactly one status image instead of a number. DODGE, INVALID and COVER map to
        /// their own images, and any other type falls back to the miss image.
        /// </summary>
        public void ShowText(BattleConst.DamageTextType _type) {
            timer = 3.0f;
            critical.enabled = false;
            counter = 0;
            // The number stays hidden until SetDamageColor or SetHealColor shows it again.
            damage.gameObject.SetActive(false);

            bool disableFlag = false;
            bool dodgeFlag = false;
            bool missFlag = false;
            bool coverFlag = false;

            if (_type == BattleConst.DamageTextType.DODGE) {
                dodgeFlag = true;
            } else if (_type == BattleConst.DamageTextType.INVALID) {
                disableFlag = true;
            } else if (_type == BattleConst.DamageTextType.COVER) {
                coverFlag = true;
            } else {
                missFlag = true;
            }

            disable.gameObject.SetActive(disableFlag);
            dodge.gameObject.SetActive(dodgeFlag);
            miss.gameObject.SetActive(missFlag);
            if (cover != null) {
                cover.gameObject.SetActive(coverFlag);
            }
            canvasGroup.alpha = 1;
            // Starts 20% oversized and settles to normal size in 0.15 s.
            gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", new Vector3(1.0f, 1.0f, 1.0f),
                "time", 0.15f,
                "easeType", "linear",
                "oncomplete", (System.Action)(() => {
                    EndTextEvent(0.7f);
                })
            ));
        }

        public void SetPosition(Vector3 _pos) {
            transform.position = _pos;
        }

        /// <summary>
        /// Counts one sign character if ';' or ':' appears anywhere in the text and another if
        /// '&lt;' or '=' does. It then treats that many leading characters as the sign. For
        /// example, ";=123" gives sign ";=" and value 123, so those symbols are expected only at
        /// the start.
        /// </summary>
        public void SetString(string _text) {
            int signCount = 0;
            // 記号が含まれていたら先頭の文字を記号として扱う
            if (_text.Contains(";") || _text.Contains(":")) {
                signCount++;
            }
            if (_text.Contains("<") || _text.Contains("=")) {
                signCount++;
            }
            sign = _text.Substring(0, signCount);
            value = _text.Substring(signCount).ToInt();

            damage.text = sign + (value + counter);
        }

        /// <summary>
        /// Maps each listed element to its color; any other element stays white. It also shows the
        /// number label again, which ShowText may have hidden.
        /// </summary>
        public void SetDamageColor(BattleConst.Element _element) {
            damage.gameObject.SetActive(true);
            dodge.gameObject.SetActive(false);
            UnityEngine.Color color = UnityEngine.Color.white;
            switch (_element) {
                case BattleConst.Element.FIRE: color = RED; break;
                case BattleConst.Element.WATER: color = BLUE; break;
                case BattleConst.Element.EARTH: color = GREEN; break;
                case BattleConst.Element.LIGHT: color = YELLOW; break;
                case BattleConst.Element.DARK: color = PURPLE; break;
            }
            damage.color = color;
        }

        public void SetHealColor() {
            damage.gameObject.SetActive(true);
            dodge.gameObject.SetActive(false);
            damage.color = HEAL;
        }
    }
}
