// Stand-in for the game's AdMob ads service (interstitial and rewarded video ads): own code
// written from what src/ calls, not the real service. No ad is ever loaded or shown.
using UnityEngine;

/// <summary>
/// Lives on its own object in the scene, so Engine.Reset clears its stand-in state.
/// </summary>
public class AdmobAds : MonoBehaviour
{
    static AdmobAds instance;

    /// <summary>Stand-in: set by a test to make a rewarded ad ready.</summary>
    public bool StandInRewardReady;

    /// <summary>Stand-in: how many interstitials were asked for.</summary>
    public int StandInInterstitialRequests { get; private set; }

    public static AdmobAds Instance
    {
        get
        {
            return MoreMountains.Tools.SingletonLookup.Get(ref instance);
        }
    }

    public bool IsRewardReady()
    {
        return StandInRewardReady;
    }

    public void ShowInterstitial()
    {
        StandInInterstitialRequests++;
        Debug.Log("AdmobAds: interstitial requested (none loaded)");
    }
}
