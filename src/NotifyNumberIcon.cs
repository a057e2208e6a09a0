/*
 * Number badge. On Awake it loads the NotifyNumberIcon prefab under its own GameObject, hides it
 * with a count of zero, subscribes to the NotificationCenter and hands itself to SceneManager as a
 * disposable. SetNumber then shows or hides the badge from the count.
 */
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// ビックリアイコンの基底クラス
    /// </summary>
    public class NotifyNumberIcon : MonoBehaviour, System.IDisposable
    {
        protected GameObject notifyIconObject;
        protected StyledText iconNumber;

        public static GameObject Create(GameObject _parent)
        {
            GameObject notifyIconPrefab = Resources.Load<GameObject>("UI/Common/NotifyNumberIcon");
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

        public void Awake()
        {
            notifyIconObject = Create(gameObject);
            // Starts hidden until a real count arrives.
            SetNumber(0);
            Singleton<NotificationCenter>.Instance.AddAllObserver(this);
            SceneManager.Instance.SetDisposable(this);
        }

        public void Dispose()
        {
            Singleton<NotificationCenter>.Instance.RemoveAllObserver(this);
        }

        public void SetNumber(int _number)
        {
            // The text child is looked up once and cached for later calls.
            if (null == iconNumber)
            {
                iconNumber = notifyIconObject.transform.FindChild("NumberStyledText").gameObject.GetComponent<StyledText>();
            }

            // A count of 0 or less hides the badge; 100 or more shows "99+"; a count of 42 shows
            // "42".
            if (0 >= _number)
            {
                notifyIconObject.SetActive(false);
            }
            else if (100 <= _number)
            {
                iconNumber.text = "99+";
                iconNumber.gameObject.SetActive(true);
                notifyIconObject.SetActive(true);
            }
            else
            {
                iconNumber.text = _number.ToString();
                iconNumber.gameObject.SetActive(true);
                notifyIconObject.SetActive(true);
            }
        }
    }
}
