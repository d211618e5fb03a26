/*
 * Builds and runs the map scene's gift inbox window. CreateScreen turns off the base and Facebook
 * control groups, lays out the window inside a container and slides it in with a tween tagged
 * "GiftScreenTween". It then builds one card per entry in GiftConnection.gifts, or a message when
 * there are none. The close button calls RemoveScreen, which staggers the card removals and slides
 * the container out. RemoveScreenComplete then frees everything, turns the control groups back on
 * and resets the profile image loader. The send button opens a Facebook app request and passes the
 * chosen friend ids to GiftConnection.SendRemoteMultipleGift.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Facebook.MiniJSON;
using System.Collections.Generic;
using Holoville.HOTween.Core;

public class GiftsScreen
{
	private GUIContainer container;
	
	private GUISprite overlay;
	private GUISprite background;
	
	private GUITextObject boxTitle;
	private GUITextObject coinsNumber;
	
	private GUIButton btnClose;
	private GUIButton btnGetAll;
	private GUIButton btnSendGifts;

	private GUIScrollObject cardsScroll;
	
	private GUITextObject noGiftsText;
	
	/// <summary>
	/// Holds one card per GiftConnection.gifts entry, in the same order. It stays null when there
	/// were no gifts, so GetAllClick and RemoveScreen check it before looping.
	/// </summary>
	private GiftCard[] cards;
	
	/// <summary>
	/// Becomes true at the start of CreateScreen and false only at the end of RemoveScreenComplete,
	/// so it stays true while the window slides out.
	/// </summary>
	public bool isOpen { get; private set; }
	
	private MapScene mainScene;
	
	private PopUpWindow popUpWindow;
	
	public GiftsScreen(MapScene scene)
	{
		mainScene = scene;
	}
	
	public void CreateScreen()
	{
		// Turn off the camp area
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE, false);
		// Both groups are turned back on at the end of RemoveScreenComplete, so these two calls
		// must stay paired with those.
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_FACEBOOK_INTERFACE, false);
		
		isOpen = true;
		
		overlay = GUIManager.instance.AddSprite(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2, "black_overlay", new GUIValues( 0, 0, 0, 0 ), new GUIValues( 1, 0, 1, 0 ));
		overlay.ShrinkUV(5);
				
		// Every child added to this container moves with it when its yPercent is tweened to 0 on
		// open and to -1 on close.
		container = GUIManager.instance.AddContainer("GiftsScreen", new GUIValues( 0, 0, 1, 0 ));
		
		background = GUIManager.instance.AddSprite(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2, "upgrades_box", new GUIValues( 0, Screen.width, 0, 0 ) );
		background.drawLayer = 1;
		background.scale = GUIHelpers.instance.innerScale;
		// Centres the box on screen. With a screen width of 1024 and a box width of 600, x = 512 -
		// 300 = 212.
		background.x = Screen.width / 2 - background.width / 2;
		background.y = Screen.height / 2 - background.height / 2;
		
		boxTitle = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_MAP_SCENE_FONT_LAYER2, Glossary.Get( "caixa_presentes" ), new GUIValues(0, Screen.width, 0, 0));
		boxTitle.fontScale = GUIHelpers.instance.innerScale;
		// Right-aligns the title: it ends 50 scaled pixels short of the box's right edge, whatever
		// the text width.
		boxTitle.x = background.x + background.widthTotal - 50f * GUIHelpers.defaultScale - boxTitle.textWidth;
		boxTitle.y = background.y + background.height * 0.085f;
		
		int score = GameCoinsManager.instance.GetTotalCoins();
		
		// ADD SCORE TEXT
		coinsNumber = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_22_MAP_SCENE_FONT_LAYER2, score.ToString("000000"), new GUIValues(0, Screen.width, 0, 0));
		coinsNumber.fontScale = GUIHelpers.instance.innerScale;
		coinsNumber.x = background.x + 65f * GUIHelpers.defaultScale;
		coinsNumber.y = background.y + 30f * GUIHelpers.defaultScale;
		coinsNumber.color = Color.yellow;
		
		// ADD CLOSE BUTTON
		btnClose = GUIManager.instance.AddButton(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2, "close_btn", new GUIValues( 0, Screen.width, 0, 0 ) );
		btnClose.drawLayer = 2;
		btnClose.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_WINDOW_INTERFACE;
		btnClose.scale = GUIHelpers.instance.innerScale;
		// Puts the button across the top-right corner, with 60% of its width inside the box and
		// 40% outside.
		btnClose.x = background.x + background.width - btnClose.width * 0.6f;
		btnClose.y = background.y + background.height * 0.05f - btnClose.height * 0.4f;
		btnClose.AddCallback(CloseClick, GUIEnums.CallbackType.CLICK);
		
		// ADD GET ALL BUTTON
		btnGetAll = GUIManager.instance.AddButton(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2, Glossary.Get("giftsScreen_take_all_button"), new GUIValues( 0, Screen.width, 0, 0 ) );
		btnGetAll.drawLayer = 5;
		btnGetAll.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_WINDOW_INTERFACE;
		btnGetAll.scale = GUIHelpers.instance.innerScale;
		btnGetAll.x = background.x + background.width * 0.1f;
		// Places the button's top 45% inside the box and the rest below its bottom edge. The send
		// button uses the same rule.
		btnGetAll.y = background.y + background.height - btnGetAll.height * 0.45f;
		btnGetAll.AddCallback(GetAllClick, GUIEnums.CallbackType.CLICK);
		
		// ADD SEND GIFTS BUTTON
		btnSendGifts = GUIManager.instance.AddButton(GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2, Glossary.Get("giftsScreen_send_gifts_button"), new GUIValues( 0, Screen.width, 0, 0 ) );
		btnSendGifts.drawLayer = 5;
		btnSendGifts.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_WINDOW_INTERFACE;
		btnSendGifts.scale = GUIHelpers.instance.innerScale;
		btnSendGifts.x = background.x + background.width * 0.65f;
		btnSendGifts.y = background.y + background.height - btnSendGifts.height * 0.45f;
		btnSendGifts.AddCallback(SendGiftsClick, GUIEnums.CallbackType.CLICK);
		
		// ADD CLICK FEEDBACK
		GUIHelpers.instance.AddClickFeedbackToButton(new GUIButton[]{btnClose, btnGetAll, btnSendGifts}, EnumSounds.CLICKIN_RELEASE_MAP);
		
		// ADD CARDS SCROLL
		cardsScroll = GUIManager.instance.AddScrollObject("GiftsCoinsCardsScroll", 
			new GUIValues( 0, background.x + background.width * 0.05f, 0, background.y + 80 * GUIHelpers.defaultScale ), 
			new GUIValues( 0, background.x + background.width * 0.86f, 0, background.y + background.height * 0.515f), 
			true);
		cardsScroll.type = ScrollType.Y;
		cardsScroll.containerLayer = 3;
		
		// The overlay and the scroll are not children of the container, so they do not slide.
		// RemoveScreen removes the overlay and RemoveScreenComplete removes the scroll.
		container.AddChild(background);
		container.AddChild(boxTitle);
		container.AddChild(coinsNumber);
		container.AddChild(btnClose);
		container.AddChild(btnGetAll);
		container.AddChild(btnSendGifts);
		
		SoundObject sound = SoundManager.instance.CreateSound(EnumSounds.BELLS_SCREEN, true);
		sound.Play(0, EaseType.Linear, 0);
		
		// Killing any earlier tween with this id leaves only the new slide-in, and
		// OnGiftDefinitionsReceived looks that tween up by id.
		HOTween.Kill("GiftScreenTween");
		HOTween.To(container, 0.5f, new TweenParms().Prop("yPercent", 0).Ease(EaseType.EaseOutBack).Id("GiftScreenTween"));
		
		// Cards are built straight away from the gifts GiftConnection already holds.
		// OnGiftResponse reaches the same method through MainThread.Call.
		Debug.Log("Gifts Screen Created");
		
		// FIRE EVENT RECEIVE GIFTS SAME AS HANDLER
		OnGiftDefinitionsReceived();
	}
	
	private void OnGiftResponse()
	{
		Debug.Log("Gifts response");
		// Unsubscribes itself before rebuilding, so each subscription triggers at most one
		// rebuild.
		GiftConnection.OnGiftsLoaded -= OnGiftResponse;
		MainThread.Call(OnGiftDefinitionsReceived);
	}
	
	private void OnGiftDefinitionsReceived()
	{
		Debug.Log("Has gift definitionssss");
		int count =  GiftConnection.gifts.Count;
		Debug.Log("giftCount: "+ count);
		// A count of zero skips the cards entirely and shows the "nenhum_gift" text instead,
		// leaving cards null.
		if(count > 0)
		{
			cards = new GiftCard[count];
			
			// Stacks the cards down the scroll with a 10-pixel gap (scaled). With defaultScale 1
			// and 100-pixel cards, they sit at y = 10, 120 and 230.
			float nextY = 10f * GUIHelpers.defaultScale;
			
			for(int i = 0; i < count; i++)
			{
				cards[i] = new GiftCard();
				cards[i].relationObject = GiftConnection.gifts[i];
				cards[i].CreateCard(0, nextY, GiftConnection.gifts[i].type, new Rect(), GiftConnection.gifts[i].fromName, GiftConnection.gifts[i].fromFbId, cardsScroll ,this);
				nextY += cards[i].size.y + 10f * GUIHelpers.defaultScale;
			}
			
			var tweens = HOTween.GetTweensById("GiftScreenTween", false);

			// While the slide-in is still running, the cards open when it completes; if it has
			// already finished, they open now.
			if (tweens.Count > 0) {
				tweens[0].ApplyCallback(CallbackType.OnComplete, OpenCards);
			} else {
				OpenCards();
			}

			
		}
		else
		{
			// ADD NO GIFTS TEXT
			noGiftsText = GUIManager.instance.AddText(GUISheetsEnum.FENNOTRO_KIDS_36_MAP_SCENE_FONT_LAYER2, Glossary.Get("nenhum_gift"), new GUIValues(0, background.x + 50f * GUIHelpers.defaultScale, 0, background.y + 150f * GUIHelpers.defaultScale), GUIHelpers.defaultScale * 2f, new GUIValues(0, background.widthTotal - 100f * GUIHelpers.defaultScale, 0, background.heightTotal - 100f * GUIHelpers.defaultScale), GUIEnums.TextAlign.CENTER);
			container.AddChild(noGiftsText);	
		}
		
	}
	
	private void OpenCards()
	{
		for(int i = 0; i < cards.Length; i++)
		{
			// Staggers each card by 0.05 s per index, so the fourth card (i = 3) starts after 0.15
			// s.
			cards[i].OpenCard(0.05f * i);
		}
	}
	
	private void CloseClick(GUIButton sender, object parameters = null)
	{
		RemoveScreen();
	}
	
	private void AddCoinsClick(GUIButton sender, object parameters = null)
	{
		mainScene.OpenMoreCoinsScreen(UpdateCoins, true);
	}
	
	private void GetAllClick(GUIButton sender, object parameters = null)
	{
		if(cards != null)
		{
			for(int i = 0; i < cards.Length; i++)
			{
				// Skips cards flagged isSendBackGift; every other card takes its gift.
				if(!cards[i].isSendBackGift)
				{
					cards[i].GetGift();
				}
			}
		}
	}
	
	private void SendGiftsClick(GUIButton sender, object parameters = null)
	{
		// Input stays disabled while the dialog is open. SendGiftsClickHandler restores it
		// whichever way the dialog ends.
		GUIManager.instance.SetControlGroupsDisabled();
		
		List<string> ids = new List<string>();
		for( int i = 0, len = FriendsProgress.facebookFriends.Count; i < len; ++i )
		{
			// Only friends marked isRegistered are offered as recipients.
			if(FriendsProgress.facebookFriends[i].isRegistered)
			{
				ids.Add( FriendsProgress.facebookFriends[i].id);
			}
		}
		
		FB.AppRequest(
			Glossary.Get( "te_enviei_um_presente" ),
			ids.ToArray(),
			null, null, 30, string.Empty,
			Glossary.Get( "escolha_amigos_titulo" ),
			SendGiftsClickHandler
		);
		
	}
	
	private void SendGiftsClickHandler(FBResult result = null)
	{
		GUIManager.instance.RestoreControlGroupExclusive();
		
		// A null result is only logged; input has already been restored above.
		if(result == null)
		{
			Debug.Log("Result is null");
		}
		
		if( result != null )
		{
			IDictionary dict = Json.Deserialize( result.Text ) as IDictionary;
			
			// If it was cancelled or an error, access a dictionary value
			// other than designated one and avoid any actions.
			bool cancelled = dict["cancelled"] == null ? false : bool.Parse( dict["cancelled"].ToString() );
			// Missing keys read as null through the non-generic IDictionary indexer. A gift is
			// sent only when the request was not cancelled, has no error and has a "to" list.
			if( !cancelled &&
			   dict["error"] == null &&
			   dict["to"] != null )
			{
				// Expects "to" as an IList<object>. Its entries are copied into an object[] for
				// the request.
				List<object> arr = new List<object>( dict["to"] as IList<object> );
				
				SendRemoteMultipleGiftParameters data = new SendRemoteMultipleGiftParameters();				
				data.toFbIds = arr.ToArray(); // converts the List<object> to object[]

				// Success and failure both end in a popup, and each handler shows it through
				// MainThread.Call.
				data.onPostSuccess += OnSendGiftsSuccess;
				data.onPostError += OnSendGiftsError;
				
				GiftConnection.SendRemoteMultipleGift( data );
			}
		}
	}
	
	private void OnSendGiftsSuccess(string pMessage)
	{
		MainThread.Call(() => ShowPopup(Glossary.Get( "gift_enviado" )));
	}
	
	private void OnSendGiftsError()
	{
		MainThread.Call(() => ShowPopup(Glossary.Get( "gift_enviado_error" )));
	}
	
	private void ShowPopup(string text)
	{
		// Destroys any popup still shown, so a second result replaces the first.
		if(popUpWindow!=null && popUpWindow.created)
		{
			popUpWindow.Destroy();
		}
		
		WindowInfo.OpenIfPossible(()=>
		                          {
			popUpWindow = new PopUpWindow();
			popUpWindow.CreateWindow( text, 2, GUIEnums.TextAlign.CENTER );
			popUpWindow.AddCloseButton();
		}, 2 );
	}
	
	public void UpdateCoins()
	{
		int score = GameCoinsManager.instance.GetTotalCoins();
		// Uses the same six-digit format as CreateScreen. It needs coinsNumber, which exists only
		// between CreateScreen and RemoveScreenComplete.
		coinsNumber.text = score.ToString("000000");
	}
	
	public void RemoveScreen()
	{
		// Unsubscribing here means a late gift load cannot rebuild cards on a closing window.
		GiftConnection.OnGiftsLoaded -= OnGiftResponse;
		
		WindowInfo.RegisterWindowClose( 1 );
		
		// Locks the scroll so the cards cannot be dragged while they are animating out.
		cardsScroll.Locked(true);
		
		SoundObject sound = SoundManager.instance.CreateSound(EnumSounds.WHOOSH, true);
		sound.Play(0, EaseType.Linear, 0);
		
		GUIManager.instance.RemoveSprite(overlay);
		overlay = null;
		
		// Removing the click callbacks first stops a second close, or other clicks, during the
		// exit tween.
		btnClose.RemoveCallback(GUIEnums.CallbackType.CLICK);
		btnGetAll.RemoveCallback(GUIEnums.CallbackType.CLICK);
		btnSendGifts.RemoveCallback(GUIEnums.CallbackType.CLICK);
		
		GUIHelpers.instance.RemoveClickFeedbackFromButton(new GUIButton[]{btnClose, btnGetAll, btnSendGifts});
		
		int delayCounter = 0;
		
		if(cards != null)
		{
			delayCounter = cards.Length;
			for(int i = 0; i < cards.Length; i++)
			{
				cards[i].RemoveCard(0.05f * i);
			}
		}
		
		// Delays the slide-out by 0.05 s per card. With 8 cards it starts at 0.4 s, after the last
		// card's removal has begun at 0.35 s.
		HOTween.To(container, 0.5f, new TweenParms().Prop("yPercent", -1).Ease(EaseType.EaseInBack).OnComplete(RemoveScreenComplete).Delay(0.05f * delayCounter));
	}
	
	private void RemoveScreenComplete()
	{
		GUIHelpers.instance.RemoveClickFeedbackFromButton(new GUIButton[]{btnClose, btnGetAll, btnSendGifts});
		
		// Stops any tween still running on the container before it is removed.
		HOTween.Kill(container);
		GUIManager.instance.RemoveContainer(container);
		
		container = null;

		background = null;
		boxTitle = null;
		coinsNumber = null;
		btnClose = null;
		btnGetAll = null;
		btnSendGifts = null;
		noGiftsText = null;
		
		// The scroll is removed on its own because it was never added to the container.
		GUIManager.instance.RemoveScrollObject(cardsScroll);
		
		if(cards != null)
		{
			for(int i = 0; i < cards.Length; i++)
			{
				cards[i].DestroyMe();
				cards[i] = null;
			}
		}
		cards = null;
		
		isOpen = false;
		
		// Release the slide again. Restore the active state of the GUIobjects
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE, true);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_FACEBOOK_INTERFACE, true);
		
		// Clears the profile image atlas used for the gift card pictures before the window can be
		// opened again.
		MapSceneGiftProfilImageLoader.instance.ResetInfos();
	}
}
