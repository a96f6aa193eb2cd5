/*
 * Shows a popup that offers a rewarded video ad and reports the outcome on the static Result
 * stream. Cancel emits Skipped. ShowRewardedVideo hides the popup and then either plays the ad,
 * whose result is forwarded to Result, or emits Failed and shows a toast.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Advertisements;

[RequireComponent(typeof(CanvasGroup))]
public class AdPopup : MonoBehaviour
{

    private const string zone = "rewardedVideo";

    /// <summary>
    /// Show and Close go through this static field, so it must be assigned before either is called.
    /// </summary>
    public static AdPopup instance;

    public static void Show()
    {
        VSound.Tap();
        instance.gameObject.SetActive(true);
    }

    public static void Close()
    {
        instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Subscribers receive one ShowResult per attempt, from Cancel, from the failure branch or from
    /// the ad callback.
    /// </summary>
    public static Subject<ShowResult> Result = new Subject<ShowResult>();

    public void Cancel()
    {
        VSound.BackTap();
        Result.OnNext(ShowResult.Skipped);
        Close();
    }


    public void ShowRewardedVideo()
    {
        VSound.Tap();
        if (Advertisement.IsReady(zone))
        {
            Close();
            var op = new ShowOptions()
            {
                resultCallback = Result.OnNext
            };
            Advertisement.Show(zone, op);
        }
        else
        {
            Close();
            Result.OnNext(ShowResult.Failed);
            // The toast needs an AndroidExtras component on this same GameObject.
            GetComponent<AndroidExtras>().showToast(LanguageController.GetString("unity_failed"));
        }
    }
}
