/*
 * Runs the full-screen coin shop. Opening disables three control groups and adds an overlay. A
 * container holding the background, coin total, close button and title slides into place. When the
 * slide ends, four BuyCoinsCards in a horizontal scroll pop in one after another. Closing shrinks
 * the cards with the same stagger and slides the container out after them. CompleteRemoveGUI then
 * removes everything and re-enables the control groups. Cards call UpdateCoinsValue after a
 * purchase.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class BuyCoinsScreen
{
	GUISheetsEnum titleEnum;
	GUISheetsEnum boxEnum;
	GUISheetsEnum boxMaskedEnum;
	GUISheetsEnum textEnum;
	GUISheetsEnum coinsPriceEnum;

	GUIContainer container;
	GUIButton overlay;
	GUISprite background;
	GUIButton btnClose;
	GUITextObject title;
	GUITextObject coinsText;

	GUIScrollObject cardsScroll;

	BuyCoinsCard[] cards;

	public BuyCoinsScreen(GUISheetsEnum titleEnum, GUISheetsEnum boxEnum, GUISheetsEnum boxMaskedEnum, GUISheetsEnum textEnum, GUISheetsEnum coinsPriceEnum)
	{
		this.titleEnum = titleEnum; 
		this.boxEnum = boxEnum;
		this.textEnum = textEnum;
		this.coinsPriceEnum = coinsPriceEnum;
		this.boxMaskedEnum = boxMaskedEnum;
	}

	/// <summary>
	/// Set true in CreateScreen and false at the end of RemoveScreen, before the slide-out
	/// finishes.
	/// </summary>
	public bool isOpen
	{
		get; private set;
	}

	public delegate void OnCoinsChanged();
	/// <summary>
	/// Callback supplied to CreateScreen. UpdateCoinsValue closes the screen and invokes it after a
	/// purchase.
	/// </summary>
	OnCoinsChanged ChangedCoins;

	public void CreateScreen(OnCoinsChanged changed, bool fromMap)
	{
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN, false);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE, false);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_FACEBOOK_INTERFACE, false);

		isOpen = true;

		ChangedCoins = changed;

		overlay = GUIManager.instance.AddButton(boxEnum, "black_overlay", new GUIValues(0, 0, 0, 0), new GUIValues(1, 0, 1, 0));
		overlay.normalState.ShrinkUV(5);
		// The overlay button takes clicks with a handler that does nothing.
		overlay.AddCallback(
			delegate(GUIButton sender, object parameters)
			{
			}, GUIEnums.CallbackType.CLICK);

		// The container starts at a y percentage of 1 and is tweened to 0 on open and to -1 on
		// close.
		container = GUIManager.instance.AddContainer("BuyCoinsScreen",
		                                             new GUIValues(0, 0, 1, 0));

		background = GUIManager.instance.AddSprite(boxEnum, "upgrades_box", new GUIValues(0, Screen.width, 0, 0));
		background.scale = GUIHelpers.instance.innerScale;
		background.drawLayer = 1;

		background.x = (Screen.width - background.width) * 0.5f;
		background.y = (Screen.height - background.height) * 0.5f;

		// Pads the total to six digits, so 1234 shows as "001234". Totals above 999999 print all
		// their digits.
		string coinCoinValue = GameCoinsManager.instance.GetTotalCoins().ToString("000000");
		coinsText = GUIManager.instance.AddText(textEnum, coinCoinValue, new GUIValues(0f, Screen.width, 0, 0));

		coinsText.fontScale = GUIHelpers.instance.innerScale;
		coinsText.color = Color.yellow;

		if(Application.loadedLevelName == "GameScene")
		{
			coinsText.tint = new Color(255f/255f, 228f/255f, 0f/255f);
			coinsText.fontScale = GUIHelpers.instance.innerScale * 0.9f;
			coinsText.x = background.x + 65f * GUIHelpers.defaultScale;
			coinsText.y = background.y + 30f * GUIHelpers.defaultScale;

			SoundObject so = SoundManager.instance.CreateSound(EnumSounds.CLICKIN_RELEASE_GAME);
			so.Play();
		}
		else
		{
			coinsText.x = background.x + 65f * GUIHelpers.defaultScale;
			coinsText.y = background.y + 30f * GUIHelpers.defaultScale;

			SoundObject so = SoundManager.instance.CreateSound(EnumSounds.BELLS_SCREEN);
			so.Play();
		}

		btnClose = GUIManager.instance.AddButton(boxEnum, "close_btn", new GUIValues(0f, Screen.width, 0, 0));
		btnClose.scale = GUIHelpers.instance.innerScale;
		btnClose.drawLayer = 2;
		
		// Pins the close button to the background's top-right corner, with 40% of its width
		// sticking out past the right edge.
		btnClose.x = background.x + background.width - btnClose.width * 0.6f;
		btnClose.y = background.y + background.height * 0.05f - btnClose.height * 0.4f;

		btnClose.AddCallback(CloseClick, GUIEnums.CallbackType.CLICK);

		title = GUIManager.instance.AddText(titleEnum, Glossary.Get("banco"), new GUIValues(0f, Screen.width, 0f, 0f));
		title.fontScale = GUIHelpers.instance.innerScale;
		// Right-aligns the title just left of the close button, with a gap of 10% of the title's
		// width.
		title.x = btnClose.x - title.textWidth * 1.1f;
		title.y = background.y + background.height * 0.09f;

		// The scroll area starts 40 scaled px in from the background's left edge and 94 down, and
		// is 60 px narrower than the background.
		cardsScroll = GUIManager.instance.AddScrollObject("BuyCoinsCardsScroll", new GUIValues(0f, background.x + 40f * GUIHelpers.defaultScale, 0, background.y + 94f * GUIHelpers.defaultScale), new GUIValues(0, background.widthTotal - 60f * GUIHelpers.defaultScale, 0, background.y + background.heightTotal * 0.8f), true);
		cardsScroll.type = ScrollType.X;
		cardsScroll.containerLayer = 3;

		cards = new BuyCoinsCard[4];
		// The coins and ids arrays are parallel to cards: index i gives card i its amount and its
		// product.
		int[] coins = new int[4] { 600, 2400, 10200, 30000 };
		ProductsEnum[] ids = new ProductsEnum[] { ProductsEnum.COINS_1, ProductsEnum.COINS_2, ProductsEnum.COINS_3, ProductsEnum.COINS_4 };

		float x = 0;
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i] = new BuyCoinsCard();
			cards[i].CreateCard(i, x, 0f * GUIHelpers.defaultScale, coins[i], ids[i], this, boxMaskedEnum, coinsPriceEnum, ref cardsScroll);

			// Cards are laid side by side with a scaled 10 px gap. With 200-wide cards at scale 1,
			// x runs 0, 210, 420, 630.
			x += cards[i].size.x + 10 * GUIHelpers.defaultScale;
		}

		if(Application.loadedLevelName == "GameScene")
		{
			GUIHelpers.instance.AddClickFeedbackToButton(btnClose, EnumSounds.CLICKIN_RELEASE_GAME);
		}
		else
		{
			GUIHelpers.instance.AddClickFeedbackToButton(btnClose, EnumSounds.CLICKIN_RELEASE_MAP);
		}

		// The cards belong to the scroll, not the container, so they do not move with the slide.
		// They appear by scaling up once it ends.
		container.AddChild(background, false);
		container.AddChild(coinsText, false);
		container.AddChild(btnClose, false);
		container.AddChild(title, false);

		HOTween.To(container, 0.4f, new TweenParms().Prop("yPercent", 0).Ease(EaseType.EaseOutBack).OnComplete(OpenCards));
	}

	void OpenCards()
	{
		for (int i = 0; i < cards.Length; i++)
		{
			// Staggers the cards by 0.05 s each: delays 0, 0.05, 0.10 and 0.15.
			cards[i].OpenCard((0.05f * i));
		}
	}

	void CloseClick(GUIButton sender, object parameters = null)
	{
		RemoveScreen();
	}

	public void RemoveScreen()
	{
		// Locks the scroll so it stays still while the cards shrink.
		cardsScroll.Locked(true);

		if(Application.loadedLevelName == "GameScene")
		{
			WindowInfo.RegisterWindowClose(2);
			
			SoundObject so = SoundManager.instance.CreateSound(EnumSounds.WHOOSH_GAMESCENE);
			so.Play();
		}
		else
		{
			WindowInfo.RegisterWindowClose(1);

			SoundObject so = SoundManager.instance.CreateSound(EnumSounds.WHOOSH);
			so.Play();
		}

		GUIManager.instance.RemoveButton(overlay);
		overlay = null;

		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].RemoveCard((0.05f * i));
		}
		
		GUIHelpers.instance.RemoveClickFeedbackFromButton(btnClose);
		btnClose.RemoveCallback(GUIEnums.CallbackType.CLICK);

		// The delay of 0.05 × 4 = 0.2 s lets the staggered card shrinks start before the container
		// leaves.
		HOTween.To(container, 0.5f, new TweenParms().Prop("yPercent", -1).Ease(EaseType.EaseInBack).OnComplete(CompleteRemoveGUI).Delay(0.05f * cards.Length));

		isOpen = false;
	}

	void CompleteRemoveGUI()
	{
		GUIManager.instance.RemoveContainer(container);
		container = null;
		background = null;
		coinsText = null;
		btnClose = null;
		title = null;

		GUIManager.instance.RemoveScrollObject(cardsScroll);

		for(int i = 0; i < cards.Length; i++)
		{
			cards[i].DestroyMe();
		}
		cards = null;

		// All three groups are re-enabled unconditionally, whatever their state was before
		// opening.
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.GAME_SCENE_POWER_UP_SCREEN, true);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE, true);
		GUIManager.instance.SetControlGroupState(GUIEnums.GUIControlGroups.MAP_SCENE_FACEBOOK_INTERFACE, true);
	}
	
	public void UpdateCoinsValue()
	{
		string sCoinValue = GameCoinsManager.instance.GetTotalCoins().ToString("000000");
		
		if(coinsText != null)
			coinsText.text = sCoinValue;
	

		// Without a change callback, the screen only refreshes the text and stays open.
		if(ChangedCoins != null)
		{
			if(isOpen)
				RemoveScreen();
			ChangedCoins();
		}
	}	
}
