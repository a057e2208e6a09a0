using UnityEngine;

/// <summary>
/// AUTHのGameObject 
/// </summary>
public class DebugAuthDisable : MonoBehaviour
{
    public GameObject target;

    /// <summary>
    /// 初回実行時
    /// </summary>
    void Awake()
    {
        if (target != null)
        {
            target.SetActive(false);
        }
    }

}
