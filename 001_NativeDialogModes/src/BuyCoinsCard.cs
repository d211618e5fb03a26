/*
 * Builds one coin pack card in the coin shop's horizontal scroll: a box sprite, an "x<coins>"
 * label and a buy button. OpenCard and RemoveCard scale the pieces in and out with HOTween. A
 * click starts an in-app purchase, and the result is shown in a popup. On success the coins are
 * credited and the owning BuyCoinsScreen is told to refresh. Expected call order is CreateCard,
 * OpenCard, RemoveCard, DestroyMe. The popup field is static, so all cards share one popup.
 */
using UnityEngine;
using Holoville.HOTween;

public class BuyCoinsCard
{
	GUISprite box;
	GUITextObject coinValue;
	GUIButton btnBuy;
	Vector2 screenPosition;

	int coins;
	ProductsEnum coinsIapProduct;
	BuyCoinsScreen mainScreen;
	public Vector2 size;



	public BuyCoinsCard()
	{
		
	}
	
	public void CreateCard(int pIndex, float x, float y, int coinsValue, ProductsEnum pCoinsIapProduct, BuyCoinsScreen mainScreen, GUISheetsEnum boxEnum, GUISheetsEnum textEnum, ref GUIScrollObject pCardsScroll)
	{
		this.mainScreen = mainScreen;
		this.coins = coinsValue;
		this.coinsIapProduct = pCoinsIapProduct;

		box = GUIManager.instance.AddSprite(boxEnum, "buy_coins_item_holder", new GUIValues(0f, Screen.width, 0f, 0f));
		box.scale = GUIHelpers.defaultScale;
		box.drawLayer = 2;
		size = new Vector2(box.widthTotal, box.heightTotal);
		
		screenPosition = new Vector2(x, y);

		box.scale = 0f;
		// The label's bounds cover the whole card width and height, and the text is centred inside
		// them.
		coinValue = GUIManager.instance.AddText(textEnum, "x" + coinsValue.ToString(), new GUIValues(0f, 0f, 0f, 0f), 0.01f, new GUIValues(0, size.x, 0, size.y), GUIEnums.TextAlign.CENTER);

		btnBuy = GUIManager.instance.AddButton(boxEnum, Glossary.Get("buyCoinsScreen_buy_button"), new GUIValues(0f, Screen.width, 0f, 0f));
		btnBuy.drawLayer = 3;
		btnBuy.scale = 0f;
		btnBuy.AddCallback(BuyCoinsClick, GUIEnums.CallbackType.CLICK);
		if(Application.loadedLevelName == "GameScene")
		{
			GUIHelpers.instance.AddClickFeedbackToButton(btnBuy, EnumSounds.CLICKIN_RELEASE_GAME);
		}
		else
		{
			GUIHelpers.instance.AddClickFeedbackToButton(btnBuy, EnumSounds.CLICKIN_RELEASE_MAP);
		}

		pCardsScroll.AddChild(box, true);
		pCardsScroll.AddChild(coinValue, true);
		pCardsScroll.AddChild(btnBuy, true);

		// Places the still-invisible pieces at their card position right away, so they grow from
		// the right spot when OpenCard runs.
		UpdateCardPosition();
	}

	public void OpenCard(float delay)
	{
		float time = 0.2f;
		// One TweenParms drives all three tweens. The box and button tweens are started before the
		// font-scale property and the callbacks are added, and repositioning then runs from the
		// text tween's updates.
		TweenParms widthargs = new TweenParms();
		widthargs.Prop("scale", GUIHelpers.instance.innerScale);
		widthargs.Ease(EaseType.EaseOutBack);

		widthargs.Delay(delay);
		HOTween.To(box, time, widthargs);
		HOTween.To(btnBuy, time, widthargs);
		
		widthargs.NewProp("fontScale", GUIHelpers.instance.innerScale * 1.3f);
		widthargs.OnUpdate(UpdateCardPosition);
		widthargs.OnComplete(UpdateCardPosition);
		HOTween.To(coinValue, time, widthargs);
	}

	void UpdateCardPosition()
	{
		box.x = screenPosition.x;
		box.y = screenPosition.y;
		
		// The label's y is a fixed scaled 250 and does not follow box.y.
		coinValue.x = box.x - 10f * GUIHelpers.defaultScale;
		coinValue.y = 250f * GUIHelpers.defaultScale;
		
		// The button is centred horizontally on the box and sits at 75.5% of the box height. For
		// example, a 300-wide box and a 100-wide button give x = box.x + 100.
		btnBuy.x = box.x + box.width / 2f - btnBuy.width / 2f;
		btnBuy.y = box.y + box.height * 0.755f;
	}

	public void RemoveCard(float delay)
	{
		// Click handling is detached before shrinking, so a card cannot start a purchase while it
		// closes.
		GUIHelpers.instance.RemoveClickFeedbackFromButton(btnBuy);
		btnBuy.RemoveCallback(GUIEnums.CallbackType.CLICK);

		float time = 0.2f;
		TweenParms scaleParams = new TweenParms();
		scaleParams.Prop("scale", 0);
		scaleParams.Ease(EaseType.EaseInBack);
		scaleParams.OnUpdate(UpdateCardPosition);
		
		scaleParams.Delay(delay);
		HOTween.To(box, time, scaleParams);
		HOTween.To(btnBuy, time, scaleParams);
		
		scaleParams.NewProp("fontScale", 0);
		HOTween.To(coinValue, time, scaleParams);
	}
	
	public void DestroyMe()
	{
		// Only drops this card's references; it removes nothing from the GUI manager.
		box = null;
		coinValue = null;
		btnBuy = null;
	}

	void BuyCoinsClick(GUIButton sender, object parameters = null)
	{

		// Because the popup is static, a loading popup left by any card is destroyed before a new
		// one is made.
		if(popUpWindow != null)
		{
			Debug.Log("popUpWindow.Destroy");
			popUpWindow.Destroy();
			popUpWindow = null;
		}

		popUpWindow = new PopUpWindow();
		popUpWindow.CreateWindow(Glossary.Get("carregando"), 1, GUIEnums.TextAlign.CENTER); 

		// These static events are subscribed on each click. Each outcome handler unsubscribes all
		// three, so only the first reported outcome is handled.
		IAPManager.OnPurchaseDone += OnBuyComplete;
		IAPManager.OnPurchaseFailed += OnBuyFailed;
		IAPManager.OnNoInternet += OnNoInternet;

		IAPManager.instance.BuyProduct(coinsIapProduct);
	}
	
	public void OnBuyComplete()
	{
		RemoveIAPCallbacks();
		
		// The same popup object is destroyed and rebuilt with the result text.
		popUpWindow.Destroy();
		popUpWindow.CreateWindow(Glossary.Get("compra_coins_sucesso"), 1, GUIEnums.TextAlign.CENTER); 
		popUpWindow.AddCloseButton(null);
		
		GameCoinsManager.instance.AddCoins(coins);

		// The screen refreshes the coin total and, if it has a change callback, closes itself.
		mainScreen.UpdateCoinsValue();
	}

	public void OnBuyFailed()
	{
		RemoveIAPCallbacks();
		
		popUpWindow.Destroy();
		popUpWindow.CreateWindow(Glossary.Get("compra_erro"), 1, GUIEnums.TextAlign.CENTER); 
		popUpWindow.AddCloseButton(null);
	}

	public void OnNoInternet()
	{
		RemoveIAPCallbacks();
		
		popUpWindow.Destroy();
		popUpWindow.CreateWindow(Glossary.Get("sem_internet"), 1, GUIEnums.TextAlign.CENTER); 
		popUpWindow.AddCloseButton(null);
	}

	void RemoveIAPCallbacks()
	{
		IAPManager.OnPurchaseDone -= OnBuyComplete;
		IAPManager.OnPurchaseFailed -= OnBuyFailed;
		IAPManager.OnNoInternet -= OnNoInternet;
	}

	static PopUpWindow popUpWindow;
}
