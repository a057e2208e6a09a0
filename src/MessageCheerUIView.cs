using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// Body of the popup shown after cheering a guild member: whom the cheer went to, how many
    /// cheers are left today and the stamina the cheer gives.
    /// </summary>
    public class MessageCheerUIView : MonoBehaviour
    {
        [SerializeField] private Text textPlayerName;
        [SerializeField] private Text textRemainNum;
        [SerializeField] private Text textStamina;

        /// <summary>
        /// Closes the popup; set by MessageCheerPopup.
        /// </summary>
        public UnityAction hideAction = null;

        public void Initialize(string _playerName, int _remainNum, int _stamina)
        {
            textPlayerName.text = _playerName;
            textRemainNum.text = _remainNum.ToString();
            textStamina.text = _stamina.ToString();
        }

        public void OnClose()
        {
            SoundPlayer.Instance.PlayButtonOK();
            if (hideAction != null)
            {
                hideAction.Invoke();
            }
        }
    }
}
