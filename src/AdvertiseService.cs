using System;
using UnityEngine.Advertisements;

/// <summary>
/// Shows the game's ads: an interstitial between games and a rewarded placement whose outcome goes to
/// the caller's callbacks.
/// </summary>
public class AdvertiseService : Singleton<AdvertiseService>
{
    private const string InterstitialPlacement = "video";
    private const string RewardedPlacement = "rewardedVideo";

    public static void ShowInterstitial()
    {
        Advertisement.Show(InterstitialPlacement);
    }

    /// <summary>
    /// Any of the callbacks may be null.
    /// </summary>
    public void ShowAdPlacement(Action onFinished, Action onSkipped, Action onFailed)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = result =>
        {
            Action callback = result == ShowResult.Finished ? onFinished : result == ShowResult.Skipped ? onSkipped : onFailed;
            if (callback != null)
                callback();
        };
        Advertisement.Show(RewardedPlacement, options);
    }
}
