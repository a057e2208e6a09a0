/*
 * Runs one stored callback when its GameObject is destroyed; each AddAction replaces the previous
 * callback.
 */
using UnityEngine;

namespace Saga
{
  public class PopupExistChecker : MonoBehaviour
  {
    System.Action onDestroyAction = null;

    public void AddAction( System.Action _action )
    {
      this.onDestroyAction = _action;
    }

    private void OnDestroy()
    {
      if( this.onDestroyAction != null ) {
        this.onDestroyAction();
      }
    }
  }
}
