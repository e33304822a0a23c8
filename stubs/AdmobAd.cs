// Stand-in for the AdMob ad plug-in: shows no ad, only says that one was asked for.
using System;

public class AdmobAd
{
    private static AdmobAd instance;

    public static AdmobAd Instance()
    {
        return instance ?? (instance = new AdmobAd());
    }

    public void LoadInterstitialAd(bool show)
    {
        Console.WriteLine("ad: interstitial");
    }
}
