/*
 * Runs an online leaderboard in the Firebase Realtime Database: each player is one child of the
 * DBName node, keyed by a stored player ID and holding a name and score. Start uploads the local
 * best score for a returning player, or opens the name panel for a new one. It then fills the
 * top-ten rows once and subscribes two ValueChanged handlers. HandleValueChanged redraws and tints
 * the top ten on every change, and UpdateUserPosition ranks the local player against all entries.
 * OnDestroy detaches both handlers, and onGetNameOk registers a new player under a freshly pushed
 * key.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using System.Collections.Generic;
using System.Linq;

public class HTLeaderBoard : MonoBehaviour {
    
    private static string STR_PLAYER_ID = "PLAYER_ID";
    private static string STR_PLAYER_NAME = "PLAYER_NAME";

    /// <summary>
    /// Empty until the player registers; HandleValueChanged compares it to snapshot keys to find
    /// the player's own row, and UpdateUserPosition reopens the name panel while it is empty.
    /// </summary>
    private string playerID;
    DatabaseReference reference; 

    private string DBServer = "https://twistball-scores.example/";
   
    /// <summary>
    /// Database node that holds one child per player, read back with a "name" string and a "score"
    /// number.
    /// </summary>
    private string DBName = "TwistBall";

    public GameObject GetNamePanel;
    public  InputField inputName;
    public Button btnGetNameOk;
    public Button btnGetNameCancel;

    public Button btnClose;  

    public LeaderItem itemMe;
    public Transform LeaderBoardTransform;
    public GameObject LeaderItemPrefab;
    /// <summary>
    /// Rows are filled in rank order, so index j - 1 holds rank j; rows beyond the returned entries
    /// keep whatever they showed before.
    /// </summary>
    public LeaderItem[] leaderItems;

    public Text OutText;
    void Start()
    {
        // The editor URL is set before RootReference is read, so the reference points at this
        // database.
        FirebaseApp.DefaultInstance.SetEditorDatabaseUrl(DBServer);
        reference = FirebaseDatabase.DefaultInstance.RootReference;

        itemMe.gameObject.SetActive(false);

        // An empty stored ID marks a player who has not registered yet.
        playerID = HTSecuredPlayerPrefs.GetString(STR_PLAYER_ID);

        if (playerID.Equals(string.Empty))
        {   
            // Only Cancel is wired here; UpdateUserPosition attaches the OK listener when it finds
            // no player ID.
            btnGetNameCancel.onClick.AddListener(onGetNameCancel);
            GetNamePanel.SetActive(true);  
        }
        else
        {
            string pName = HTSecuredPlayerPrefs.GetString(STR_PLAYER_NAME);
           
            int iscore = PlayerPrefs.GetInt("BEST_SCORE");

            User u = new User(pName, iscore);
            Dictionary<string, System.Object> userValues = u.ToDictionary();
            Dictionary<string, System.Object> childUpdates = new Dictionary<string, System.Object>();
            // Writing the whole user dictionary at "/TwistBall/<id>" overwrites that player's name
            // and score with the local values on every launch.
            childUpdates["/" + DBName + "/" + playerID] = userValues;
            reference.UpdateChildrenAsync(childUpdates);

            // The 999 rank is provisional; UpdateUserPosition replaces it with the computed rank
            // or hides the row.
            itemMe.Set(999, pName, iscore);
            itemMe.gameObject.SetActive(true);
        }

        // OrderByChild plus LimitToLast(10) selects the ten highest scores, but the snapshot value
        // comes back as an unordered dictionary, so the LINQ query below sorts it again, highest
        // first.
        FirebaseDatabase.DefaultInstance.GetReference(DBName).OrderByChild("score").LimitToLast(10).GetValueAsync().ContinueWithOnMainThread(task => {
            if (task.IsFaulted)
            {
                Debug.LogError(task.Exception.Message);
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                // An empty node yields a null value, which becomes an empty dictionary, so no rows
                // change.
                var allData = snapshot.Value as Dictionary<string, object> ?? new Dictionary<string, object>();
                var dicSortedByScore = from pair in allData orderby ((Dictionary<string, object>)pair.Value)["score"] descending select pair;

                int j = 0;
                foreach (var pair in dicSortedByScore)
                {
                    Debug.Log(pair.Key);
                    Dictionary<string, System.Object> user = pair.Value as Dictionary<string, System.Object>;
                                        
                    j++;
                    // The score is read as a long, the type these database numbers arrive as here;
                    // j is the 1-based rank.
                    leaderItems[j - 1].Set(j, (string)user["name"], (long)user["score"]);
                    leaderItems[j - 1].gameObject.SetActive(true);
                }
            }
        });

        // This handler runs for the initial data and again on every change within the top ten.
        FirebaseDatabase.DefaultInstance
          .GetReference(DBName).OrderByChild("score").LimitToLast(10).ValueChanged += HandleValueChanged;

        Debug.Log("Hey yo!");
        // This listener covers the whole node, so the player's rank can be computed against every
        // entry and not just the top ten.
        FirebaseDatabase.DefaultInstance
           .GetReference(DBName).ValueChanged
       += UpdateUserPosition;

        btnClose.onClick.AddListener(onBtnClose);
    }

    void OnDestroy()
    {
        FirebaseDatabase.DefaultInstance.GetReference(DBName).OrderByChild("score").LimitToLast(10).ValueChanged -= HandleValueChanged;
        FirebaseDatabase.DefaultInstance.GetReference(DBName).ValueChanged -= UpdateUserPosition;
    }

    void onBtnClose()
    {
        SoundManager.SharedInstance.PlaySoundButton();
        gameObject.SetActive(false);
    }

    public void onGetNameOk()
    {
        Debug.Log("OK pressed");
        SoundManager.SharedInstance.PlaySoundButton();
        GetNamePanel.SetActive(false);
        string nameP = inputName.text;
        // An empty input is stored as "no name".
        if (nameP.Equals(string.Empty)) nameP = "no name";

        // Push().Key only generates a new unique child key without writing anything; the
        // UpdateChildrenAsync below creates the entry.
        string userId = reference.Child(DBName).Push().Key;
        // Setting playerID here lets later ValueChanged events highlight this row and stops
        // UpdateUserPosition from reopening the name panel.
        playerID = userId;
        HTSecuredPlayerPrefs.SetString(STR_PLAYER_ID, userId);
        HTSecuredPlayerPrefs.SetString(STR_PLAYER_NAME, nameP);

        int iscore = PlayerPrefs.GetInt("BEST_SCORE");

        User user = new User(nameP, iscore);
        Dictionary<string, System.Object> userValues = user.ToDictionary();
        Dictionary<string, System.Object> childUpdates = new Dictionary<string, System.Object>();

        childUpdates["/" + DBName + "/" + userId] = userValues;
        reference.UpdateChildrenAsync(childUpdates);
    }

    public void onGetNameCancel()
    {
        SoundManager.SharedInstance.PlaySoundButton();
        GetNamePanel.SetActive(false);
    }

    void HandleValueChanged(object sender, ValueChangedEventArgs args)
    {        
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }

        DataSnapshot snapshot = args.Snapshot;
        
        var allData = snapshot.Value as Dictionary<string, object> ?? new Dictionary<string, object>();

        var dicSortedByScore = from pair in allData orderby ((Dictionary<string, object>)pair.Value)["score"] descending select pair;

        int j = 0;
        foreach (var pair in dicSortedByScore)
        {
            Debug.Log(pair.Key);
            Dictionary<string, System.Object> user = pair.Value as Dictionary<string, System.Object>;

            j++;
            leaderItems[j - 1].Set(j, (string)user["name"], (long)user["score"]);
            leaderItems[j - 1].gameObject.SetActive(true);
            // The tint is reassigned on each pass because rows are reused between updates.
            if (pair.Key.Equals(playerID))
            {
                leaderItems[j - 1].gameObject.GetComponent<Image>().color = new Color(0, 1, 0.3372549f, 1);
            }
            else
            {
                leaderItems[j - 1].gameObject.GetComponent<Image>().color = new Color(0, 0.5019608f, 1, 1);
            }
        }
    }

    void UpdateUserPosition(object sender, ValueChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }

        DataSnapshot snapshot = args.Snapshot;

        var allData = snapshot.Value as Dictionary<string, object> ?? new Dictionary<string, object>();


        // The rank is the count of entries whose score is at least the local best, ties and the
        // player's own entry included. With scores 50, 40 and 30 and a best of 40, j is 2.
        int currentScore = PlayerPrefs.GetInt("BEST_SCORE");
        int j = 0;
        foreach (var pair in allData)
        {
            Debug.Log(pair.Key);
            Dictionary<string, System.Object> user = pair.Value as Dictionary<string, System.Object>;
            if ((long)user["score"] >= currentScore)
            {
                j++;

            }
        }

        string PlayerName = HTSecuredPlayerPrefs.GetString(STR_PLAYER_NAME);
        if (playerID.Equals(string.Empty))
        {
            // Listeners are removed before being added, so repeated events do not stack duplicate
            // handlers.
            btnGetNameOk.onClick.RemoveListener(onGetNameOk);
            btnGetNameOk.onClick.AddListener(onGetNameOk);
            btnGetNameCancel.onClick.RemoveListener(onGetNameCancel);
            btnGetNameCancel.onClick.AddListener(onGetNameCancel);
           
            GetNamePanel.SetActive(true);

        }        

        // The separate own-row item appears only when the rank falls outside the ten rows already
        // listed.
        if (j > 10)
        {
            itemMe.Set(j, PlayerName, currentScore);
            itemMe.gameObject.SetActive(true);
        }
        else
        {
            itemMe.gameObject.SetActive(false);
        }

    }


 
}
