/*
 * Drives the first loading bar while CrossPromotion loads. It then either shows a start
 * interstitial or goes straight to MainMenu with a fake-loading flag set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Preload : MonoBehaviour
{
    AsyncOperation progress;
    private Image progressBar;
    private float progressFill;

    void Start()
    {
        progressBar = GameObject.Find("Loading/Loading").GetComponent<Image>();
        StartCoroutine("LoadScene");
    }

    void LoadLevel()
    {
        Application.LoadLevel("CrossPromotionTest");
    }
    IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(.5f);

        float timeLoading = 0f;


        while (CrossPromotion.progress < 1f)
        {
            progressBar.fillAmount = CrossPromotion.progress;
            timeLoading += Time.deltaTime;
            // Yielding a float only waits one frame, so the bar tracks progress once per frame and
            // timeLoading sums the frame times.
            yield return timeLoading;
        }


        // When loading took under a second, the bar replays from empty in 0.02 steps, one per
        // frame, so it visibly fills over 50 frames.
        if (timeLoading < 1f && CrossPromotion.loadingFinished)//if game is much faster the what update intervall
        {
            progressBar.fillAmount = 0;
            while (progressBar.fillAmount < 1f)
            {
                progressBar.fillAmount += 0.02f;
                yield return Time.deltaTime;
            }
        }
        progressBar.fillAmount = 1f;
        yield return new WaitForSeconds(.2f);

        // When the interstitial is shown, this method loads no scene itself.
        if (ZenvirixCMS.startInterstitialReady == true)
        {
            ZenvirixCMS.Instance.ShowStartInterstitial(ZenvirixCMS.START_INTERSTITIAL_ID);
        }
        else
        {
            LoadSceneSetFakeLoading();
        }        
    }


    void LoadSceneSetFakeLoading()
    {
        FakeLoading.showFakeLoading = true;
        ZenvirixCMS.Instance.CMSLoadingHidden();
        ZenvirixCMS.Instance.StartInterstitialBeforeSplashFinished();
        Application.LoadLevel("MainMenu");
    }

}
