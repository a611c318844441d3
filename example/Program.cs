// The host's part, which Unity plays in the game: the scene that the game's scene file would hold,
// the frames, the input (a line a frame) and the screen (each active Text, and each active button as [NAME]).
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Database;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Scene
{
    /// <summary>
    /// Static, so that a new Scene destroys every root of the previous one, children included,
    /// before it builds its own.
    /// </summary>
    private static readonly List<GameObject> roots = new List<GameObject>();

    public SoundManager sound;
    public HTIAP shop;
    public HTAds ads;
    public VideoRewardController videoReward;
    public HTLeaderBoard board;

    public Scene()
    {
        foreach (GameObject root in roots) Object.Destroy(root);
        roots.Clear();

        // The popup is made inactive only after AddComponent has run its Awake; the Text and
        // Button children added next stay hidden with it.
        ALTPopUp popUp = Add<ALTPopUp>("PopUp", null);
        popUp.gameObject.SetActive(false);
        popUp.textTitle = Add<Text>("Title", popUp.gameObject);
        popUp.textContent = Add<Text>("Content", popUp.gameObject);
        popUp.btnYes = Add<Button>("Yes", popUp.gameObject);
        popUp.btnNo = Add<Button>("No", popUp.gameObject);
        popUp.btnCancel = Add<Button>("Cancel", popUp.gameObject);
        popUp.btnOk = Add<Button>("Ok", popUp.gameObject);
        Add<ALTPopUpManager>("PopUps", null).altPopup = popUp.gameObject;
        Add<TestALTPopUp>("TestPopUp", null);

        // The AudioSource is added first, so it is already on the object when SoundManager's Awake
        // runs inside AddComponent.
        sound = Add<AudioSource>("Sound", null).gameObject.AddComponent<SoundManager>();
        Add<CoinManager>("Coins", null);
        // MenuManager's Start reads CoinManager.Instance, which CoinManager's Awake set on the
        // line above; Start waits for the first frame.
        MenuManager menu = Add<MenuManager>("Menu", null);
        menu.coinText = Add<Text>("CoinText", menu.gameObject);
        ads = Add<HTAds>("Ads", null);
        // Set after HTAds' Awake but before its Start; a test empties it at this point so that the
        // ad fails to load.
        ads.rewardAdUnitId = "stand-in-rewarded-video";
        videoReward = Add<VideoRewardController>("VideoReward", null);
        Button watch = Add<Button>("WatchVideo", null);
        watch.onClick.AddListener(videoReward.WatchVideoReward);
        videoReward.dailyRewardBtn = watch.gameObject;

        Button getMore = Add<Button>("GetMore", null);
        shop = Add<HTIAP>("Shop", null);
        shop.GetMoreButton = getMore;
        shop.CloseButton = Add<Button>("Close", shop.gameObject);
        Button buy = Add<Button>("Buy100", shop.gameObject);
        // The IAPButton adds its own listener in its Start on the first frame, after this one, so
        // a click runs purcharse(100) before the purchase answer.
        buy.onClick.AddListener(() => shop.purcharse(100));
        IAPButton iap = buy.gameObject.AddComponent<IAPButton>();
        iap.onPurchaseComplete = shop.onPurchaseSuccess;
        iap.onPurchaseFailed = shop.onPurchaseFailed;

        board = Add<HTLeaderBoard>("Board", null);
        // The Leaderboard button activates the board; its behaviours then get Start in the frame
        // of that click.
        board.gameObject.SetActive(false);
        Add<Button>("Leaderboard", null).onClick.AddListener(() => board.gameObject.SetActive(true));
        board.GetNamePanel = Add<Image>("NamePanel", board.gameObject).gameObject;
        board.GetNamePanel.SetActive(false);
        board.inputName = Add<InputField>("Name", board.GetNamePanel);
        board.btnGetNameOk = Add<Button>("NameOk", board.GetNamePanel);
        board.btnGetNameCancel = Add<Button>("NameCancel", board.GetNamePanel);
        board.btnClose = Add<Button>("CloseBoard", board.gameObject);
        // Row parents each row under board.gameObject, so board must be set before this.
        board.itemMe = Row("Me");
        board.leaderItems = Enumerable.Range(1, 10).Select(i => Row("Row" + i)).ToArray();

        // The other players, as the live database holds them.
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.RootReference;
        // DefaultInstance is static, so writing null removes whatever an earlier Scene stored, and
        // each scene starts from the same players.
        reference.UpdateChildrenAsync(new Dictionary<string, object> { { "TwistBall", null } });
        string[] players = { "Ava", "Ben", "Cleo", "Dan", "Eve", "Finn", "Gus", "Hana", "Ivo", "Jun", "Kai", "Lea" };
        for (int i = 0; i < players.Length; i++)
        {
            // Push keys sort in push order; scores are (i + 1) * 100, running from 100 for Ava to
            // 1200 for Lea.
            string key = reference.Child("TwistBall").Push().Key;
            reference.UpdateChildrenAsync(new Dictionary<string, object> { { "/TwistBall/" + key, new User(players[i], (i + 1) * 100).ToDictionary() } });
        }
    }

    /// <summary>
    /// The component takes the object's name, which Frame and Screen match on.
    /// </summary>
    private static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        if (parent == null) roots.Add(go);
        else go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    private LeaderItem Row(string name)
    {
        LeaderItem row = Add<LeaderItem>(name, board.gameObject);
        row.gameObject.AddComponent<Image>();
        row.RankText = Add<Text>("Rank", row.gameObject);
        row.NameText = Add<Text>("PlayerName", row.gameObject);
        row.ScoreText = Add<Text>("Score", row.gameObject);
        row.gameObject.SetActive(false);
        return row;
    }

    // One frame: `press KEY`, `click NAME`, `type NAME TEXT` or an empty line; returns the screen after it.
    public string Frame(string line)
    {
        // Split into at most three parts, so "type Name Ann Lee" keeps the space: words[2] is "Ann
        // Lee".
        string[] words = line.Split(' ', 3);
        string name = words.Length > 1 ? words[1] : null;
        // Only active objects are searched; if a name repeats, the last one added wins.
        Button button = Object.FindObjectsOfType<Button>().LastOrDefault(b => b.name == name);
        InputField field = Object.FindObjectsOfType<InputField>().LastOrDefault(f => f.name == name);
        // Cleared every frame, so a pressed key is down for one frame only.
        Input.keyDown = KeyCode.None;
        // TryParse is case-sensitive here, so "press j" is reported as unusable.
        if (words[0] == "press" && Enum.TryParse(name, out Input.keyDown)) { }
        else if (words[0] == "click" && button != null) button.onClick.Invoke();
        else if (words[0] == "type" && field != null) field.text = words.Length > 2 ? words[2] : string.Empty;
        else if (line.Length > 0) Console.WriteLine("Cannot use: " + line);

        // Input is applied first, so an object that a click activates gets Start and then Update
        // in this same frame.
        MonoBehaviour.RunFrame();
        return Screen();
    }

    // Each active Text and button, those of one parent on one line.
    public string Screen()
    {
        List<string> lines = new List<string>();
        Transform parent = null;
        foreach (Component c in Object.FindObjectsOfType<Component>())
        {
            string item = c is Text ? ((Text)c).text : c is Button ? "[" + c.name + "]" : null;
            if (item == null) continue;
            // Consecutive items with the same parent share a line; roots have a null parent, so
            // adjacent root buttons join, as in "[GetMore] | [Leaderboard]".
            if (lines.Count > 0 && c.transform.parent == parent) lines[lines.Count - 1] += " | " + item;
            else lines.Add(item);
            parent = c.transform.parent;
        }
        return string.Join(Environment.NewLine, lines);
    }
}

public static class Program
{
    public static void Main()
    {
        Scene scene = new Scene();
        // The empty first frame runs every Start and prints the opening screen.
        Console.WriteLine(scene.Frame(string.Empty));
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(scene.Frame(line));
        }
        PlayerPrefs.Save(); // as Unity does when the player quits
    }
}
