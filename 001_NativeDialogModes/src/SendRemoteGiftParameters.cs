/*
 * Target Facebook id and result callbacks for GiftConnection.SendRemoteGift.
 */
using System;

public class SendRemoteGiftParameters
{
	public Action<bool> onPostSuccess;
	public Action onPostError;

	public string toFbId;
}
