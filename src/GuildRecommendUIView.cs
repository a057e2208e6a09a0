/*
 * Shows either the player's guild details or a no-guild state, and sends the create and search
 * buttons to the parent guild screen. Initialize must be called first: it stores the data, starts
 * loading a standing character image into charaBg, and switches between goDatas and goNoGuild
 * depending on whether the data is null.
 */
namespace Saga
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildRecommendUIView : MonoBehaviour
    {
        private const int GUILD_CHARA_ID = 101001;
        private GuildData data;
        [SerializeField]
        private GameObject goDatas;
        [SerializeField]
        private GameObject goNoGuild;
        [SerializeField]
        private GuildMain main;
        [SerializeField]
        private Image charaBg;
        [SerializeField]
        private GuildListUIView view;

        public void Initialize(GuildData _data)
        {
            this.data = _data;
            GameManager.GetGuild();
            if (this.charaBg != null)
            {
                this.charaBg.material = Character.CreateStandingMaterialInstance("QuestBattle/CharacterOutline/character_mask");
                // The callback checks charaBg again because the view may be destroyed before
                // loading finishes, and the image is enabled only once loading is done.
                Character.CreateStandingMaterial(GUILD_CHARA_ID, 1, delegate {
                    if (this.charaBg != null)
                    {
                        this.charaBg.enabled = true;
                    }
                }, this.charaBg.material, 0);
            }
            // Null data means no guild, so only the no-guild panel is shown and the list view is
            // never initialized.
            if (this.data != null)
            {
                this.goDatas.SetActive(true);
                this.goNoGuild.SetActive(false);
                this.view.Initialize(_data, true);
            }
            else
            {
                this.goDatas.SetActive(false);
                this.goNoGuild.SetActive(true);
            }
        }

        public void OnGenerateGuild()
        {
            SoundPlayer.Instance.PlayButtonOK();
            this.main.ShowGenerate();
        }

        public void OnSearchGuild()
        {
            SoundPlayer.Instance.PlayButtonOK();
            this.main.ShowSearch();
        }
    }
}
