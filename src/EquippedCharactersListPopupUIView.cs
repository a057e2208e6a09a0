/*
 * Builds one panel per list entry by cloning panelBase into content, and forwards OK or Cancel
 * presses to the callback given to Initialize. The template is activated while cloning so each
 * copy starts active, then hidden again so that only the clones show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    public class EquippedCharactersListPopupUIView : MonoBehaviour
    {
        [SerializeField]
        GameObject panelBase;
        [SerializeField]
        Transform content;

        System.Action<bool> callback;

        public void Initialize(List<EquippedCharactersListData> _listData, System.Action<bool> _callback)
        {
            callback = _callback;

            // The callback is stored before this check, so the buttons still respond when no
            // panels can be built.
            if (panelBase == null || content == null)
            {
                return;
            }

            CreatePanel(_listData);
        }

        void CreatePanel(List<EquippedCharactersListData> _listData)
        {
            panelBase.SetActive(true);

            for (int i = 0; i < _listData.Count; i++)
            {
                GameObject panel = GameObject.Instantiate(panelBase);
                panel.transform.SetParent(content.transform, false);
                panel.name = i.ToString();
                EquippedCharactersListPanelUIView panelView = panel.GetComponent<EquippedCharactersListPanelUIView>();
                panelView.Initialize(_listData[i]);
            }

            panelBase.SetActive(false);
        }

        public void OnPressOK()
        {
            if(callback != null)
            {
                callback(true);
            }
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void OnPressCancel()
        {
            if(callback != null)
            {
                callback(false);
            }
            SoundPlayer.Instance.PlayButtonCancel();
        }
    }
}
