/*
 * Keeps a character list sorted for a horizontal infinite-scroll picker, shows the current sort
 * label and direction icons, and scrolls so the selected character stays in view. Initialize
 * stores the scroll views and the list reference and must run before any sort; sorting rewrites
 * that same list in place, so the caller's list changes too. Each sort puts limited-event
 * characters first, sorts both groups with the chosen comparer, reverses them when ascending, then
 * moves characters not owned to the end. The sort field and direction are static, so they carry
 * over between instances.
 */
namespace Saga.Characters
{
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UISortCharacterIcon : MonoBehaviour {

    [SerializeField]
    StyledText sortText;

    [SerializeField]
    GameObject sortAscIcon;
    [SerializeField]
    GameObject sortDescIcon;
    [SerializeField]
    GameObject parentUIRoot;

    List<Character> selectChara;

    HorizonScrollCharacters horizonScrollCharacters;
    InfiniteScroll infiniteScroll;

    #region SORT

    /// <summary>
    /// Sort keys; their integer values are also the indices of the popup's text list, and NUMOFMAX
    /// is the count of keys, not a key.
    /// </summary>
    public enum OrderField
    {
        LEVEL,
        RARITY,
        GRADE,
        TOTALPOWER,
        HP,
        /// <summary>
        /// 物理攻撃力
        /// </summary>
        PHYSICAL_ATTACK,
        /// <summary>
        /// 物理防御力
        /// </summary>
        PHYSICAL_DEFENCE,
        /// <summary>
        /// 魔法攻撃力
        /// </summary>
        MAGICAL_ATTACK,
        /// <summary>
        /// 魔法防御力
        /// </summary>
        MAGICAL_DEFENCE,
        /// <summary>
        /// スピード
        /// </summary>
        AGILITY,
        /// <summary>
        /// ヒット率
        /// </summary>
        HIT,
        /// <summary>
        /// 回避率
        /// </summary>
        DODGE,
        NUMOFMAX
    }

    /// <summary>
    /// Static, so every instance shares the current sort field and it persists after this object is
    /// gone.
    /// </summary>
    private static OrderField orderField;
    /// <summary>
    /// When true, each sorted group is reversed after the comparer sort.
    /// </summary>
    private static bool orderAsk = false;
    

    /// <summary>
    /// Computed lazily in AjustSelectIcon: shiftCurrentIcon is half of indicateIconMax, the number
    /// of icons that fit in the view.
    /// </summary>
    private int shiftCurrentIcon;
    private int indicateIconMax;

    public void ActSort(int _orderField)
    {
        // Out-of-range values keep the previous field, but the list is still re-sorted.
        if(_orderField < OrderField.NUMOFMAX.ToInt())
        {
            orderField = (OrderField)_orderField;
        }

        ActSort();
    }

    private void AjustSelectIcon()
    {
        // Computed only while still zero, so a missing RectTransform just postpones it to the next
        // call.
        if (0 >= indicateIconMax)
        {
            var rt = horizonScrollCharacters.gameObject.GetComponent<RectTransform>();
            if (null != rt)
            {
                // Icons that fit in the view width minus two item widths, plus 0.5 before
                // conversion. Example: width 1000, ItemScale 100 gives 8 + 0.5 = 8.5; if that
                // converts to 8, shiftCurrentIcon is 4.
                indicateIconMax = ((rt.rect.width - (infiniteScroll.ItemScale * 2f)) / infiniteScroll.ItemScale + 0.5f).ToInt();
                shiftCurrentIcon = indicateIconMax / 2;
            }
        }

        int currentIconNo = GetSelectedListIconNo(horizonScrollCharacters.currentCharacterId);

        // A selected icon near the start, or one not found (-1), needs no scrolling.
        if (currentIconNo < shiftCurrentIcon) { return; }

        // When every character fits in view, no scrolling is needed.
        if (selectChara.Count <= indicateIconMax) { return; }

        // Near the end, show the last indicateIconMax items offset by half an item. Example: 20
        // characters, 8 visible gives count -12.
        if( currentIconNo >= (selectChara.Count - shiftCurrentIcon))
        {
            int count = -(selectChara.Count - indicateIconMax);
            int adjustment = infiniteScroll.ItemScale.ToInt() / 2;

            infiniteScroll.ShowLatestItem(count,-adjustment);
            return;
        }

        // Otherwise keep the selected icon at the shift position. Example: index 10, shift 4 gives
        // ShowLatestItem(-6, 0).
        infiniteScroll.ShowLatestItem(-currentIconNo + shiftCurrentIcon, 0);
    }

    private int GetSelectedListIconNo(int _characterId)
    {
        for (int i = 0; i < selectChara.Count; i++)
        {
            if (selectChara[i].characterId == _characterId)
            {
                return i;
            }
        }

        // -1 means the id is not in the list; the caller treats it as a start position.
        return -1;
    }

    public void ActSort()
    {
        // Sort first, then rebuild the scroll with the new count from item 0, so labels and
        // positioning see the new order.
        SortCharacterList( orderField, orderAsk );
        
        infiniteScroll.ResetData();
        infiniteScroll.Initialize( selectChara.Count, 0 );

        sortText.text = GetSortOrderText( orderField );



        AjustSelectIcon();

    }
    
    /// <summary>
    /// 初期化
    /// </summary>
	public void Initialize(HorizonScrollCharacters _HorizonScrollChara, 
                            InfiniteScroll _infiniteScroll, 
                            List<Character> _selectlist)
    {
        horizonScrollCharacters = _HorizonScrollChara;
        infiniteScroll = _infiniteScroll;
        selectChara = _selectlist;

        // Icons are switched only for ascending; for descending they keep whatever state they
        // already have.
        if(orderAsk)
        {
            sortAscIcon.gameObject.SetActive(orderAsk);
            sortDescIcon.gameObject.SetActive(!orderAsk);
        }
        // Sorts immediately so the list is ordered before the caller builds the scroll.
        SortCharacterList(orderField, false);

        sortText.text = GetSortOrderText(orderField);
    }
    
    /// <summary>
    /// ソートリストを取得して入れ替える
    /// </summary>
	/// <param name="_sortMode">ソートタイプ</param>
    private void SortCharacterList(OrderField _sortMode, bool _order_ask = false)
    {
        // charaTemp collects limited-event characters, which are placed ahead of all others.
        List<Character> charaTemp = new List<Character>();
        List<Character> tempChara = new List<Character>();

        for (int i = 0; i < selectChara.Count; i++)
        {
            if (selectChara[i].IsLimitedCharacter(Character.STATIC_EVENT_ID))
            {
                charaTemp.Add(selectChara[i]);
            }
            else
            {
                tempChara.Add(selectChara[i]);
            }
        }

        // An unknown field skips sorting, leaving only the split and the ownership pass.
        switch (_sortMode)
        {
            case OrderField.LEVEL:
                if (charaTemp.Count > 0){ charaTemp.Sort(HorizonScrollCharacters.CharacterSort.Level); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.Level);
                break;

            case OrderField.RARITY:
                if (charaTemp.Count > 0){ charaTemp.Sort(HorizonScrollCharacters.CharacterSort.Rarity); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.Rarity);
                break;

            case OrderField.GRADE:
                if (charaTemp.Count > 0){ charaTemp.Sort(HorizonScrollCharacters.CharacterSort.Grade); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.Grade);
                break;

            case OrderField.TOTALPOWER:
                if (charaTemp.Count > 0){ charaTemp.Sort(HorizonScrollCharacters.CharacterSort.TotalPower); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.TotalPower);
                break;

            case OrderField.HP:
                if (charaTemp.Count > 0) { charaTemp.Sort(HorizonScrollCharacters.CharacterSort.Hp); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.Hp);
                break;

            case OrderField.PHYSICAL_ATTACK:
                if (charaTemp.Count > 0) { charaTemp.Sort(HorizonScrollCharacters.CharacterSort.PhysicalAttack); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.PhysicalAttack);
                break;

            case OrderField.PHYSICAL_DEFENCE:
                if (charaTemp.Count > 0) { charaTemp.Sort(HorizonScrollCharacters.CharacterSort.PhysicalDefence); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.PhysicalDefence);
                break;

            case OrderField.MAGICAL_ATTACK:
                if (charaTemp.Count > 0) { charaTemp.Sort(HorizonScrollCharacters.CharacterSort.MagicAttack); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.MagicAttack);
                break;

            case OrderField.MAGICAL_DEFENCE:
                if (charaTemp.Count > 0) { charaTemp.Sort(HorizonScrollCharacters.CharacterSort.MagicDefence); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.MagicDefence);
                break;

            case OrderField.AGILITY:
                if (charaTemp.Count > 0) { charaTemp.Sort(HorizonScrollCharacters.CharacterSort.Agility); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.Agility);
                break;

            case OrderField.HIT:
                if (charaTemp.Count > 0) { charaTemp.Sort(HorizonScrollCharacters.CharacterSort.Hit); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.Hit);
                break;

            case OrderField.DODGE:
                if (charaTemp.Count > 0) { charaTemp.Sort(HorizonScrollCharacters.CharacterSort.Dodge); }
                tempChara.Sort(HorizonScrollCharacters.CharacterSort.Dodge);
                break;

            default:
                break;
        }
        // Ascending simply reverses the comparer's order within each group; the limited-event
        // group stays first.
        if (orderAsk)
        {
            if (charaTemp.Count > 0) { charaTemp.Reverse(); }
            tempChara.Reverse();
        }

        // Refilled in place so every holder of this list reference sees the new order.
        selectChara.Clear();

        if (charaTemp.Count > 0) { selectChara.AddRange(charaTemp); }
        selectChara.AddRange(tempChara);

        NonHasCharaIconSort();
    }

    private void NonHasCharaIconSort()
    {
        // Stable move of characters not owned to the end: shift shrinks the scan so moved items
        // are not rechecked, and i-- revisits the slot the next item slid into. Example: [A owned,
        // B not, C owned] becomes [A, C, B] and the scan stops after C.
        for(int shift = 0, i = 0; i < selectChara.Count - shift; i++)
        {
            if (!selectChara[i].Has)
            {
                Character c = selectChara[i];
                selectChara.RemoveAt(i);
                selectChara.Add(c);
                shift++;
                i--; 
            }   
        }
    }

    public void PressSortSetting()
    {

        // Opens the sort popup under parentUIRoot and plays the confirm sound.
        ShowSortPopup(parentUIRoot.transform); 

        SoundPlayer.Instance.PlayButtonOK();
    }

    private void ShowSortPopup(Transform _transformParent)
    {
        CharacterSortSettingPopup popup = CharacterSortSettingPopup.Show();
        popup.SetContents(orderField.ToInt(), GetOrderFieldTextList());
        // Choosing a field in the popup calls ActSort(int), which sets the static field and
        // re-sorts.
        popup.onSort += ActSort;

        // With no parent given, the popup is attached to this object's parent; false keeps its
        // local layout.
        popup.transform.SetParent(_transformParent != null ? _transformParent : base.transform.parent, false);
    }

    public void AppearanceSortIcon(bool _isSort)
    {
        base.gameObject.SetActive(true);

        // Shows the control and re-sorts only when asked.
        if(_isSort)
        {
            ActSort();
        }
    }

    public void OnChangeAsc()
    {
        // The direction is static, so it carries over to later instances.
        orderAsk = true;
        ChangeSortIcon();
    }

    public void OnChangeDesc()
    {
        orderAsk = false;
        ChangeSortIcon();
    }

    private void ChangeSortIcon()
    {
        // Re-sorts before the icons are toggled to match the new direction.
        ActSort();

        sortAscIcon.gameObject.SetActive(orderAsk);
        sortDescIcon.gameObject.SetActive(!orderAsk);
    }


    private List<string> GetOrderFieldTextList()
    {
        var tempList = new List<string>();
        // Index i holds the label of OrderField i, matching the index passed to SetContents.
        for (int i = 0; i < OrderField.NUMOFMAX.ToInt(); i++)
        {
            tempList.Add(GetSortOrderText((OrderField)i));
        }
        return tempList;
    }

    private string GetSortOrderText(OrderField _orderField)
    {
        // An unknown field looks up an empty key.
        string output = string.Empty;
        switch (_orderField)
        {
            case OrderField.LEVEL:
                output = "level";
                break;

            case OrderField.RARITY:
                output = "rarity";
                break;

            case OrderField.GRADE:
                output = "grade";
                break;

            case OrderField.TOTALPOWER:
                output = "power";
                break;

            case OrderField.HP:
                output = "hp";
                break;

            case OrderField.PHYSICAL_ATTACK:
                output = "physical_attack";
                break;

            case OrderField.PHYSICAL_DEFENCE:
                output = "physical_defence";
                break;

            case OrderField.MAGICAL_ATTACK:
                output = "magical_attack";
                break;

            case OrderField.MAGICAL_DEFENCE:
                output = "magical_defence";
                break;

            case OrderField.AGILITY:
                output = "agility";
                break;

            case OrderField.HIT:
                output = "hit";
                break;

            case OrderField.DODGE:
                output = "dodge";
                break;

            default:
                break;
        }

        // The key is translated through I18n; the second argument is passed as an empty string.
        return I18n.Instance.t(output, string.Empty);
    }

    public string GetTextIconSortParameter(Character _character)
    {
        // Text shown on an icon for the active sort field; stat fields give the raw number.
        string _text = null;
        switch (orderField)
        {
            case OrderField.LEVEL:
                _text = I18n.Instance.t("lv_with_param", string.Empty).Replace("{0}", _character.level.ToString());
                break;

            case OrderField.RARITY:
                _text = I18n.Instance.t("lv_with_param", string.Empty).Replace("{0}", _character.level.ToString());
                break;

            case OrderField.GRADE:
                _text = I18n.Instance.t("lv_with_param", string.Empty).Replace("{0}", _character.level.ToString());
                break;

            case OrderField.TOTALPOWER:
                _text = _character.totalPower.ToString();
                break;

            case OrderField.HP:
                _text = _character.hp.ToString();
                break;

            case OrderField.PHYSICAL_ATTACK:
                _text = _character.physicalAttack.ToString();
                break;

            case OrderField.PHYSICAL_DEFENCE:
                _text = _character.physicalDefense.ToString();
                break;

            case OrderField.MAGICAL_ATTACK:
                _text = _character.magicAttack.ToString();
                break;

            case OrderField.MAGICAL_DEFENCE:
                _text = _character.magicDefense.ToString();
                break;

            case OrderField.AGILITY:
                _text = _character.agility.ToString();
                break;

            case OrderField.HIT:
                _text = _character.hit.ToString();
                break;

            case OrderField.DODGE:
                _text = _character.dodge.ToString();
                break;

            default:
                break;
        }

        // Characters not owned show no value whatever the field.
        if(!_character.Has)
        {
            _text = null;
        }

        return _text;
    }
    #endregion
}
}
