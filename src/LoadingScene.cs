/*
 * Runs the loading screen between scenes: it shows a tip and the mode icon and loads
 * GlobalVariables.sceneToLoad in the background with activation held back. Meanwhile it drives a
 * timed progress bar that does not follow real load progress. The new scene switches in only after
 * 3.4 seconds plus a 0.8 second exit animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
    public Text tipsTextHolder;
    public Animator loadingAnimator;
    public Image fakeLoadingProgressBar;
    public Text percentageText;
    private AsyncOperation async;
    public LoadingControler loadingControler;

    void Awake()
    {
        if (tipsTextHolder.tag.CompareTo("UpperCase") == 0)
        {
            tipsTextHolder.text = GlobalVariables.globalVariables.GetComponent<TipsManager>().GetTip().ToUpper();
        }
        else
        {
            tipsTextHolder.text = GlobalVariables.globalVariables.GetComponent<TipsManager>().GetTip();
        }

        loadingControler.SetGameplayIconAndText();
        loadingAnimator.Play("LoadingTransitionTipsArriving",0,0f);
        StartCoroutine(LoadLevelAfterDelay(3.4f));
    }

    IEnumerator Start()
    {
        async = Application.LoadLevelAsync(GlobalVariables.sceneToLoad);
        // Keeps the loaded scene from activating until LoadLevelAfterDelay sets this back to true.
        async.allowSceneActivation = false;
        yield return async;
    }

    IEnumerator LoadLevelAfterDelay(float delay)
    {
        // Started by name so that the string overload of StopCoroutine below can stop it.
        StartCoroutine("FakeProgressBarFill");
        yield return new WaitForSeconds(delay);
        StopCoroutine("FakeProgressBarFill");

        fakeLoadingProgressBar.fillAmount = 1f;
        percentageText.text = "100%";
        loadingAnimator.Play("LoadingTransitionTipsDeparting", 0, 0f);
        yield return new WaitForSeconds(0.8f);

        async.allowSceneActivation = true;
    }

    IEnumerator FakeProgressBarFill()
    {
        while (fakeLoadingProgressBar.fillAmount < 1f)
        {
            // Adds 2% every 0.05 s, so a full bar takes 50 steps (at least 2.5 s), normally ending
            // before the 3.4 s delay. The label truncates, e.g. fill 0.5 shows 50%.
            fakeLoadingProgressBar.fillAmount += 0.02f;
            percentageText.text = ((int)(fakeLoadingProgressBar.fillAmount * 100)).ToString() + "%";
            yield return new WaitForSeconds(0.05f);
        }

        fakeLoadingProgressBar.fillAmount = 1f;
        percentageText.text = "100%";
    }
}
