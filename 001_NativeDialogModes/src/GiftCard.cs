/*
 * Builds one gift row inside a GUIScrollObject and takes it through claiming a gift and sending
 * one back. CreateCard adds a box button, a gift icon, text and a Facebook profile face, leaving
 * them at zero scale until OpenCard tweens them in; RemoveCard tweens them out and clears
 * isCreated. Clicking the box marks the Parse gift relation as used and saves it asynchronously.
 * On success the reward is granted and the box becomes a send-back button that calls
 * GiftConnection.SendRemoteGift. Background results reach the main thread through MainThread.Call,
 * and the claim and send handlers touch the card's widgets only while isCreated is true.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class GiftCard {
    
    private GUIButton background;
    private GUISprite faceSprite;
    private GUISprite giftIcon;
    private GUITextObject cardText;
    /// <summary>
    /// Recipient of the send-back, and the key for looking up this friend's face UVs.
    /// </summary>
    private string fbid;
    private GUIScrollObject scrollContainer;


    /// <summary>
    /// Parse-backed gift record: GetGift marks it used and ChangeToSendGiftButton reads the gift
    /// type from it, so it must be assigned before the card is clicked or GetGift is called.
    /// </summary>
    public GiftConnection.GiftObjectData relationObject;

    public Vector2 size;
    /// <summary>
    /// True from the end of CreateCard until RemoveCard; the async handlers update widgets only
    /// while it is true.
    /// </summary>
    public bool isCreated;
    /// <summary>
    /// Set once the gift has been claimed and rewarded, when the card switches to sending a gift
    /// back.
    /// </summary>
    public bool isSendBackGift;

    private GiftsScreen giftScreen;

    public GiftCard() {}

    public void CreateCard(float x, float y, GiftType pType, Rect pFriendImage, string pFriendName, string pFriendFBId, GUIScrollObject pScrollContainer, GiftsScreen pGiftScreen)
    {
        string giftIconName = string.Empty;

        this.fbid = pFriendFBId;
        this.scrollContainer = pScrollContainer;
        this.giftScreen = pGiftScreen;

        // Each of the six handled types maps to an icon sprite name; any other value leaves the
        // name empty.
        switch (pType) 
        {
            case GiftType.BULLET_TIME:
                giftIconName = "time_gift_icon";
                break;
            case GiftType.CASH:
                giftIconName = "coin_gift_icon";
                break;
            case GiftType.HEADSTART:
                giftIconName = "pinote_gift_icon";
                break;
            case GiftType.LIFE:
                giftIconName = "life_gift_icon";
                break;
            case GiftType.MAGNET:
                giftIconName = "ima_gift_icon";
                break;
            case GiftType.SKATE:
                giftIconName = "skate_gift_icon";
                break;
        }

        //
        //Box
        //
        this.background = GUIManager.instance.AddButton( GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2, 
                                                         "friend_box",
                                                         new GUIValues(0, x, 0, y) );
        this.background.scale = GUIHelpers.defaultScale;
        this.background.drawLayer = 2;   
        this.background.AddCallback(this.OnGiftButtonClick);

        // Measured while the scale is defaultScale, before innerScale is applied, so size records
        // the box at defaultScale.
        this.size = new Vector2(this.background.widthTotal, this.background.heightTotal);
        this.background.scale = GUIHelpers.instance.innerScale;

        //
        //Gift Icon
        //

        this.giftIcon = GUIManager.instance.AddSprite( GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2,
                                                       giftIconName,
                                                       new GUIValues(0, Screen.width, 0, 0) );
        this.giftIcon.drawLayer = 3;
        this.giftIcon.scale = GUIHelpers.instance.innerScale;
        // Right-aligned with 0.2 of the icon's width between the icon and the box's right edge,
        // and vertically centred, using the x and y the box was created at.
        this.giftIcon.x = x + this.background.width - this.giftIcon.width*1.2f;
        this.giftIcon.y = y + this.background.height/2 - this.giftIcon.height/2;


        //
        //SubTitle
        //

        this.cardText = GUIManager.instance.AddText( GUISheetsEnum.FENNOTRO_24_MAP_SCENE_FONT_MASKED_LAYER2,
                                                string.Format(Glossary.Get( "texto_gift"), pFriendName, Glossary.Get(pType.ToString().ToLower())),
                                                     new GUIValues(0, 0, 0,0), GUIHelpers.defaultScale, 
                                                     new GUIValues(0, this.background.width - this.giftIcon.width - 150 * GUIHelpers.defaultScale, 0, this.background.height - 20 * GUIHelpers.defaultScale) );

        this.cardText.x = x + 120 * GUIHelpers.defaultScale;
        this.cardText.y = y + 20 * GUIHelpers.defaultScale;
        //
        //Face
        //

        this.faceSprite = GUIManager.instance.AddSprite( GUISheetsEnum.FACEBOOK_MAPSCENE_GIFT_FACES_MASKED_LAYER2, 
                                                    "icon",
                                            new GUIValues(0, this.background.x + 15 * GUIHelpers.defaultScale, 0, this.background.y + 15 * GUIHelpers.defaultScale) );


        // The face starts as a placeholder sprite; once the loader reports an image, the handler
        // applies this friend's UVs.
        MapSceneGiftProfilImageLoader.instance.LoadFacebookProfileImage(pFriendFBId,true);
        MapSceneGiftProfilImageLoader.instance.OnImageLoaded += this.OnImageLoadedHandler;

        this.scrollContainer.AddChild(background);
        this.scrollContainer.AddChild(giftIcon);
        this.scrollContainer.AddChild(cardText);
        this.scrollContainer.AddChild(faceSprite);

        // Zeroed after adding so the card stays invisible until OpenCard tweens it up; the face
        // sprite is sized by OpenCard instead.
        this.background.scale = 0;
        this.giftIcon.scale = 0;
        this.cardText.fontScale = 0;

        this.isCreated = true;
    }

    private void OnGiftButtonClick(GUIButton sender, object parameters)
    {
        this.GetGift();
    }

    /// <summary>
    /// Can be called without a click: the relation is updated even when isCreated is false, and
    /// only the text and callback changes are skipped. Removing the callback blocks a second claim
    /// while the save is pending.
    /// </summary>
    public void GetGift()
    {
        if(this.isCreated)
        {
            this.cardText.text = Glossary.Get("recebendo_gift");
            this.background.RemoveCallback();
        }

        this.relationObject.giftRelation["Used"] = true;

        // ContinueWith may run off the Unity main thread, so both outcomes are passed through
        // MainThread.Call before touching GUI objects or game state.
        this.relationObject.giftRelation.SaveAsync().ContinueWith( (obj) => { 

            if(obj.IsCanceled || obj.IsFaulted) 
            {
                MainThread.Call(() => {this.OnGiftReceivingError(); });
            }
            else
            {
                MainThread.Call( () =>{ this.ChangeToSendGiftButton();});         
            }
        }
        );

    }

    /// <summary>
    /// Restores the click handler so the player can retry the claim.
    /// </summary>
    private void OnGiftReceivingError()
    {
        if(this.isCreated)
        {
            this.cardText.text = Glossary.Get("erro_receber_gift");
            this.background.AddCallback(this.OnGiftButtonClick);
        }
    }

    private void ChangeToSendGiftButton()
    {
        GiftConnection.UseGift(this.relationObject);

        // The gift type is the Index field of the related Gift object, cast to GiftType.
        GiftType eType = (GiftType)this.relationObject.giftRelation.Get<Parse.ParseObject>("Gift").Get<int>("Index");

        switch(eType)
        { 
            case GiftType.BULLET_TIME:
            // Each power-up is held at most once and the stash holds at most three, so a gift of one
            // already owned, or one that doesn't fit, grants nothing.
            if ( Stash.powerUps.items.Count < 3 && !Stash.powerUps.items.Contains(PowerUpsEnum.BulletTime) )
            {
                Stash.powerUps.items.Add(PowerUpsEnum.BulletTime);
            }
                break;
            // Grants 20 coins and refreshes the coin displays on the map and on the gift screen.
            case GiftType.CASH:
                GameCoinsManager.instance.AddCoins(20);
                MapButtons.instance.ChangedCoins();
                this.giftScreen.UpdateCoins();
                break;
            case GiftType.HEADSTART:
            if ( Stash.powerUps.items.Count < 3 && !Stash.powerUps.items.Contains(PowerUpsEnum.Headstart) )
            {
                Stash.powerUps.items.Add(PowerUpsEnum.Headstart);
            }
                break;
            case GiftType.LIFE:
                GameLivesManager.instance.AddLife(1);
                break;
            case GiftType.MAGNET:
            if ( Stash.powerUps.items.Count < 3 && !Stash.powerUps.items.Contains(PowerUpsEnum.Magnet) )
            {
                Stash.powerUps.items.Add(PowerUpsEnum.Magnet);
            }
                break;
            case GiftType.SKATE:
            if ( Stash.powerUps.items.Count < 3 && !Stash.powerUps.items.Contains(PowerUpsEnum.Skate) )
            {
                Stash.powerUps.items.Add(PowerUpsEnum.Skate);
            }
                break;

        }

        // Saved for every gift type, including cash and life gifts that leave the stash unchanged.
        Stash.powerUps.Save();

        this.isSendBackGift = true;

        // The card becomes a send-back button: the old icon is removed from both the scroll
        // container and GUIManager, and a send-gift icon is created at its saved position at full
        // innerScale, without a tween.
        if(this.isCreated)
        {
            this.background.AddCallback(this.SendGiftBack);

            Vector2 pos = new Vector2(this.giftIcon.x, this.giftIcon.y);

            this.scrollContainer.RemoveChild(this.giftIcon);
            GUIManager.instance.RemoveSprite(this.giftIcon);

            this.giftIcon = GUIManager.instance.AddSprite( GUISheetsEnum.COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2,
                                                           "send_gift_icon",
                                                           new GUIValues(0, pos.x, 0, pos.y) );
            this.giftIcon.drawLayer = 3;
            this.giftIcon.scale = GUIHelpers.instance.innerScale;

            this.scrollContainer.AddChild(this.giftIcon); 

            this.cardText.text = Glossary.Get("enviar_gift");
        }

    }

    /// <summary>
    /// Removing the callback first stops repeat sends while the request is in flight; the result
    /// handlers re-add it on failure.
    /// </summary>
    private void SendGiftBack(GUIButton sender, object parameters)
    {
        Debug.Log("Sending gift");

        if(this.isCreated)
        {
            this.background.RemoveCallback();

            this.cardText.text = Glossary.Get("enviando_gift");

            GiftConnection.SendRemoteGift(new SendRemoteGiftParameters()
                {
                    toFbId = this.fbid,
                    onPostSuccess = this.OnGiftSentThreaded,
                    onPostError = this.OnGiftSendErrorThreaded
                });
        }

    }

	/// <summary>
	/// Wraps the remote success callback so HandleGiftSent runs on the main thread.
	/// </summary>
	private void OnGiftSentThreaded(bool pGiftSent)
	{
		MainThread.Call(
			() => 
			{
				this.HandleGiftSent(pGiftSent);
			});
	}

	private void OnGiftSendErrorThreaded()
	{
		MainThread.Call(this.HandleGiftSendingError);
	}

    /// <summary>
    /// A true result leaves the card with no click handler, so a gift is sent back only once. A
    /// false result shows a popup even if the card was removed, and re-arms the card for another
    /// try.
    /// </summary>
    private void HandleGiftSent(bool pGiftSent)
    {
        if(pGiftSent)
        {
            if(isCreated)
            {
                this.background.RemoveCallback();
                this.cardText.text = Glossary.Get("gift_enviado");
            }
        }
        else
        {
            
            PopUpWindow _window = new PopUpWindow();
            _window.CreateWindow(Glossary.Get("gift_enviado_error"), 1, GUIEnums.TextAlign.CENTER);
            _window.AddCloseButton((GUIButton a, object b) => { _window.Destroy(); });

            if(isCreated)
            {
                this.background.AddCallback(this.SendGiftBack);
                this.cardText.text = Glossary.Get("erro_enviar_gift");
            }
        }
    }

    /// <summary>
    /// Unlike a false result, a send error shows no popup; it only re-arms the card.
    /// </summary>
    private void HandleGiftSendingError()
    {
		// Show something went wrong
        if(isCreated)
        {
            this.background.AddCallback(this.SendGiftBack);
            this.cardText.text = Glossary.Get("erro_enviar_gift");
        }
    }

    /// <summary>
    /// Runs on every image-loaded event from the shared loader, whichever profile finished, and
    /// reapplies the UVs for this card's fbid.
    /// </summary>
    private void OnImageLoadedHandler()
    {
        faceSprite.SetUV(MapSceneGiftProfileImageData.GetTextureUvById(this.fbid));
    }

    /// <summary>
    /// One TweenParms is reused: Ease and Delay carry over, Prop adds a property and NewProp
    /// replaces the property list. The box and icon tween scale, the text fontScale, and the face
    /// width and height reach 96 * defaultScale, each over 0.2 s after the delay.
    /// </summary>
    public void OpenCard(float delay)
    {
        float animDuration = 0.2f;

        TweenParms parms = new TweenParms();
        parms.Prop("scale", GUIHelpers.instance.innerScale);
        parms.Ease(EaseType.EaseOutBack);
        parms.Delay(delay);

        HOTween.To(this.background, animDuration, parms);
        HOTween.To(this.giftIcon, animDuration, parms);

        // font scale uses a custom set method so we need to
        // set the new prop
        parms.NewProp("fontScale", GUIHelpers.instance.innerScale);
        HOTween.To(this.cardText, animDuration, parms);

        parms.NewProp("width", 96*GUIHelpers.defaultScale);
        parms.Prop("height", 96*GUIHelpers.defaultScale);
        HOTween.To(this.faceSprite, animDuration, parms);
    }

    /// <summary>
    /// Clears isCreated first so claim or send results arriving later leave these widgets alone,
    /// and unsubscribes from the image loader before shrinking everything to 0 with EaseInBack.
    /// </summary>
    public void RemoveCard(float delay)
    {
        this.isCreated = false;
        MapSceneGiftProfilImageLoader.instance.OnImageLoaded -= this.OnImageLoadedHandler;

        GUIHelpers.instance.RemoveClickFeedbackFromButton(background);
        this.background.RemoveCallback();

        float animDuration = 0.2f;

        TweenParms parms = new TweenParms();
        parms.Prop("scale", 0);
        parms.Ease(EaseType.EaseInBack);
        parms.Delay(delay);

        HOTween.To(this.background, animDuration, parms);
        HOTween.To(this.giftIcon, animDuration, parms);

        parms.NewProp("width", 0);
        parms.Prop("width", 0);
        HOTween.To(this.faceSprite, animDuration, parms);

        // font scale uses a custom set method so we need to
        // set the new prop
        parms.NewProp("fontScale", 0);
        HOTween.To(this.cardText, animDuration, parms);
    }

    /// <summary>
    /// Only drops this card's references; nothing is removed from GUIManager or the scroll
    /// container here. Call it after RemoveCard, since handlers that still see isCreated as true
    /// would dereference these nulled fields.
    /// </summary>
    public void DestroyMe()
    {
        this.background = null;
        this.faceSprite = null;
        this.giftIcon = null;
        this.cardText = null;
    }
}
