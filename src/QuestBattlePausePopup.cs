/*
 * Runs a battle pause popup. It wires the Retry, Retire and camera On/Off buttons to named actions
 * in a string-to-UnityAction table that the owner fills through AddEvent or AddEvents, and
 * highlights the current camera mode. SetActive shows or hides the popup and, when showing,
 * registers Hide as the back-key action. Hide saves the volume settings, deactivates the popup and
 * runs the "RetryButton" action. Showing with type 5 or 8 shortens the layout and hides Retry and
 * Retire.
 */
namespace Saga
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;
    using System.Collections.Generic;

    public class QuestBattlePausePopup : MonoBehaviour
    {
        /// <summary>
        /// Found by the child name "Contents" in Awake; it is not serialized, and once set it also
        /// makes later Awake calls return early so listeners aren't added twice.
        /// </summary>
        private GameObject content;
        [SerializeField]
        private GameObject debugMenu;
        [SerializeField]
        private GameObject cameraOff;
        [SerializeField]
        private GameObject cameraOn;
        [SerializeField]
        private I18nText textCameraOff;
        [SerializeField]
        private I18nText textCameraOn;
        
        /// <summary>
        /// Keyed by button name. The first action registered for a key is kept, and later
        /// registrations for that key are ignored.
        /// </summary>
        private Dictionary<string, UnityAction> events = new Dictionary<string, UnityAction>();

        private StyledText.COLORS colorStyleC = StyledText.COLORS.STYLE_C;
        private StyledText.COLORS colorStyleE = StyledText.COLORS.STYLE_E;

        /// <summary>
        /// True once at least one action has been registered; it doesn't depend on Awake having
        /// run.
        /// </summary>
        public bool IsInitalize()
        {
            return events.Count > 0;
        }

        public void Awake()
        {
            if( content != null )
            {
                return;
            }
            content = transform.Find("Contents").gameObject;

            debugMenu.SetActive(false);

            content.transform.Find("RetryButton").GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    // Removes the back-key action before running the retry action, the same as
                    // Hide does.
                    SceneManager.Instance.RemoveBackKeyActionEvent();
                    ButtonAction("RetryButton");
                }
            );

            content.transform.Find("RetireButton").GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    ButtonAction("RetireButton");
                }
            );


            Transform cameraNode = content.transform.Find("Camera").transform;

            cameraNode.transform.Find("OnButton").GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    // The registered action runs before the refresh, so it has to change
                    // QuestBattleSetting's camera type for the highlight to move.
                    ButtonAction("CameraOnButton");
                    UpdateCameraType();
                }
            );

            cameraNode.transform.Find("OffButton").GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    ButtonAction("CameraOffButton");
                    UpdateCameraType();
                }
            );

            UpdateCameraType();
        }

        /// <summary>
        /// Under ACTIVE the cameraOff object is hidden and the Off label gets STYLE_C. Under
        /// ACTIVE2 the cameraOn object is hidden and the On label gets STYLE_C. Under any other
        /// type both objects stay visible and both labels use STYLE_E.
        /// </summary>
        private void UpdateCameraType()
        {
            cameraOff.gameObject.SetActive(!(QuestBattleSetting.GetCameraType() == BattleConst.CameraType.ACTIVE) );
            cameraOn.gameObject.SetActive(!(QuestBattleSetting.GetCameraType() == BattleConst.CameraType.ACTIVE2) );

            textCameraOn.SetColor(colorStyleE);
            textCameraOff.SetColor(colorStyleE);

            switch( QuestBattleSetting.GetCameraType() )
            {
                case BattleConst.CameraType.ACTIVE:     textCameraOff.SetColor(colorStyleC); break;
                case BattleConst.CameraType.ACTIVE2:    textCameraOn.SetColor(colorStyleC); break;
            }
        }

        public void AddEvent(string _type, UnityAction _action)
        {
            if (!events.ContainsKey(_type))
            {
                events.Add(_type, _action);
            }
        }

        public void AddEvents(Dictionary<string, UnityAction> _events)
        {
            foreach (var set in _events)
            {
                if (!events.ContainsKey(set.Key))
                {
                    events.Add(set.Key, set.Value);
                }
            }
        }


        /// <summary>
        /// A name with no registered action does nothing.
        /// </summary>
        public void ButtonAction(string _type)
        {
            if (events.ContainsKey(_type))
            {
                events[_type]();
            }
        }

        /// <summary>
        /// Runs the same sequence as a back-key press: the back-key action is removed, the volume
        /// settings are saved, the popup is deactivated, and then the "RetryButton" action runs.
        /// </summary>
        public void Hide()
        {
            SceneManager.Instance.RemoveBackKeyActionEvent();
            SoundPlayer.Instance.SaveVolumeSetting();
            gameObject.SetActive(false);
            ButtonAction("RetryButton");
        }

        /// <summary>
        /// _type defaults to 1. Only 5 and 8 change the layout: the content becomes 500 high, the
        /// close button and sections move, and Retry and Retire are hidden.
        /// </summary>
        public void SetActive(bool _isActive, int _type=1)
        {
            if (_isActive)
            {
                // A new back-key action is added each time the popup is shown; Hide and the Retry
                // button remove it.
                SceneManager.Instance.AddBackKeyActionEvent(() =>
                    {
                        Hide();
                    });
            }
            // Activating the object runs Awake on its first activation, which sets content before
            // the layout code below uses it.
            gameObject.SetActive(_isActive);

            if (_isActive)
            {
                if (_type == 5 || _type == 8)
                {
                    RectTransform rectTransform = content.GetComponent<RectTransform>();
                    rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 500f);

                    rectTransform = transform.Find("CloseButton").GetComponent<RectTransform>();
                    rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 270f);

                    content.transform.Find("RetryButton").gameObject.SetActive(false);
                    content.transform.Find("RetireButton").gameObject.SetActive(false);

                    rectTransform = content.transform.Find("Background").gameObject.GetComponent<RectTransform>();
                    rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);

                    rectTransform = content.transform.Find("Camera").gameObject.GetComponent<RectTransform>();
                    rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 50);

                    rectTransform = content.transform.Find("SoundSetting").gameObject.GetComponent<RectTransform>();
                    rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 50);
                }
            }
        }
    }
}
