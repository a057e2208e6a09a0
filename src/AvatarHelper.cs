/*
 * Builds AvatarIcon objects from the UI/Common/AvatarIcon prefab in Resources. The two player
 * overloads read the icon, frame and player ids from the player object and pass them to the
 * id-based overload, which instantiates the prefab, initializes the icon and attaches the
 * handlers.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Saga
{
    /// <summary>
    /// アイコンの生成を行う静的クラス
    /// </summary>
    public static class AvatarHelper
    {

        /// <summary>
        /// プレイヤーアイコンの生成を行います
        /// </summary>
        /// <param name="_iconId"></param>
        /// <param name="_iconFrameId"></param>
        /// <param name="_playerId"></param>
        /// <param name="_clickAction"></param>
        /// <param name="_longPressedAction"></param>
        /// <returns></returns>
        public static AvatarIcon CreateIcon(int _iconId, int _iconFrameId = 0, int _playerId = 0, UnityAction<AvatarIcon> _clickAction = null, UnityAction<AvatarIcon> _longPressedAction = null)
        {
            // 見た目のPrefabのロード
            var obj = Resources.Load<GameObject>("UI/Common/AvatarIcon");
            // オブジェクトを作る
            var targetObj = GameObject.Instantiate(obj) as GameObject;
            // コンポーネントの取得
            var icon = targetObj.GetComponent<AvatarIcon>();
            // Returns null when the instantiated prefab has no AvatarIcon component.
            if (icon == null)
            {
                return null;
            }

            // Initialize runs before the handlers are attached. The default of 0 for frame and
            // player id and the null handlers are passed through unchanged.
            icon.Initialize(_iconId, _iconFrameId, _playerId);
            icon.SetClickAction(_clickAction);
            icon.SetLongPressedAction(_longPressedAction);
            return icon;
        }

        /// <summary>
        /// 自身のアイコンの生成を行います
        /// </summary>
        /// <param name="_player"></param>
        /// <param name="_clickAction"></param>
        /// <returns></returns>
        public static AvatarIcon CreateIcon(Player _player, UnityAction<AvatarIcon> _clickAction = null)
        {
            // The player's own icon always gets a null long-press handler.
            return CreateIcon(_player.iconId, _player.iconFrameId, _player.playerId, _clickAction, null);
        }

        /// <summary>
        /// 他のプレイヤーアイコンの生成を行います
        /// </summary>
        /// <param name="_player"></param>
        /// <param name="_clickAction"></param>
        /// <param name="_longPressedAction"></param>
        /// <returns></returns>
        public static AvatarIcon CreateIcon(OtherPlayer _player, UnityAction<AvatarIcon> _clickAction = null, UnityAction<AvatarIcon> _longPressedAction = null)
        {
            // Icons for other players forward both the click and the long-press handler.
            return CreateIcon(_player.iconId, _player.iconFrameId, _player.playerId, _clickAction, _longPressedAction);
        }
    }
}
