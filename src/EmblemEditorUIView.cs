/*
 * Lets the user pick a guild emblem from two icon grids, one for equipment and one for skills,
 * shown one at a time by tab buttons. Initialize opens the skill tab when a skill id is set and
 * the equipment tab otherwise. Each grid is built the first time its tab opens. Both grids share
 * one selected icon and one pair of ids, so a pick in either list unchecks the previous pick, even
 * one in the other list. OnSubmit hands the pick to the owning popup and closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Saga
{
    public class EmblemEditorUIView : MonoBehaviour
    {

        [SerializeField] private EmblemListGenerator generatorEquipment;
        [SerializeField] private EmblemListGenerator generatorSkill;
        [SerializeField] private GameObject goButtonEquipmentOn;
        [SerializeField] private GameObject goButtonEquipmentOff;
        [SerializeField] private GameObject goButtonSkillOn;
        [SerializeField] private GameObject goButtonSkillOff;
        [SerializeField] private GameObject goEquipmentList;
        [SerializeField] private GameObject goSkillList;

        /// <summary>
        /// These flags make each grid subscribe its handlers and generate its items only once, so
        /// later tab switches just toggle visibility.
        /// </summary>
        private bool initializedEquipmentList = false;
        private bool initializedSkillList = false;
        private bool isInitialized = false;

        private const int COLUMN_COUNT = 7;

        private List<int> equipments = new List<int>();
        private List<int> skills = new List<int>();

        private int equipmentId = 0;
        private int skillId = 0;

        private GuildEmblemEditorPopup popup = null;
        private GuildIcon selectedGuildIcon = null;

        public void Initialize(int _equipmentId, int _skillId, List<int> _equipments, List<int> _skills, GuildEmblemEditorPopup _popup)
        {
            popup = _popup;

            equipmentId = _equipmentId;
            skillId = _skillId;

            // The lists are stored by reference and are first read when a grid is built, which
            // happens inside this call for the starting tab.
            equipments= _equipments;
            skills = _skills;

            //初期値で技を選んでるかどうか
            if(skillId != 0)
            {
                OnSkill();
            }
            else
            {
                OnEquipment();
            }

            // Set last, so the OnEquipment call above plays no sound; OnSkill has no such check
            // and plays the OK sound on every call.
            isInitialized = true;
        }

        private void InitializeEquipmentList()
        {
            //アイテムクリックアクション
            generatorEquipment.onClick += (GuildIcon _icon) =>
            {
                SoundPlayer.Instance.PlayButtonOK();
                //既に選ばれているアイテムが存在すれば解除
                if (selectedGuildIcon != null)
                {
                    //チェック解除
                    selectedGuildIcon.SetCheck(false);
                }
                //選択したアイテムのチェック処理
                _icon.SetCheck(true);
                //選択したアイテムを保持
                selectedGuildIcon = _icon;
                // A null id on the icon counts as 0, so the last click decides both ids; a skill
                // icon with skillId 5 and no equipment id gives 0 and 5.
                equipmentId = _icon.equipmentId ?? 0;
                skillId = _icon.skillId ?? 0;
            };

            //アイテム生成後アクション
            generatorEquipment.onPostUpdateItem += (GuildIcon _icon) =>
            {
                //現在のエンブレムのアイテムだったらチェック処理
                if (equipmentId == _icon.equipmentId && ((equipmentId == 0 && skillId == 0) || equipmentId != 0))
                {
                    // An equipment icon is checked when its id matches and either no skill is
                    // chosen or the equipment id is nonzero. With ids 0 and 5 the id-0 item stays
                    // unchecked because the skill list holds that pick, while ids 0 and 0 check
                    // it.
                    _icon.SetCheck(true);
                    selectedGuildIcon = _icon;
                }
                else
                {
                    _icon.SetCheck(false);
                }
            };

            //リストの初期化
            generatorEquipment.Initialize(this.equipments);

            //アイテムの生成
            generatorEquipment.Generate(COLUMN_COUNT);

            initializedEquipmentList = true;
        }

        private void InitializeSkillList()
        {
            //アイテムクリックアクション
            generatorSkill.onClick += (GuildIcon _icon) =>
            {
                SoundPlayer.Instance.PlayButtonOK();
                //既に選ばれているアイテムが存在すれば解除
                if (selectedGuildIcon != null)
                {
                    //チェック解除
                    selectedGuildIcon.SetCheck(false);
                }
                //選択したアイテムのチェック処理
                _icon.SetCheck(true);
                //選択したアイテムを保持
                selectedGuildIcon = _icon;
                equipmentId = _icon.equipmentId ?? 0;
                skillId = _icon.skillId ?? 0;
            };

            //アイテム生成後アクション
            generatorSkill.onPostUpdateItem += (GuildIcon _icon) =>
            {
                //現在のエンブレムのアイテムだったらチェック処理
                if (skillId != 0 && skillId == _icon.skillId)
                {
                    // Skill icons match only on a nonzero skill id, so with skill id 0 none of
                    // them is checked.
                    _icon.SetCheck(true);
                    selectedGuildIcon = _icon;
                }
                else
                {
                    _icon.SetCheck(false);
                }
            };

            //リストの初期化
            generatorSkill.Initialize(skills);

            //アイテムの生成
            generatorSkill.Generate(COLUMN_COUNT);

            initializedSkillList = true;
        }







        public void OnEquipment()
        {
            // The sound is skipped during Initialize, before isInitialized is set.
            if (isInitialized)
            {
                SoundPlayer.Instance.PlayButtonOK();
            }

            goButtonEquipmentOn.SetActive(true);
            goButtonEquipmentOff.SetActive(false);
            goButtonSkillOn.SetActive(false);
            goButtonSkillOff.SetActive(true);

            goEquipmentList.SetActive(true);
            goSkillList.SetActive(false);

            // The handlers are added with +=, so building a grid again would run each of them
            // twice per event.
            if(!initializedEquipmentList)
            {
                InitializeEquipmentList();
            }
        }

        public void OnSkill()
        {
            SoundPlayer.Instance.PlayButtonOK();
            goButtonEquipmentOn.SetActive(false);
            goButtonEquipmentOff.SetActive(true);
            goButtonSkillOn.SetActive(true);
            goButtonSkillOff.SetActive(false);

            goEquipmentList.SetActive(false);
            goSkillList.SetActive(true);

            if (!initializedSkillList)
            {
                InitializeSkillList();
            }
        }

        public void OnSubmit()
        {
            SoundPlayer.Instance.PlayButtonOK();

            //エンブレム情報を伝える
            if (selectedGuildIcon != null)
            {
                // With nothing picked the emblem is left as it was and the popup simply closes.
                // The icon may since have been reused for another row, so it takes the picked ids.
                selectedGuildIcon.Initialize(equipmentId, skillId);
                popup.SetEmblem(selectedGuildIcon);
            }

            popup.Hide();
        }
    }
}
