/*
 * Builds a popup with a button for each skill choice; clicking one passes an int id to
 * onClickCallback, hides the popup and plays the OK sound. Awake first adds a "no skill" entry
 * with id 0 and a "default skill" entry with id -1. It then adds one entry for each skill_name_
 * key in the "skills" and "skills_auto" I18n tables. Clicks do nothing while onClickCallback is
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    class TestTowerBattleSkillPopup : MonoBehaviour
    {
        [SerializeField] private Transform skillsTransform;
        public Action<int> onClickCallback;

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void Awake()
        {
            // Every entry is a clone of the child named "Skill", placed beside it and activated.
            var skillObjectOriginal = skillsTransform.Find("Skill");

            var newObject = Instantiate(skillObjectOriginal);
            newObject.SetParent(skillsTransform, false);
            newObject.gameObject.SetActive(true);
            newObject.Find("Text").GetComponent<Text>().text = "スキルなし";
            // Without a callback, the click is ignored and the popup stays open.
            newObject.Find("Image").GetComponent<Button>().onClick.AddListener(() => {
                if (this.onClickCallback != null) {
                    this.onClickCallback(0);
                    this.Hide();
                    SoundPlayer.Instance.PlayButtonOK();
                }
            });

            newObject = Instantiate(skillObjectOriginal);
            newObject.SetParent(skillsTransform, false);
            newObject.gameObject.SetActive(true);
            newObject.Find("Text").GetComponent<Text>().text = "デフォルトスキル";
            newObject.Find("Image").GetComponent<Button>().onClick.AddListener(() => {
                if (this.onClickCallback != null) {
                    this.onClickCallback(-1);
                    this.Hide();
                    SoundPlayer.Instance.PlayButtonOK();
                }
            });

            // This maps skill id to display name for both tables. Add throws if the same id
            // appears twice, including once in each table.
            var skillDict = new Dictionary<int, string>();
            foreach (var text in I18n.Instance.Keys("skills")) {
                // Keys that do not contain "skill_name_" are skipped. The prefix is removed and
                // the rest is parsed, so "skill_name_1001" becomes 1001.
                if (text.IndexOf("skill_name_") == -1) continue;
                skillDict.Add(text.Replace("skill_name_", string.Empty).ToInt(), I18n.Instance.t(text, "skills"));
            }

            foreach (var text in I18n.Instance.Keys("skills_auto")) {
                if (text.IndexOf("skill_name_") == -1) continue;
                skillDict.Add(text.Replace("skill_name_", string.Empty).ToInt(), I18n.Instance.t(text, "skills_auto"));
            }

            foreach (var kv in skillDict) {
                // These locals are what each button's lambda captures, so every button reports its
                // own id.
                var skillId = kv.Key;
                var skillName = kv.Value;
                newObject = Instantiate(skillObjectOriginal);
                newObject.SetParent(skillsTransform, false);
                newObject.gameObject.SetActive(true);
                Skill.GetSkillIconSprite(newObject.Find("Image").GetComponent<Image>(), skillId);
                // The label shows the name, with the numeric id on the next line.
                newObject.Find("Text").GetComponent<Text>().text = skillName + "\n" + skillId;
                newObject.Find("Image").GetComponent<Button>().onClick.AddListener(() => {
                    if (this.onClickCallback != null) {
                        this.onClickCallback(skillId);
                        this.Hide();
                        SoundPlayer.Instance.PlayButtonOK();
                    }
                });
            }
        }

        public void OnCloneButton()
        {
            this.Hide();
            SoundPlayer.Instance.PlayButtonCancel();
        }
    }
}
