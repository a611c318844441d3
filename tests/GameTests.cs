/*
 * Drives the example's Scene by sending input lines through Frame. Results are read from the
 * rendered screen, the console output captured in output, PlayerPrefs and the TwistBall node.
 * Tests must run one at a time because the scene roots, the component list, PlayerPrefs, the
 * database and Console are static and shared by every test. Sounds picks out the clip names that
 * AudioSource logs, and Players reads the stored players by key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Firebase.Database;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene, fresh and with empty PlayerPrefs, through its input lines.
public class GameTests
{
    private readonly StringWriter output = new StringWriter();
    private Scene scene;

    public GameTests()
    {
        // Console is redirected before the scene is built, so every line logged from the first
        // Awake onward lands in output.
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        NewScene();
    }

    private void NewScene()
    {
        scene = new Scene();
        // The first, empty frame runs every Start, as the example's Main does.
        scene.Frame(string.Empty);
    }

    private string Play(params string[] lines)
    {
        string screen = null;
        foreach (string line in lines) screen = scene.Frame(line);
        return screen;
    }

    private string[] Sounds()
    {
        // 18 is the length of "AudioSource plays ", so what remains is the clip name.
        return output.ToString().Split('\n').Where(l => l.StartsWith("AudioSource plays ")).Select(l => l.Substring(18)).ToArray();
    }

    private Dictionary<string, object> Players()
    {
        return (Dictionary<string, object>)FirebaseDatabase.DefaultInstance.GetReference("TwistBall").GetValueAsync().Result.Value;
    }

    [Fact]
    public void TestKeysOpenTheThreeKindsOfPopUp()
    {
        Assert.EndsWith("Hello | Hello from yes no cancel | [Yes] | [No] | [Cancel]", Play("press J"));
        Assert.EndsWith("Hello | Hello from yes no | [Yes] | [No]", Play("press K"));
        Assert.EndsWith("Hello | Hello from Ok | [Ok]", Play("press L"));
    }

    [Fact]
    public void PopUpsStackAndEachClickShowsTheOneBeneath()
    {
        // Three popups are open, but only one line starts with Hello: only the top popup shows,
        // and each click reveals the one beneath it.
        Assert.Single(Play("press J", "press K", "press L").Split('\n'), l => l.StartsWith("Hello"));
        Assert.EndsWith("Hello from yes no | [Yes] | [No]", Play("click Ok"));
        Assert.EndsWith("Hello from yes no cancel | [Yes] | [No] | [Cancel]", Play("click No"));
        Assert.DoesNotContain("Hello", Play("click Cancel"));
        Assert.Contains("Btn ok!\nBtn no!\nBtn cancel!\n", output.ToString());
    }

    [Fact]
    public void SoundsPlayTheirClipsUntilMuted()
    {
        // The second pass runs after setMuted(true) and adds nothing, so the five calls of the
        // first pass give every clip; playSound("win") plays the same clip as playWin.
        for (int i = 0; i < 2; i++)
        {
            scene.sound.PlaySoundButton();
            scene.sound.playStopScroll();
            scene.sound.playShake();
            scene.sound.playWin();
            scene.sound.playSound("win");
            scene.sound.setMuted(true);
        }
        Assert.Equal(new[] { "SFX/btn", "SFX/open-lixi", "SFX/shake", "SFX/win", "SFX/win" }, Sounds());
    }

    [Fact]
    public void GetMoreOpensTheShopAndCloseHidesIt()
    {
        // Opening the shop hides GetMore, and each of the two clicks plays the button sound.
        string screen = Play("click GetMore");
        Assert.Contains("[Close] | [Buy100]", screen);
        Assert.DoesNotContain("[GetMore]", screen);
        screen = Play("click Close");
        Assert.DoesNotContain("[Close]", screen);
        Assert.Contains("[GetMore]", screen);
        Assert.Equal(new[] { "SFX/btn", "SFX/btn" }, Sounds());
    }

    [Fact]
    public void BuyingIsAnsweredUnpaidAndOnlyASuccessAddsCoins()
    {
        // The click runs purcharse(100) and then the IAPButton's failure answer, which shows the
        // Failed popup; no coins are added.
        Assert.EndsWith("Failed | Purchase Failed | [Ok]", Play("click GetMore", "click Buy100"));
        Assert.DoesNotContain("Failed", Play("click Ok"));
        Assert.Equal(0, CoinManager.Instance.GetCoins());
        Assert.Equal(3, Sounds().Length);

        // Called directly because no click yields a success: the amount given to purcharse is what
        // the later success credits.
        scene.shop.purcharse(100);
        scene.shop.onPurchaseSuccess(null);
        Assert.EndsWith("Success | Purchase Successed | [Ok]", scene.Screen());
        Assert.Equal(100, CoinManager.Instance.GetCoins());
    }

    [Fact]
    public void WatchingTheVideoRewardsCoins()
    {
        Assert.EndsWith("Free Coins! | What video for free coins! | [Yes] | [No]", Play("click WatchVideo"));
        Assert.DoesNotContain("Free Coins!", Play("click No"));
        // The reward event goes through the HTAds queue: it is queued during the click frame,
        // taken in that frame's Update and run in the next frame, so right after Yes the screen
        // still shows 0 coins and no popup.
        Assert.Equal("0\n[GetMore] | [Leaderboard]", Play("click WatchVideo", "click Yes"));
        // The time until the next reward is just under six hours.
        Assert.InRange(scene.videoReward.TimeUntilReward, TimeSpan.FromHours(5.9), TimeSpan.FromHours(6));
        Assert.EndsWith("Congratulations! | You have received: \n30coins | [Ok]", Play(string.Empty));
        Assert.Equal("30\n[GetMore] | [Leaderboard]", Play("click Ok"));
        Assert.Equal(30, CoinManager.Instance.GetCoins());
    }

    [Fact]
    public void WatchButtonStaysHiddenWhenTheAdFailsToLoad()
    {
        scene = new Scene();
        // The id is emptied before the first frame, so the ad load fails; the three frames let the
        // queued failure be handed on.
        scene.ads.rewardAdUnitId = string.Empty;
        Play(string.Empty, string.Empty, string.Empty);
        scene.videoReward.showWatchForCoin(false);
        scene.videoReward.showWatchForCoin(true);
        Assert.DoesNotContain("[WatchVideo]", scene.Screen());

        int[] rewards = Enumerable.Range(0, 500).Select(i => scene.videoReward.GetRandomReward()).ToArray();
        Assert.Equal(20, rewards.Min());
        Assert.Equal(50, rewards.Max());
    }

    [Fact]
    public void NameEntryRegistersThePlayerWithTheBestScore()
    {
        // Cancelling with no best score stored registers nothing: no id is saved, and the twelve
        // seeded players remain.
        Assert.DoesNotContain("[NameOk]", Play("click Leaderboard", "click NameCancel"));
        Assert.Equal(string.Empty, HTSecuredPlayerPrefs.GetString("PLAYER_ID"));
        Assert.Equal(12, Players().Count);

        PlayerPrefs.SetInt("BEST_SCORE", 250);
        NewScene();
        Assert.Contains("[NameOk] | [NameCancel]", Play("click Leaderboard"));
        string other = Players().Keys.First();
        // Another player's score is written twice while the name panel is open, which raises any
        // listener on TwistBall.
        for (int i = 0; i < 2; i++) FirebaseDatabase.DefaultInstance.GetReference("TwistBall/" + other).UpdateChildrenAsync(new Dictionary<string, object> { { "score", 150 + i } });
        Assert.DoesNotContain("[NameOk]", Play("type Name Ann", "click NameOk"));
        Assert.Equal(13, Players().Count);
        Dictionary<string, object> ann = (Dictionary<string, object>)Players()[HTSecuredPlayerPrefs.GetString("PLAYER_ID")];
        // The score is the stored best score, read back as a long because the database stores
        // whole numbers that way.
        Assert.Equal(new Dictionary<string, object> { { "name", "Ann" }, { "score", 250L } }, ann);
        Assert.Equal("Ann", HTSecuredPlayerPrefs.GetString("PLAYER_NAME"));
        Assert.DoesNotContain("Ann", PlayerPrefs.GetString("PLAYER_NAME"));

        PlayerPrefs.DeleteAll();
        NewScene();
        // The database is cleared after the scene is built, so the blank name registers as "no
        // name" with score 0 and ranks first.
        FirebaseDatabase.DefaultInstance.RootReference.UpdateChildrenAsync(new Dictionary<string, object> { { "TwistBall", null } });
        Assert.Contains("1 | no name | 0", Play("click Leaderboard", "click NameOk"));
        Assert.Equal("no name", ((Dictionary<string, object>)Players()[HTSecuredPlayerPrefs.GetString("PLAYER_ID")])["name"]);
    }

    [Fact]
    public void TopTenShowsTheBestScoresAndMarksTheOwnRow()
    {
        PlayerPrefs.SetInt("BEST_SCORE", 1050);
        Assert.Contains("1 | Lea | 1200\n2 | Kai | 1100\n3 | Jun | 1000", Play("click Leaderboard"));
        string screen = Play("type Name Ann", "click NameOk");
        // Ann's 1050 falls between Kai's 1100 and Jun's 1000; the top ten then end at Dan's 400,
        // which pushes Cleo's 300 out.
        Assert.Contains("2 | Kai | 1100\n3 | Ann | 1050\n4 | Jun | 1000", screen);
        Assert.Contains("10 | Dan | 400", screen);
        Assert.DoesNotContain("Cleo", screen);
        // Because Ann is in the top ten, the separate own row stays hidden, and her row, the
        // third, is green while the others are blue.
        Assert.False(scene.board.itemMe.gameObject.activeSelf);
        Color green = new Color(0, 1, 0.3372549f, 1), blue = new Color(0, 0.5019608f, 1, 1);
        Assert.Equal(new[] { blue, blue, green, blue, blue, blue, blue, blue, blue, blue }, scene.board.leaderItems.Select(i => i.GetComponent<Image>().color));
    }

    [Fact]
    public void OwnRowShowsTheRankBeyondTheTopTenAlsoForAReturningPlayer()
    {
        PlayerPrefs.SetInt("BEST_SCORE", 250);
        // Ten seeded players score above 250 (300 to 1200), so Ann ranks 11th.
        Assert.Contains("11 | Ann | 250", Play("click Leaderboard", "type Name Ann", "click NameOk"));
        string id = HTSecuredPlayerPrefs.GetString("PLAYER_ID");

        PlayerPrefs.SetInt("BEST_SCORE", 150);
        // The new scene reseeds the database, yet the board writes the returning player's best of
        // 150 under the saved id without asking for a name; eleven players score above her, so she
        // ranks 12th.
        NewScene();
        string screen = Play("click Leaderboard");
        Assert.Equal(150L, ((Dictionary<string, object>)Players()[id])["score"]);
        Assert.Contains("12 | Ann | 150", screen);
        Assert.DoesNotContain("[NameOk]", screen);
    }

    [Fact]
    public void CloseBoardHidesTheBoard()
    {
        Assert.Contains("[CloseBoard]", Play("click Leaderboard"));
        string screen = Play("click CloseBoard");
        Assert.DoesNotContain("[CloseBoard]", screen);
        Assert.DoesNotContain("1 | Lea | 1200", screen);
    }
}
