using UnityEngine;
using System;
using UnityEngine.Advertisements;

/// <summary>
/// A helper class for showing ads from Unity.
/// </summary>
public static class AdHelper
{
    /// <summary>
    /// Shows the ad to the user, if available, also allows a custom callback for the result of the ad.
    /// </summary>
    /// <param name="callbackHandler">Callback Function Handler</param>
    public static void ShowAd(Action<ShowResult> callbackHandler = null)
    {
        Debug.Log("Show Ad? supported? " + Advertisement.isSupported);
        // When no ad is ready nothing is shown and neither callback is ever invoked, so callers
        // cannot rely on getting a result.
        if (Advertisement.IsReady())
        {
            Debug.Log("Showing");
            var options = new ShowOptions();
            // The default handler only logs, so any reward has to come from a caller-supplied
            // handler.
            if (callbackHandler == null) {
                options.resultCallback = adCallbackHandler;
            } else {
                options.resultCallback = callbackHandler;
            }
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Internal function for handling the default callback from the ad result.
    /// </summary>
    /// <param name="result">Callback result from the ad.</param>
    private static void adCallbackHandler(ShowResult result)
    {
        Debug.Log("adCallbackHandler: " + result);
        // Only logging differs between the results; no case grants anything.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished");
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad Skipped");
                //don't show reward if skipped
                break;
            case ShowResult.Failed:
                Debug.Log("Ad Failed");
                //don't show reward if failed
                break;
        }
    }
}
