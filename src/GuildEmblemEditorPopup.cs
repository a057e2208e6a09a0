/*
 * Opens a fixed 980x625 popup for editing a guild emblem. Show creates the popup, stores the
 * caller's callback and asks the guild for its equipment and skill id lists. The editor view is
 * built, and the popup reparented under the given transform, only inside that callback. The view
 * gets this popup and reports the chosen icon through SetEmblem, which forwards it to the stored
 * callback.
 */
using UnityEngine;

namespace Saga
{
    public class GuildEmblemEditorPopup : Popup
    {
        protected UnityEngine.Events.UnityAction<GuildIcon> setEmblemAction;

        private static int width = 980;
        private static int height = 625;

        public static GuildEmblemEditorPopup Show(int _equipmentId, int _skillId, Transform _transform, UnityEngine.Events.UnityAction<GuildIcon> _action)
        {
            GuildEmblemEditorPopup popup = Popup.Create(width, height, (GameObject _gameObject) => _gameObject.AddComponent<GuildEmblemEditorPopup>()) as GuildEmblemEditorPopup;
            popup.setEmblemAction = _action;
            // Contents and parenting both happen in this callback, so the returned popup may still
            // be empty and unparented when Show returns.
            GameManager.GetGuild().GetRefBook((equipments, skills) =>
            {
                popup.SetContents(_equipmentId, _skillId, equipments, skills);
                popup.transform.SetParent(_transform, false);
            });
            return popup;
        }

        public void SetContents(int _equipmentId, int _skillId, System.Collections.Generic.List<int> _equipments, System.Collections.Generic.List<int> _skills)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/EmblemEditor"));
            go.transform.SetParent(contents.transform, false);
            EmblemEditorUIView view = go.GetComponent<EmblemEditorUIView>();
            view.Initialize(_equipmentId, _skillId, _equipments, _skills, this);
        }

        public void SetEmblem(GuildIcon _icon)
        {
            // Without a stored callback the selected icon is dropped.
            if (setEmblemAction != null)
            {
                setEmblemAction(_icon);
            }
        }

        /// <summary>
        /// 閉じます.
        /// </summary>
        public void Hide()
        {
            base.Hide();
        }
    }
}
