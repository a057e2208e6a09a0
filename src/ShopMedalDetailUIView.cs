/*
 * Builds the detail panel for one medal. Name, icon and description come from the Token lookups.
 * The shop master's medal entries are then searched for the matching id, and one transition button
 * is cloned from a template for each scene listed there. Each button's label is an I18n key
 * derived from its scene name, and a click on it loads that scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class ShopMedalDetailUIView : MonoBehaviour
    {
        [SerializeField]
        private Text medalName;

        [SerializeField] 
        private GameObject iconEmitter;

        [SerializeField] 
        private Text medalDescription;

        [SerializeField] 
        private GameObject transitionButtonRoot;

        [SerializeField] 
        private GameObject transitionButtonObject;


        public ShopMedalDetailUIView()
        {
        }


        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void Initialize(int _tokenId)
        {
            medalName.text = Token.GetTokenName(_tokenId);

            //アイコン初期化
            GameObject itemIcon = Resources.Load<GameObject>("UI/Common/ItemIcon");
            GameObject go = (GameObject)Object.Instantiate(itemIcon);
            ItemIcon icon = go.GetComponent<ItemIcon>();
            // Amount 0 and FRAME parts are used here, unlike the list slot, which passes the held
            // amount and no frame.
            icon.Initialize((int)Item.Kind.TOKEN, _tokenId, 0, ItemIcon.DefineParts.FRAME);
            
            go.transform.SetParent(iconEmitter.transform, false);

            medalDescription.text = Token.GetTokenDetail(_tokenId);

            List<SceneManager.SceneId> sceneIdList = null;
            // The loop does not stop at a match, so if several entries share the id the last one's
            // scene list wins; with no match sceneIdList stays null and no buttons are created.
            foreach (var medalData in GameManager.Instance.master.ShopMaster.Data.medalData)
            {
                if (medalData.medalId == _tokenId)
                {
                    sceneIdList = medalData.sceneIdList;
                }
            }

            if(sceneIdList != null)
            {
                foreach (SceneManager.SceneId sceneId in sceneIdList)
                {
                    if (sceneId != SceneManager.SceneId.None)
                    {
                        // The template is cloned and each clone is explicitly activated, so the
                        // template object itself can stay inactive under the panel.
                        GameObject newTransitionButton = Instantiate(transitionButtonObject) as GameObject;
                        newTransitionButton.SetActive(true);
                        newTransitionButton.transform.SetParent(transitionButtonRoot.transform, false);

                        Text buttonText = newTransitionButton.transform.GetChild(0).GetComponent<Text>();
                        string sceneName = SceneManager.Instance.GetSceneName(sceneId);
                        List<char> sceneNameChars = new List<char>();
                        sceneNameChars.AddRange(sceneName.ToCharArray());
                        // Each uppercase letter is lowered and an underscore is inserted before
                        // it; the lowered letter shifts to i+1 and is visited next, but it is no
                        // longer uppercase. Example: "QuestMap" becomes "_quest_map", giving the
                        // key "btn_quest_map".
                        for (int i = 0; i < sceneNameChars.Count; i++)
                        {
                            if(char.IsUpper(sceneNameChars[i]) == true)
                            {
                                sceneNameChars[i] = char.ToLower(sceneNameChars[i]);
                                sceneNameChars.Insert(i, '_');
                            }
                        }
                        buttonText.text = I18n.Instance.t("btn" + new string(sceneNameChars.ToArray()));
                        Button button = newTransitionButton.GetComponent<Button>();
                        // Each listener gets its own copy of the scene id, so every button loads
                        // the scene it was created for.
                        var bindSceneId = sceneId;
                        button.onClick.AddListener(() => {
                            SceneManager.Instance.LoadScene(bindSceneId);
                            SoundPlayer.Instance.PlayButtonOK();
                        });
                    }
                }
            }
        }
    }
}
