/*
 * Builds a list of skill choices once in Awake by cloning a template "Skill" entry, and reports
 * the picked id through onClickCallback. The first two entries pass 0 for "no skill" and -1 for
 * "default skill". The rest come from localization keys containing "skill_name_" in the "skills"
 * and "skills_auto" tables, with the id taken from the key. A click does nothing while the
 * callback is null; once the callback runs, the popup hides and plays the OK sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    class TestBattleSkillPopup : MonoBehaviour
    {
        [SerializeField] Transform skillsTransform;

        /// <summary>
        /// Receives the chosen skill id (0 for none, -1 for default). If it is null, clicks neither
        /// hide the popup nor play a sound.
        /// </summary>
        public Action<int> onClickCallback;

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }


        void Awake()
        {
            var skillTransform = skillsTransform.Find("Skill");

            {
                // The two fixed entries set only their label; no icon is assigned to their image.
                var skillNoneTransform = Instantiate(skillTransform);
                skillNoneTransform.SetParent(skillsTransform, false);
                skillNoneTransform.gameObject.SetActive(true);
                skillNoneTransform.Find("Text").GetComponent<Text>().text = "スキルなし";
                skillNoneTransform.Find("Image").GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (onClickCallback != null)
                    {
                        onClickCallback(0);
                        Hide();

                        SoundPlayer.Instance.PlayButtonOK();
                    }
                });
            }

            {
                var skillNoneTransform = Instantiate(skillTransform);
                skillNoneTransform.SetParent(skillsTransform, false);
                skillNoneTransform.gameObject.SetActive(true);
                skillNoneTransform.Find("Text").GetComponent<Text>().text = "デフォルトスキル";
                skillNoneTransform.Find("Image").GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (onClickCallback != null)
                    {
                        onClickCallback(-1);
                        Hide();

                        SoundPlayer.Instance.PlayButtonOK();
                    }
                });
            }




            // Maps skill id to display name. Dictionary.Add throws if the same id is found in both
            // tables.
            Dictionary<int, string> skillIds = new Dictionary<int, string>();

            foreach (var key in I18n.Instance.Keys("skills"))
            {
                // The marker may appear anywhere in the key. Replace removes every occurrence of
                // it, and ToInt turns the rest into the id, so "skill_name_120" gives 120.
                if (key.IndexOf("skill_name_") == -1)
                {
                    continue;
                }

                skillIds.Add(key.Replace("skill_name_", string.Empty).ToInt(), I18n.Instance.t(key, "skills"));
            }

            foreach (var key in I18n.Instance.Keys("skills_auto"))
            {
                if (key.IndexOf("skill_name_") == -1)
                {
                    continue;
                }

                skillIds.Add(key.Replace("skill_name_", string.Empty).ToInt(), I18n.Instance.t(key, "skills_auto"));
            }


            // Entries follow the dictionary's enumeration order, which .NET does not specify, so
            // the list is not guaranteed to be sorted by id.
            foreach (var skillId in skillIds)
            {
                var skillName = skillId.Value;

                var skillNoneTransform = Instantiate(skillTransform);
                skillNoneTransform.SetParent(skillsTransform, false);
                skillNoneTransform.gameObject.SetActive(true);
                Skill.GetSkillIconSprite(skillNoneTransform.Find("Image").GetComponent<Image>(), skillId.Key);
                // The label shows the skill name with its id on the line below.
                skillNoneTransform.Find("Text").GetComponent<Text>().text = skillName + "\n" + skillId.Key;
                skillNoneTransform.Find("Image").GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (onClickCallback != null)
                    {
                        onClickCallback(skillId.Key);
                        Hide();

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
