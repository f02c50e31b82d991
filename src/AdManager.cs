using UnityEngine;
using System;
using Heyzap;

public class AdManager
{
    /// <summary>
    /// Minimum gap between interstitials. The timer also restarts after a rewarded video, so a
    /// rewarded video delays the next interstitial by the same 60 seconds.
    /// </summary>
    const int TIME_BETWEEN_ADS_IN_SEC = 60;

    float startTime;
    bool timerStarted = false;
    int levelEndCount;

    private int lastDisplayedRewardedAdForLevel; // no longer used

    public static event Action OnRewardedAdFinished;
    public static event Action OnRewardedAdFailed;

    private static AdManager _instance;

    public bool showingAd;

    /// <summary>
    /// Created lazily on first access. The constructor starts the ad timer, so no interstitial can
    /// show until 60 seconds after that first access.
    /// </summary>
    public static AdManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdManager();
            }
            return _instance;
        }
    }

    AdManager()
    {
        SetupAdDisplayListener();
        lastDisplayedRewardedAdForLevel = -1;
        // Rewarded videos are fetched even when ads were bought away. Interstitials are fetched
        // only when they were not.
        HZIncentivizedAd.Fetch();
        if (!IAPHelpers.HasRemovedAds()) {
            HZInterstitialAd.Fetch();
        }
        StartTimer();
        showingAd = false;
    }

    public bool DisplayInterstitialAd()
    {
        if (!CanDisplayInterstitialAd())
        {
            return false;
        }
        Debug.Log("DISPLAY INTERSTITIAL AD");
        HZInterstitialAd.Show();
        // Fetch the next interstitial right after showing one, so another is loaded by the time
        // the gap has passed.
        HZInterstitialAd.Fetch();
        ResetTimer();
        return true;
    }

    public bool CanDisplayInterstitialAd()
    {
        bool hasAd = HZInterstitialAd.IsAvailable();
        // For example, with startTime 100 this is true only from Time.time 160.
        bool reachedLocalRequirements = Time.time >= startTime + TIME_BETWEEN_ADS_IN_SEC;
        bool canDisplayAd = reachedLocalRequirements && !IAPHelpers.HasRemovedAds() && hasAd;

        Debug.Log("[AdManager]canDisplayAd" + canDisplayAd + "( hasRemovedAds: " + IAPHelpers.HasRemovedAds() +" hasad " + hasAd +" reachedLocalRequirements: " + reachedLocalRequirements + ")");
        return canDisplayAd;
    }

    public bool DisplayRewardedAd()
    {
        if (!CanDisplayRewardedAd())
        {
            return false;
        }

        Debug.Log("DISPLAY REWARDED AD");

        showingAd = true;
        // Keep the screen awake while the video plays. The hide and failed callbacks restore the
        // system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        HZIncentivizedAd.Show();
        HZIncentivizedAd.Fetch();
        // Restarts the interstitial gap, so a video just watched is not followed at once by an
        // interstitial.
        ResetTimer();
        return true;
    }

    public bool CanDisplayRewardedAd()
    {
        bool canDisplayAd = HZIncentivizedAd.IsAvailable();
        Debug.Log("[AdManager] rewarded video is available " + canDisplayAd);
        // Returns false when ads were bought away, even if a video is loaded.
        bool hasRewared = canDisplayAd && !IAPHelpers.HasRemovedAds() ;

        return hasRewared;
    }

    public void ResetTimer()
    {
        // Clearing the flag is what lets StartTimer overwrite startTime. Otherwise StartTimer does
        // nothing once the timer has started.
        timerStarted = false;
        levelEndCount = 0;
        StartTimer();
    }

    public void StartTimer()
    {
        if (!timerStarted)
        {
            startTime = Time.time;
            timerStarted = true;
        }
    }

    public void IncrementLevelEndCount()
    {
        levelEndCount++;
    }

    public void FetchRewardedAd()
    {
        HZIncentivizedAd.Fetch();
    }

    public void FetchInterstitialAd()
    {
        HZInterstitialAd.Fetch();
    }



    /***********************************************
     * Methods that are called in response to events - i.e Callbacks
     * *********************************************/
    
    // REWARDED : VIDEO AD EVENT
    /**
     * show: when the ad has been successfully called and shown to the user
     * hide: when the ad has been successfully closed or dismissed
     * click: when the ad has been successfully clicked
     * failed: when the ad has failed to be called or shown, and you should call fetch again
     * available: when the ad is fetched successfully and is ready to be shown
     * fetch_failed: when there was no ad available to be fetched
     * audio_starting / audio_finished: if you are interested in listening for fullscreen ad playback events
     */
    public void SetupAdDisplayListener()
    {
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            Debug.Log("[AdManager.AdDisplayListener] - adState(" + adState + ") adTag(" + adTag + ")");
            if (adState.Equals("show"))
            {
                Debug.Log("[AdManager.AdDisplayListener] show");
            }

            // user closed the ad, watched or not
            if (adState.Equals("hide"))
            {
               
                Debug.Log("[AdManager.AdDisplayListener] hide");
                showingAd = false;
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }

            // user finished watching the ad: the only state that earns the reward
            if (adState.Equals("incentivized_result_complete") && OnRewardedAdFinished != null)
            {
                OnRewardedAdFinished();
            }

            // user closed the ad before its end: told as a failed video
            if (adState.Equals("incentivized_result_incomplete") && OnRewardedAdFailed != null)
            {
                OnRewardedAdFailed();
            }

            if (adState.Equals("click"))
            {
                Debug.Log("[AdManager.AdDisplayListener] click");
            }

            // when add is failed
            if (adState.Equals("failed"))
            {
                Debug.Log("[AdManager.AdDisplayListener] fail");
                // Reset here too, so OnApplicationPause resumes pausing the game after a failed
                // video.
                showingAd = false;
                Screen.sleepTimeout = SleepTimeout.SystemSetting;

                if (OnRewardedAdFailed != null)
                {
                    OnRewardedAdFailed();
                }
            }

            if (adState.Equals("available"))
            {
                Debug.Log("[AdManager.AdDisplayListener] available");
            }

            if (adState.Equals("fetch_failed"))
            {
                Debug.Log("[AdManager.AdDisplayListener] fetch_failed");
            }


            if (adState.Equals("audio_starting"))
            {
                Debug.Log("[AdManager.AdDisplayListener] audio_starting");
            }

            if (adState.Equals("audio_finished"))
            {
                Debug.Log("[AdManager.AdDisplayListener] audio_finished");
            }
        };
        HZIncentivizedAd.SetDisplayListener(listener);
    }
}
