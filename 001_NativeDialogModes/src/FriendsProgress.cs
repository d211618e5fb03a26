/*
 * Static store for the friend data FaceParseConnection loads. It holds the full Facebook friend
 * list and, for friends with per-level scores, a map from progress value to the friends at that
 * value. Both collections are created on first read and shared by every caller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class FriendsProgress
{
    private static List<FriendData> _facebookFriends;
    private static Dictionary<int, List<FriendData>> _friendsPerLevel;

    public struct GetFriendParam
    {
        public string firstName;
        public string id;  
        public override string ToString ()
        {
            return string.Format ("[GetFriendParam] (firstName=\"{0}\", id=\"{1}\")", firstName, id);
        }
    }
    /// <summary>
    /// Incremented once for each Progress record that FaceParseConnection matches to a friend.
    /// </summary>
    public static int friendsCount;

    /// <summary>
    /// For example, an id that no friend has, together with firstName X, returns the first friend
    /// named X, or null if there is none.
    /// </summary>
    public static FriendData GetFriend(GetFriendParam param)
    {
        // Matches by id first, and falls back to first name only when no friend has the id.
        var byId = facebookFriends.Where(item => item.id == param.id);
        return byId.Any() ? byId.FirstOrDefault() : facebookFriends.Where(item => item.firstName == param.firstName).FirstOrDefault();
    }
    
    public static List<FriendData> facebookFriends
    {
        get
        {
            if (_facebookFriends == null)
            {
                _facebookFriends = new List<FriendData> ();
            }
            return _facebookFriends;
        }
        set
        {
            _facebookFriends = value;
        }
    }
    
    
    
    /// <summary>
    /// The getter returns a read-only reference; FaceParseConnection clears and refills the map on
    /// each friend load.
    /// </summary>
    public static Dictionary<int, List<FriendData>> friendsPerLevel
    {
        get
        {
            if(_friendsPerLevel == null)
            {
                _friendsPerLevel = new Dictionary<int, List<FriendData>>();
            }
            return _friendsPerLevel;
        }
    }

}
