// Stand-ins for the game engine's ads, analytics and social-platform services. The ad service
// shows an ad only when one is loaded, and reports how the viewer ended it; analytics prints each
// event. Written for this project from the game's calls; not the services' code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Stand-in setting: whether an ad has loaded and can be shown.</summary>
        public static bool adLoaded;
        /// <summary>Stand-in setting: how the viewer ends the ad.</summary>
        public static ShowResult viewerOutcome = ShowResult.Finished;

        public static bool isSupported { get { return true; } }
        public static bool IsReady() { return adLoaded; }
        public static bool IsReady(string placementId) { return adLoaded; }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = adLoaded ? viewerOutcome : ShowResult.Failed;
            Console.WriteLine("[Ad] " + placementId + ": " + result);
            adLoaded = false;
            if (options != null && options.resultCallback != null) Engine.Later(() => options.resultCallback(result));
        }

        internal static void Reset()
        {
            adLoaded = false;
            viewerOutcome = ShowResult.Finished;
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? string.Empty : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value).ToArray());
            Console.WriteLine("[Analytics] " + customEventName + " {" + data + "}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}
