/*
 * Switches images between two sprites and StyledText entries between two colors according to an
 * active flag, and can mirror a Button's interactable state each frame. The active setter applies
 * a change only when the value differs, while Awake and OnValidate apply it unconditionally so the
 * serialized state shows both in the editor and at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
  public class ButtonGraphicSwap: MonoBehaviour
  {
    [System.Serializable]
    public class TargetImage
    {
      public Image image;
      public Sprite active;
      public Sprite deactive;
    }

    [System.Serializable]
    public class TargetText
    {
      public StyledText text;
      public StyledText.COLORS active;
      public StyledText.COLORS deactive = StyledText.COLORS.STYLE_E;
    }

    [SerializeField]
    private TargetImage[] images;

    [SerializeField]
    private TargetText[] texts;

    public bool active
    {
      get { return _active; }
      // Comparing first makes the per-frame assignment from Update a no-op unless interactable
      // changed.
      set { 
        if(_active != value)
        {
          _active = value;
          Swap();
        }
      }
    }

    [SerializeField]
    private bool _active = true;

    public Button targetButton
    {
      get { return _targetButton; }
      set { 
        if(_targetButton != value)
        {
          _targetButton = value;
          // Caches the null check so Update avoids a Unity object comparison each frame.
          hasTargetButton = _targetButton != null;
        }
      }
    }

    [SerializeField]
    private Button _targetButton;

    private bool hasTargetButton;

    private void Awake()
    {
      Swap();
      // Set after Swap, since OnValidate can run without Awake when edited in the inspector.
      hasTargetButton = _targetButton != null;
    }

    private void OnValidate()
    {
      Swap();
      hasTargetButton = _targetButton != null;
    }

    private void Update()
    {
      if(hasTargetButton)
      {
        active = _targetButton.interactable;
      }
    }

    private void Swap()
    {
      if(images != null){
        for(var i = 0; i < images.Length; i ++)
        {
          // Every entry needs its image assigned.
          images[i].image.sprite = _active ? images[i].active : images[i].deactive;
        }

        // Texts are only updated when images is non-null.
        if(texts != null){
          for(var i = 0; i < texts.Length; i ++)
          {
            texts[i].text.SetColor(_active ? texts[i].active : texts[i].deactive);
          }
        }
      }
    }
  }
}
