/*
 * Holds one Facebook friend: the id and first name from the Graph reply, plus progress, high score
 * and per-level scores filled from Parse for friends who play.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FriendData
{
	public int progress;
    public string firstName;
    public string id;
    public Rect textureRect;
    public UserPictureData pictureData;
    /// <summary>
    /// -1 means no known high score.
    /// </summary>
    public int highScore = -1;
    private List<int> _scores;

    public  bool isRegistered;

    public List<int> scores
    {

        get
        {
            if(_scores == null)
            {

                // On first read, fills the list with 100 entries of -1, meaning no score yet.
                _scores = new List<int> (Enumerable.Repeat(-1, 100));
            }
            return _scores;
        }
        set
        {
            _scores = value;
        }
    }

    public string pictureUrl
    {
        get
        {
            return string.Format ("http://graph.facebook.com/{0}?redirect=false", id);
        }
    }

    public override string ToString ()
    {
        return id;
    }
}
