/*
 * Adds press feedback to a character icon. A press shrinks it to 95% and may show a name-and-level
 * popup, and a release without dragging calls notifyClicked. Holding for 0.6 seconds runs
 * longPressedAction instead of the click. ChangePressedState is where scale and popup change, and
 * it ignores calls that repeat the current state; while a tutorial is available, the shrink and
 * the long press are disabled.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Sprites;
using UnityEngine.EventSystems;
using System;

using SpriteType = System.UInt32;
using PartsType = System.UInt32;

namespace Saga
{
  public class CharacterIcon : CharacterRawIcon, 
      IPointerDownHandler, IPointerUpHandler, IPointerExitHandler 
  {
    private static readonly Vector3 pressedScale = new Vector3(0.95f, 0.95f, 1.0f);

    private bool isPressed;
    private bool isPopup;

    /// <summary>
    /// Shared by every icon and loaded on the first popup.
    /// </summary>
    private static UnityEngine.GameObject defaultCharaPopupPrefab = null;
    private GameObject charaPopup;

    public CharacterIcon.NotifyClicked notifyClicked
    {
      protected get;
      set;
    }

    /// <summary>
    /// ポップアップ表示の有無を指定して初期化
    /// </summary>
    public void Initialize(Character _chara, DefineParts _defParts, bool _isPopup)
    {
      this.Initialize(_chara, _defParts);
      isPopup = _isPopup;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
      // Each press restarts the long-press timing.
      longPressTimer = 0f;
      longPressExecuted = false;

      // Sets the action to null, so the long press stays off after the tutorial too.
      if (Saga.Tutorials.Tutorial.isAvailable)
      {
        longPressedAction = null;
      }

      this.ChangePressedState(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
      // A release counts as a click only if the pointer never left the icon (exit clears
      // isPressed), did not drag and no long press fired.
      if (isPressed && !eventData.dragging && !longPressExecuted)
      {
        CallClicked();
      }
      this.ChangePressedState(false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
      this.ChangePressedState(false);
    }

    float longPressTimer;
    bool longPressExecuted;
    public Action<CharacterIcon> longPressedAction;

    void Update()
    {
      // ロングプレス
      if (!isPressed || longPressedAction == null || longPressExecuted) return;
      longPressTimer += Time.deltaTime;
      if(0.6f <= longPressTimer){
        longPressedAction(this);
        longPressExecuted = true;
      }
    }

    void ChangePressedState(bool _isPressed)
    {
      if(_isPressed != isPressed)
      {
        if(_isPressed)
        {
          ShowPopup();

          if (Saga.Tutorials.Tutorial.isAvailable == false)
          {
            // Scales defaultScale rather than the current scale, so repeated presses do not
            // compound.
            var scale = defaultScale;
            scale.Scale(CharacterIcon.pressedScale);
            gameObject.transform.localScale = scale;
          }
        }
        else
        {
          gameObject.transform.localScale = defaultScale;

          HidePopup();
        }
        isPressed = _isPressed;
      }
    }

    private void ShowPopup()
    {
      if(isPopup == false)
      {
        return;
      }

      if(defaultCharaPopupPrefab == null) 
      { 
        defaultCharaPopupPrefab = Resources.Load<UnityEngine.GameObject>("UI/Common/ItemPopup");
      }

      if(charaPopup == null)
      {
        charaPopup = Instantiate(defaultCharaPopupPrefab) as GameObject;
        // The icon is set to scale one while the popup is parented to it and then moved under
        // UIRoot with its world position kept, so the pressed shrink is not carried into the
        // popup.
        this.transform.localScale = UnityEngine.Vector3.one;
        charaPopup.transform.SetParent(this.transform, false);
        charaPopup.transform.SetParent(GameObject.Find("UIRoot").transform);
        this.transform.localScale = defaultScale;
      }
      charaPopup.SetActive(true);
      
      var popupObj = charaPopup.GetComponent<ItemPopup>();    
      if(popupObj != null)
      {
        popupObj.itemName = character.characterName;
        popupObj.amount = this.character.level.ToString();
      }
    }

    private void HidePopup()
    {
      if(isPopup == false)
      {
        return;
      }

      if(charaPopup != null)
      {
        charaPopup.SetActive(false);
      }
    }

    private void CallClicked()
    {
      // A character whose characterId is 999999 never triggers the click notification.
      if (character.characterId == 999999)
      {
        return;
      }
      if(notifyClicked != null)
      {
        notifyClicked(this.character);
      }
    }

    public delegate void NotifyClicked(Character _chara);

  }
}
