/*
 * Fills one leaderboard row's three text fields from a rank, a name and a score.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderItem : MonoBehaviour {

    public Text RankText;
    public Text NameText;
    public Text ScoreText;

    public void Set(int rank, string name, long score)
    {
        RankText.text = string.Empty + rank;
        NameText.text = name;
        ScoreText.text = string.Empty + score;
    }
}
