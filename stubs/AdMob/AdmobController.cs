// Stand-in for the AdMob interstitial service: no ads here; it prints that a screen is loading.
using System;

public class AdmobController
{
    public static AdmobController Instance = new AdmobController();

    public void SceneLoading() => Console.WriteLine("ads: a screen is loading");
}
