/*
 * Replaces the base Awake: an existing marker under this object is reused rather than a second one
 * being made, the marker is placed at (0, -50), and the component then registers like the base
 * class. IsAvtive reports whether the marker is shown.
 */
using UnityEngine;

namespace Saga
{
    public class NotifyIconShopTab : NotifyIcon
    {
        protected override void Awake()
        {
            // Unity names an instantiated prefab with a "(Clone)" suffix, so this finds a marker
            // already created by Create.
            Transform notifyChild = gameObject.transform.FindChild("NotifyIcon(Clone)");
            if (null == notifyChild) {
              this.notifyIconObject = NotifyIcon.Create(this.gameObject);
            } else {
              this.notifyIconObject = notifyChild.gameObject;
            }

            RectTransform notifyIconRectTransform = this.notifyIconObject.GetComponent<RectTransform>();
            notifyIconRectTransform.anchoredPosition = new Vector2(0f, -50f);

            Singleton<NotificationCenter>.Instance.AddAllObserver(this);

            SceneManager.Instance.SetDisposable(this);
        }

        public bool IsAvtive()
        {
            return notifyIconObject.activeSelf;
        }
    }
}
