/*
 * Offers coins for watching a rewarded video, at most once per configurable interval. The next
 * allowed time is kept in PlayerPrefs as a DateTime binary value, and when none is stored the
 * reward is available immediately. While the reward is available, Update asks HTAds to load an ad
 * once. WatchVideoReward confirms with a popup, shows the ad and restarts the interval. The HTAds
 * callbacks wired in Start track load success or failure in AdmobFailedToLoad and grant the coins
 * through a second popup.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using MIROVIA.Common.Unity;

public class VideoRewardController : SingletonBehaviour<VideoRewardController>
{
    public GameObject dailyRewardBtn;
    /// <summary>
    /// Set by the load-failure callback, and cleared on load success or when a new load is
    /// requested; while it is set, the button stays hidden and the ad is not shown.
    /// </summary>
    private bool AdmobFailedToLoad = false;

    /// <summary>
    /// The hour, minute and second fields combine into one TimeSpan in ResetNextRewardTime; for
    /// example, 6, 0 and 30 give 6:00:30.
    /// </summary>
    [Header("Daily Reward Config")]
    [Tooltip("Number of hours between 2 rewards")]
    public int rewardIntervalHours = 6;

    [Tooltip("Number of minues between 2 rewards")]
    public int rewardIntervalMinutes;

    [Tooltip("Number of seconds between 2 rewards")]
    public int rewardIntervalSeconds;

    /// <summary>
    /// Both bounds are inclusive because GetRandomReward adds 1 to the exclusive upper limit of
    /// Random.Range for ints, giving 20 to 50 by default.
    /// </summary>
    public int minRewardValue = 20;
    public int maxRewardValue = 50;

    [Header("Check to disable Daily Reward Feature")]
    public bool disable = false;

    /// <summary>
    /// Limits LoadRewardAd to one call per availability window; ResetNextRewardTime clears it for
    /// the next window.
    /// </summary>
    bool isStartLoadAds = false;

    private const string NextRewardTimePPK = "NEXT_VIDEO_REWARD_TIME";

    public DateTime NextRewardTime
    {
        get
        {
            return GetNextRewardTime();
        }
    }

    public TimeSpan TimeUntilReward
    {
        get
        {
            // Zero or negative once the stored time has passed.
            return NextRewardTime.Subtract(DateTime.Now);
        }
    }

    void Start()
    {
        HTAds.SharedInstance.DoRewardAdsLoadedAction = OnRewardAdsLoaded;
        HTAds.SharedInstance.DoRewardAdsFailedToLoadAction = OnRewardAdsFailedToLoadAction;
       // Coins are added only when the player confirms the congratulation popup, using the reward
       // amount cast to int.
       HTAds.SharedInstance.DoRewardAction = delegate (Reward arg) {             
           ALTPopUpManager.Instance.createPopUp(
                        "Congratulations!",
                     "You have received: \n" + (int)arg.Amount + "coins",
                        () =>
                     {
                            CoinManager.Instance.AddCoins((int)arg.Amount);
                         ALTPopUpManager.Instance.removePopUp();
                         MenuManager.SharedInstance.updateCoinText();
                     });
        };
    }

    private void OnRewardAdsFailedToLoadAction(AdFailedToLoadEventArgs args)
    {
        AdmobFailedToLoad = true;
    }

    /// <summary>
    /// Hiding always applies, but showing is skipped while the last ad load failed.
    /// </summary>
    public void showWatchForCoin(bool show)
    {
        if (show)
        {
            if (!AdmobFailedToLoad)
            {
                dailyRewardBtn.gameObject.SetActive(true);
            }
        }
        else
            dailyRewardBtn.gameObject.SetActive(false);
    }

    private void OnRewardAdsLoaded(EventArgs args)
    {
        AdmobFailedToLoad = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!VideoRewardController.SharedInstance.disable)
        {
            if (VideoRewardController.SharedInstance.CanRewardNow())
            {
                if (!isStartLoadAds)
                {
                    HTAds.SharedInstance.LoadRewardAd();
                    AdmobFailedToLoad = false;
                }
                isStartLoadAds = true;
            }
            else
            {
                // During the cooldown the button is forced off every frame; it is turned back on
                // only through showWatchForCoin.
                dailyRewardBtn.gameObject.SetActive(false);
            }
        }
    }

    public void WatchVideoReward()
    {
        SoundManager.SharedInstance.PlaySoundButton();

        if (VideoRewardController.SharedInstance.CanRewardNow())
        {
            ALTPopUpManager.Instance.createPopUp(
                "Free Coins!",
                "What video for free coins!",
                delegate {                    
                    // When the last load failed, the popup still closes but no ad is shown and the
                    // cooldown is not restarted.
                    if (!AdmobFailedToLoad) 
                        HTAds.SharedInstance.ShowRewardAd();
                                      
                    ALTPopUpManager.Instance.removePopUp();
                    if (!AdmobFailedToLoad)
                        VideoRewardController.SharedInstance.ResetNextRewardTime();
                    SoundManager.SharedInstance.PlaySoundButton();

                },
                delegate {
                    ALTPopUpManager.Instance.removePopUp();
                    SoundManager.SharedInstance.PlaySoundButton();
                }
            );
        }
    }


    #region Daily Reward

    public bool CanRewardNow()
    {
        return TimeUntilReward <= TimeSpan.Zero;
    }

    public int GetRandomReward()
    {
        return UnityEngine.Random.Range(minRewardValue, maxRewardValue + 1);
    }

    public void ResetNextRewardTime()
    {
        DateTime nextRewardTime = DateTime.Now.Add(new TimeSpan(rewardIntervalHours, rewardIntervalMinutes, rewardIntervalSeconds));
        StoreNextRewardTime(nextRewardTime);
        isStartLoadAds = false;
    }

    private void StoreNextRewardTime(DateTime time)
    {
        // PlayerPrefs has no long type, so the ToBinary value, which encodes ticks and DateTime
        // kind, is stored as a decimal string.
        PlayerPrefs.SetString(NextRewardTimePPK, time.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    private DateTime GetNextRewardTime()
    {
        string nextRewardTimeStr = PlayerPrefs.GetString(NextRewardTimePPK, string.Empty);


        if (!string.IsNullOrEmpty(nextRewardTimeStr))
        {
            return DateTime.FromBinary(Convert.ToInt64(nextRewardTimeStr));
        }
        // With nothing stored, the next reward time is now, so CanRewardNow is true on first use.
        return DateTime.Now;
    }

    #endregion


}
