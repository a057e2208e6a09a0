/*
 * Builds a character picker once in Awake, cloning the template "Character" entry for each key
 * containing "name_" in the "characters" localization table. Each entry shows the icon fetched for
 * that id and the name above the id. A click reports the id through onClickCallback, then hides
 * the popup and plays the OK sound; nothing happens while the callback is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    class TestTowerBattleCharacterPopup : MonoBehaviour
    {
        [SerializeField] Transform charactersTransform;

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
            var characterTransform = charactersTransform.Find("Character");

            foreach (var key in I18n.Instance.Keys("characters"))
            {
                if (key.IndexOf("name_") == -1)
                {
                    continue;
                }

                // Removes every "name_" from the key and parses the rest, so "name_12" gives 12.
                var characterId = key.Replace("name_", string.Empty).ToInt();
                var characterName = I18n.Instance.t(key, "characters");

                var skillNoneTransform = Instantiate(characterTransform);
                skillNoneTransform.SetParent(charactersTransform, false);
                skillNoneTransform.gameObject.SetActive(true);
                skillNoneTransform.Find("Image").GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.FetchCharacterIcon(characterId, 1);
                // The label shows the character name with its id on the line below.
                skillNoneTransform.Find("Text").GetComponent<Text>().text = characterName + "\n" + characterId;
                skillNoneTransform.Find("Image").GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (onClickCallback != null)
                    {
                        // characterId is declared inside the loop body, so each listener reports
                        // its own character.
                        onClickCallback(characterId);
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
