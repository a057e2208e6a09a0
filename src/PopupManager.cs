/*
 * Shows popups one at a time from two queues of factory functions. The immediate queue is always
 * drained first, and the second queue is shown only while the current scene is HOME. Each factory
 * builds a popup GameObject that gets a PopupExistChecker, so destroying the popup clears
 * isShowing and re-runs CheckContents to open the next one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Saga
{
  public class PopupManager : MonoBehaviour
  {
    private static PopupManager instance = null;

    private List<System.Func<GameObject>> popupImmediately = new List<System.Func<GameObject>>();
    private List<System.Func<GameObject>> popupWaitForHomeScene = new List<System.Func<GameObject>>();

    public static PopupManager Instance
    {
      get
      {
        // Loads the prefab from Resources the first time it is needed and keeps it across scene
        // loads.
        if( instance == null ) {

          instance = GameObject.Instantiate<PopupManager>( Resources.Load<PopupManager>( "UI/Popup/PopupManager" ) );
          instance.gameObject.name = "PopupManager";
          DontDestroyOnLoad( instance.gameObject );
        }
        return instance;
      }

      private set { instance = value; }
    }
    public bool isShowing { get; private set; }

    //-----------------
    //  MonoBehaviour
    //-----------------
    private void Awake()
    {
      // A later instance does not replace the first one but still runs Initialize on itself.
      if( instance == null ) {

        instance = this;
        DontDestroyOnLoad( this.gameObject );
      }
        
      Initialize();
    }

    private void OnDestroy()
    {
      if( instance == this ) {

        instance = null;
      }
    }

    //-----------------
    //  Manage
    //-----------------
    public void Initialize()
    {
      // Only the immediate queue is cleared; popups waiting for HOME stay queued.
      this.isShowing = false;

      this.popupImmediately.Clear();
    }

    public void AddImmediately( System.Func<GameObject> _action )
    {
      this.popupImmediately.Add( _action );
      this.CheckContents();
    }

    public void AddWaitForHomeScene( System.Func<GameObject> _action )
    {
      this.popupWaitForHomeScene.Add( _action );
      this.CheckContents();
    }

    private void PopupAt( List<System.Func<GameObject>> _functions, int _index )
    {
      // isShowing is set before the factory runs, so a factory that queues another popup only
      // appends to a list and index 0 still refers to this entry at RemoveAt.
      this.isShowing = true;

      System.Func<GameObject> function = _functions[ _index ];
      GameObject go = function();

      // The factory must return a GameObject; closing is detected through this component's
      // destruction.
      PopupExistChecker checker = go.AddComponent( typeof( PopupExistChecker ) ) as PopupExistChecker;
      checker.AddAction( OnClosePopup );

      _functions.RemoveAt( _index );
    }

    private void OnClosePopup()
    {
      this.isShowing = false;
      this.CheckContents();
    }

    public void CheckContents()
    {
      if( this.isShowing ) {
        return;
      }

      if( 0 < this.popupImmediately.Count ) {
        this.PopupAt( this.popupImmediately, 0 );
        return;
      }

      // Popups queued for HOME stay queued elsewhere and are shown by a later CheckContents call
      // made while HOME is current, such as after an add or a popup close.
      if( SceneManager.Instance.CurrentScene != SceneManager.SceneId.HOME ) {
        // Wait for HOME scene
        return;
      }

      if( 0 < this.popupWaitForHomeScene.Count ) {
        this.PopupAt( this.popupWaitForHomeScene, 0 );
        return;
      }
    }
  }
}
