/*
 * Base for badge markers. On Awake it loads the NotifyIcon prefab from Resources and places an
 * instance under its own GameObject, subscribes the component to the NotificationCenter, and hands
 * itself to SceneManager as a disposable; Dispose removes the subscription. Subclasses show or
 * hide the marker through SetIcon.
 */
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// ビックリアイコンの基底クラス
    /// </summary>
    public class NotifyIcon : MonoBehaviour, System.IDisposable
    {
        protected GameObject notifyIconObject;

        /// <summary>
        /// Returns null when the prefab cannot be loaded; with a null parent the instance stays at
        /// the scene root, and SetParent with false keeps the prefab's local layout.
        /// </summary>
        public static GameObject Create(GameObject _parent)
        {
            GameObject notifyIconPrefab = Resources.Load<GameObject>("UI/Common/NotifyIcon");
            if (null == notifyIconPrefab)
            {
                return null;
            }

            GameObject notifyIconObject = Instantiate(notifyIconPrefab) as GameObject;
            if (null != _parent)
            {
                notifyIconObject.transform.SetParent(_parent.transform, false);
            }

            return notifyIconObject;
        }

        protected virtual void Awake()
        {
            notifyIconObject = Create(gameObject);
            Singleton<NotificationCenter>.Instance.AddAllObserver(this);

            SceneManager.Instance.SetDisposable(this);
        }

        public void Dispose()
        {
            Singleton<NotificationCenter>.Instance.RemoveAllObserver(this);
        }

        public void SetIcon(bool _active)
        {
            // notifyIconObject is null when Create found no prefab.
            notifyIconObject.SetActive(_active);
        }
    }
}
