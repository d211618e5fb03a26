/*
 * Target ids and result callbacks for GiftConnection.SendRemoteMultipleGift.
 */
using System;

public class SendRemoteMultipleGiftParameters
{
	public Action<string> onPostSuccess;
	public Action onPostError;
	
	public object[] toFbIds;
}
