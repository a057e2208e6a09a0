/*
 * On Awake, switches one assigned GameObject on or off, but only when the serialized region is
 * GLOBAL; with JP selected, or with no target assigned, Awake leaves everything unchanged.
 */
namespace Saga
{
    using UnityEngine;
    
    /// <summary>
    /// 指定したぞうこくのbuildごとの
    /// active状態を切り替える
    /// </summary>
    public class GameObjectSetActiveGlobal : MonoBehaviour
    {
        private enum TargetRegion
        {
            JP = 1,//日本版リリースバージョン固定
            GLOBAL = 2 //グローバルバージョン固定
        };
        
        private enum Behaviour
        {
            ENABLE = 1,
            DISABLE = 2
        };
        
        //対象のゲームオブジェクト
        [SerializeField]
        private GameObject targetGameObject = null;
        

        /// <summary>
        /// 対象の時だけ動く
        /// </summary>
        [SerializeField]
        private TargetRegion targetRegion = TargetRegion.JP;
        
        /// <summary>
        /// 対象の時のアクション
        /// </summary>
        [SerializeField]
        private Behaviour behaviour = Behaviour.ENABLE;
        
        
        /// <summary>
        /// 対象の時だけグローバルフラグをtrueにする
        /// </summary>
        private const bool isTargetGlobal = true;

        void Awake ()
        {

            // The JP value never reaches SetActive here, so objects tagged JP keep whatever active
            // state the scene gave them.
            if (targetRegion == TargetRegion.GLOBAL) {
                if (targetGameObject != null) {
                    // ENABLE maps to SetActive(true) and DISABLE to SetActive(false).
                    targetGameObject.SetActive(behaviour == Behaviour.ENABLE);
                }
            }
		}
    }
}
