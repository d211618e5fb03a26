/*
 * Keeps the signed-in player's unused gifts and sends gifts to friends through Parse cloud
 * functions. GetRemoteGifts queries the GiftRelation rows addressed to the current user and not
 * yet used, with their Gift and From objects included. giftsResult turns each complete row into a
 * GiftObjectData in the static gifts list. isDownloading and hasGifts stop a second download while
 * one runs or after one has succeeded. OnGiftsLoaded and OnGiftsChanged are raised through
 * MainThread.Call.
 */
using System;
using System.Collections.Generic;
using Parse;
using UnityEngine;

public class GiftConnection
{
    public delegate void GiftResponse ();

	public static event GiftResponse OnGiftsLoaded = delegate {};

	public static event GiftResponse OnGiftsChanged = delegate {};
    
	/// <summary>
	/// Null until GetRemoteGifts or giftsResult first sets it.
	/// </summary>
	public static List<GiftObjectData> gifts
    {
        get;
        private set;
    }
    
	public static bool isDownloading
    {
        get;
        private set;
    }

    public static bool hasGifts
    {
        get;
        private set;
    }
     
	/// <summary>
	/// Removes the gift from the local list only; this method does not touch the GiftRelation row
	/// on Parse.
	/// </summary>
	public static void UseGift (GiftObjectData gift)
	{
		if (gifts.Contains (gift))
		{
			
			gifts.Remove (gift);
			MainThread.Call( () => OnGiftsChanged());
		}
        else
        {
            Debug.LogWarning("Tentou usar um gift que nao estava na lista");
        }
	}
    
    public static void GetRemoteGifts ()
    {
        // Gifts belong to the signed-in user: without one there are none, and the list of an
        // account that logged out is dropped.
        if (ParseUser.CurrentUser == null)
        {
            gifts = new List<GiftObjectData> ();
            hasGifts = false;
            return;
        }

        // A download that is running or already finished is not repeated; only the no-user path
        // above resets hasGifts.
        if (isDownloading || hasGifts)
		return;

        isDownloading = true;
        hasGifts = false;
        
        Debug.Log ("Getting Gifts");

        // Include makes Gift and From arrive as fetched objects, so giftsResult can read their
        // fields.
        var queryGifts = ParseObject.GetQuery("GiftRelation")
            .WhereEqualTo("To", ParseUser.CurrentUser)
            .WhereEqualTo("Used", false)
            .Include("Gift")
            .Include("From");

        FaceParseConnection.instance.ParseRequest(queryGifts, giftsResult);

    }
    /// <summary>
    /// Calls SendGiftsV2 with one Facebook id and passes the reply's sent flag to onPostSuccess.
    /// Neither callback goes through MainThread.Call.
    /// </summary>
    public static void SendRemoteGift (SendRemoteGiftParameters parameters)
	{
		IDictionary<string, object> param = new Dictionary<string, object> ();
		param ["fbId"] = parameters.toFbId;

		ParseCloud.CallFunctionAsync<IDictionary<string, object>>("SendGiftsV2", param)
			.ContinueWith(obj => 
			              {					
							if (obj.IsFaulted || obj.IsCanceled)
							{
                                parameters.onPostError();
							}
							else
							{
								var result = obj.Result;

								bool sent = (bool) result ["sent"];

                                parameters.onPostSuccess(sent);
							}
     		});
	}
	/// <summary>
	/// Sends gifts to several ids in one call and turns the reply's three counts into a three-line
	/// summary for onPostSuccess.
	/// </summary>
	public static void SendRemoteMultipleGift (SendRemoteMultipleGiftParameters parameters)
	{
		IDictionary<string, object> param = new Dictionary<string, object> ();
		param ["ids"] = parameters.toFbIds;

		ParseCloud.CallFunctionAsync<IDictionary<string, object>>("SendGiftToAllTheseGuysV2", param)
			.ContinueWith(obj =>  {
								if (obj.IsCanceled || obj.IsFaulted)
								{
									Debug.Log("Remote error. Check parse for details. https://parse.com/apps/YOUR_APP_NAME/cloud_code/log");
									parameters.onPostError();
								}
								else
								{
									var result = obj.Result;

									// ToString followed by int.Parse accepts whatever numeric type
									// the reply decoded to.
									int successCount = int.Parse(result["successCount"].ToString());
									int onCooldownCount = int.Parse(result["onCooldownCount"].ToString());
									int errorCount = int.Parse(result["errorCount"].ToString());

									string msg = string.Empty;
									msg = successCount + " presentes enviados.\n";
									msg += onCooldownCount + " presentes nÃ£o enviados, pois os jogadores jÃ¡ receberam gift na Ãºltima hora.\n";
									msg += errorCount + " presentes deram problema na hora de enviar.\n";
									
									Debug.Log (msg);

									parameters.onPostSuccess(msg);
								}
							});
	}

    /// <summary>
    /// One usable gift: its sender, its type, and the GiftRelation row it came from.
    /// </summary>
    public class GiftObjectData
    {
        public string fromName;
        public string fromFbId;
        public string giftName;
        public GiftType type;

        public ParseObject giftRelation;
    }
    
	/// <summary>
	/// A null response means the query failed, and it only clears isDownloading, so the next
	/// GetRemoteGifts retries. Otherwise the list is rebuilt in place, and rows without a sender, a
	/// gift, a sender name or an fbid are skipped.
	/// </summary>
	private static void giftsResult (List<ParseObject> response)
    {
        if (response == null)
        {
            isDownloading = false;
            return;
        }

        if (gifts == null)
            gifts = new List<GiftObjectData> ();
        else
            gifts.Clear ();

        ParseUser user = null;
        ParseObject gift = null;
        string fromName, fromfbId, name;
        int indexGift;
        GiftType giftType;

        foreach (var p in response)
		{
			
            GiftObjectData data = new GiftObjectData();
            
			p.TryGetValue ("From", out user);
            if (user == null)
			{
				
				continue;
			}
			
			p.TryGetValue ("Gift", out gift);
            if (gift == null)
            {
                continue;
            }
			
			user.TryGetValue ("Name", out fromName);
            if (string.IsNullOrEmpty(fromName))
            {
                continue;
            }

			user.TryGetValue ("fbid", out fromfbId);
            if (string.IsNullOrEmpty(fromfbId))
            {
				
                continue;
            }
			
			user.TryGetValue ("Name", out name);
            if (string.IsNullOrEmpty(name))
            {
                continue;
            }

			gift.TryGetValue ("Index", out indexGift);
			// The gift's numeric Index is cast straight to GiftType.
			giftType = (GiftType)indexGift;
            
            data.fromName = fromName;
            data.fromFbId = fromfbId;
            data.giftName = name;
			data.type = giftType;

            data.giftRelation = p;
            
            gifts.Add (data);
		}
		
        isDownloading = false;
        // hasGifts becomes true even when every row was skipped, so an empty result still blocks
        // later downloads.
        hasGifts = true;

        MainThread.Call(() => OnGiftsLoaded());

    }
	private static void OnGiftsLoadedAction()
    {
        OnGiftsLoaded();
    }
}
