/*
 * Loads and shows a rewarded video ad and passes its loaded, failed-to-load and rewarded events to
 * the three Do actions. HandOn queues each event under a lock. Update first runs the batch it took
 * on the previous frame and then takes whatever has been queued since, so an event queued during
 * frame N is taken in frame N and run in frame N + 1, always on the game's thread.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using MIROVIA.Common.Unity;

public class HTAds : SingletonBehaviour<HTAds> {

    public string rewardAdUnitId;

    public Action<EventArgs> DoRewardAdsLoadedAction;
    public Action<AdFailedToLoadEventArgs> DoRewardAdsFailedToLoadAction;
    public Action<Reward> DoRewardAction;

    private RewardBasedVideoAd rewardAd;

    // The ad's events come off the game's thread, and a reward after the ad closes:
    // they are handed on from Update, on the frame after they came.
    private List<Action> cameActions = new List<Action>();
    private List<Action> dueActions = new List<Action>();

    void Start()
    {
        rewardAd = RewardBasedVideoAd.Instance;
        // The Do actions are looked up only when Update runs the queued call, so they may be
        // assigned after Start but must be set before an event is handled.
        rewardAd.OnAdLoaded += (sender, args) => HandOn(() => DoRewardAdsLoadedAction(args));
        rewardAd.OnAdFailedToLoad += (sender, args) => HandOn(() => DoRewardAdsFailedToLoadAction(args));
        rewardAd.OnAdRewarded += (sender, args) => HandOn(() => DoRewardAction(args));
    }

    void Update()
    {
        foreach (Action action in dueActions)
        {
            action();
        }

        lock (cameActions)
        {
            // The copy and the clear happen under one lock, so an event that arrives meanwhile
            // lands either in this batch or in the next one and is not dropped.
            dueActions = new List<Action>(cameActions);
            cameActions.Clear();
        }
    }

    private void HandOn(Action action)
    {
        lock (cameActions)
        {
            cameActions.Add(action);
        }
    }

    public void LoadRewardAd()
    {
        rewardAd.LoadAd(new AdRequest.Builder().Build(), rewardAdUnitId);
    }

    public void ShowRewardAd()
    {
        // Without a loaded ad the call does nothing.
        if (rewardAd.IsLoaded())
        {
            rewardAd.Show();
        }
    }
}
