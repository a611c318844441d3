/*
 * Holds a player's name and score and converts them to a string-keyed dictionary with the keys
 * "name" and "score".
 */
using System.Collections.Generic;

public class User  {

    public string username;
    public long score;

    public User(){}

    public User(string username, long score)
    {
        this.username = username;
        this.score = score;
    }

    public Dictionary<string, object> ToDictionary()
    {
        return (new Dictionary<string, object>()
        {
            {"name", username},
            {"score", score}
        });
    }
}
