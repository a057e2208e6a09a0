/*
 * Loads the stage asset bundle whose path is built from the current scene name. It then sends that
 * stage's fog values to the background-fog shader settings. If an object named MainLight exists in
 * the scene, it also applies the character ambient and moves that light to the stage's light
 * position. All of this runs inside the load callback, so nothing changes until the bundle
 * arrives.
 */
using UnityEngine;
using Saga;

namespace Saga
{
    /// <summary>
    /// メインライトで設定する情報を登録しておく
    /// フォグ情報 + ライト位置
    /// </summary>
    public class MainLightSetting : MonoBehaviour
    {
        /// <summary>
        /// StageLight情報を格納したパス
        /// </summary>
        const string StageLightPath = "Additional/Stages/{0}";


        void Awake()
        {
            // StageLightからfogなど
            string resPath = string.Format(StageLightPath, SceneManager.Instance.GetCurrentSceneName());
            // The callback ignores its asset argument and fetches the object again by the same
            // path. The direct cast throws when the fetched object is some other type.
            Singleton<Saga.ResourceManager>.Instance.GetAssetBundle(resPath, AssetType.COMMON, true, (UnityEngine.Object asset) =>
                {
                    // この請求方法は嫌なのでもうちょっと良い方法があったらなんとかしたい
                    StageScriptableObject stageLight = (Saga.StageScriptableObject)Singleton<Saga.ResourceManager>.Instance.Fetch(resPath);
                    if(stageLight != null) {
                        // それぞれの情報をセット
                        Color fogColor = stageLight.fogColor;
                        float fogStart = stageLight.fogStart;
                        float fogEnd = stageLight.fogEnd;
                        float fogWeight = stageLight.fogWeight;
                        // シェーダーセット
                        ShaderSetting.SetBackGroundFog(fogColor,fogStart, fogEnd, fogWeight);

                        // ライトガラリンしちゃえ
                        GameObject mainLight = GameObject.Find("MainLight");
                        if (mainLight != null)
                        {
                            if (stageLight.charAmbient != null)
                            {
                                ShaderSetting.SetAmbient(stageLight.charAmbient);
                            }
                            mainLight.transform.position = stageLight.lightPosition;
                        }
                    }
                }
            );
        }
    }
}
