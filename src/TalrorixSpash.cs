/*
 * Fades a UI splash image in, holds it, fades it out and loads the scene named by LevelToLoad.
 * Update moves mAlpha by FadeSpeed per second according to mStatus. UpdateSplash applies mAlpha to
 * the image and switches from fade-in to wait once alpha passes 1. During fade-out a coroutine
 * loads the level after waitToNextLevel seconds, while OnSkip makes the next Update load it at
 * once and stop updating.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

class TalrorixSpash : MonoBehaviour
{
    public SplashType Type;

    [SerializeField]
    UnityEngine.UI.Image splashImg;

    FadeStatus mStatus;

    public bool WaitForInput;

    private float mFadeInFinishedTime;

    public float FadeSpeed = .7f;

    string LevelToLoad = "ZALTEVIK_CI_Animation";

    /// <summary>
    /// 读取 Level 之前所需等待的延时	
    /// </summary>
    public float WaitTime = 0.5f;
    public float waitToNextLevel = 1.5f;

    /// <summary>
    /// Starting at 0.9 with a FadeSpeed of 0.7, the fade-in reaches 1 after about 0.14 s.
    /// </summary>
    private float mAlpha = 0.9f;

    private bool LevelisLoaded;

    bool bUpdate = true;

    public enum SplashType
    {
        LoadLevelThenFadeOut,
        FadeOutThenLoadLevel,
    }

    public enum FadeStatus
    {
        FadeIn,
        FadeWait,
        FadeOut
    }

    void Start()
    {
        if (Application.levelCount <= 1 || LevelToLoad == string.Empty)
        {
            return;
        }

    }

    public void OnSkip()
    {
        WaitForInput = true;
    }


    void Update()
    {
        if (bUpdate)
        {
            switch (mStatus)
            {
                case FadeStatus.FadeIn:
                    mAlpha += FadeSpeed * Time.deltaTime;
                    break;
                case FadeStatus.FadeOut:
                    mAlpha -= FadeSpeed * Time.deltaTime;
                    break;

                case FadeStatus.FadeWait:
                    // A pending skip keeps the splash in the wait state.
                    if (!WaitForInput && Time.time > mFadeInFinishedTime + WaitTime)
                        mStatus = FadeStatus.FadeOut;
                    break;
            }

            UpdateSplash(mAlpha);

            if (WaitForInput)
            {
                bUpdate = false;
                Application.LoadLevel(LevelToLoad);
            }
        }
    }
	

    /// <summary>
    /// The switch to FadeWait happens only when splashImg is set; without an image the splash stays
    /// in FadeIn until OnSkip is called.
    /// </summary>
    void UpdateSplash(float curAlpha)
    {
        if (splashImg != null)
        {
            splashImg.color = new Color(splashImg.color.r, splashImg.color.g, splashImg.color.b, curAlpha);
            if (mAlpha > 1)
            {
                mStatus = FadeStatus.FadeWait;
                mFadeInFinishedTime = Time.time;
                mAlpha = 1;
            }
            if (mAlpha < 0 && Type == SplashType.FadeOutThenLoadLevel)
            {
                Application.LoadLevel(LevelToLoad);
            }
        }

        if (mStatus == FadeStatus.FadeOut)
        {
            StartCoroutine("loadSence2");
        }
    }

    public IEnumerator loadSence2()
    {
        yield return new WaitForSeconds(waitToNextLevel);
        Application.LoadLevel(LevelToLoad);
    }

}
