// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad service here. A rewarded video
// "plays" to the end and reports Finished; `ready`, set only by a test, can make none ready.
using System;

namespace UnityEngine.Advertisements;

public enum ShowResult { Failed, Skipped, Finished }

public class ShowOptions
{
    public Action<ShowResult> resultCallback;
}

public static class Advertisement
{
    public static bool ready = true;

    public static bool IsReady(string placementId) => ready;

    public static void Show(string placementId, ShowOptions options)
    {
        Console.WriteLine($"the {placementId} video plays to the end");
        options.resultCallback(ShowResult.Finished);
    }
}
