/*
 * Drives one power-up card on the upgrades screen and switches it between a normal view and an
 * upgrading view. CreateCard reads the power-up's level and builds the base interface. If a saved
 * timer key exists, it resumes the countdown; otherwise it shows the normal view, which offers the
 * upgrade. Buying spends coins and starts a named InsaneTimer whose ticks feed the upgrading view.
 * Completion, whether by the timer or by a paid speed-up, raises the stored level by one, restores
 * the normal view if the card is still open, and reports the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeCard
{
	/// <summary>
	/// RemoveCard clears this flag. HandleOnComplete checks it before touching any view, because
	/// the timer's completion handler stays attached after removal.
	/// </summary>
	private bool isOpen;
	
	private CardBaseInterface baseInterface;
	private CardInfoInterface infoInterface;
	private CardNormalInterface normalInterface;
	private CardUpgradeInterface upgradeInterface;
	
	private int powerUpLevel;
	
	private GUIScrollObject mainScroll;
	
	private PopUpWindow popUpWindow;
	
	private PowerUpsEnum powerUp;
	
	private UpgradesScreen mainScreen;
	
	/// <summary>
	/// The card origin, offset by (30, 230) × defaultScale. The normal and upgrading views both use
	/// it.
	/// </summary>
	private Vector2 screenPosition;

	private InsaneTimer cardTimer;

	private static Dictionary<string, UpgradeCard> _activeCards = null;
	/// <summary>
	/// The dictionary is created on first access, so callers get an empty dictionary rather than
	/// null.
	/// </summary>
	public static Dictionary<string, UpgradeCard> activeCards
	{
		get
		{
			if (_activeCards == null)
			{
				_activeCards = new Dictionary<string, UpgradeCard>();
			}
			
			return _activeCards;
		}
	}
	
	private void Dispose()
	{
		if (cardTimer != null)
		{
			cardTimer.OnUpdateTick -= HandleOnUpdateTick;
		}
		
		baseInterface = null;
		infoInterface = null;
		upgradeInterface = null;
		mainScroll = null;
		popUpWindow = null;
		mainScreen = null;
	}
	
	public void CreateCard(UpgradesScreen pScreen, GUIScrollObject pScroll, PowerUpsEnum pPowerUp, float pX, float pY)
	{
		// Player progress is initialised on demand, before the level is read from it.
		if (!PlayerProgressSync.initialized)
		{
			PlayerProgressSync.Init();
		}
		
		isOpen = true;
		
		mainScreen = pScreen;
		
		mainScroll = pScroll;

		powerUp = pPowerUp;
		
		powerUpLevel = PlayerProgressSync.localData.powerUpLevels[(int)powerUp];
		
		screenPosition = new Vector2(
			pX + 30 * GUIHelpers.defaultScale,
			pY + 230 * GUIHelpers.defaultScale);
		
		baseInterface = new CardBaseInterface(
			pScroll,
			pX,
			powerUp
		);
		
		baseInterface.OnInfoClick += OpenInfoBox;
		
		baseInterface.Open();

		// This uses the same key format as InitializeUpgradeCounter; for example, Magnet gives
		// "CardMagnetTimer". A stored key sends the card down the countdown path,
		// StartPowerUpProcess, instead of the normal view.
		string timerKey = String.Format("Card{0}Timer", powerUp.ToString());

		if (PlayerPrefsManager.instance.HasKey(InsaneTimer.FormatKey(timerKey)))
		{
			StartPowerUpProcess();
		}
		else
		{
			CreateNormalCardInterface();
		}
	}
	
	private void CreateNormalCardInterface()
	{
		// Whichever view is showing is closed first, so only one view sits in the scroll at a
		// time.
		if (upgradeInterface != null)
		{
			upgradeInterface.Close();
			upgradeInterface = null;
		}

		if (normalInterface != null)
		{
			normalInterface.Close();
			normalInterface = null;
		}
		
		normalInterface = new CardNormalInterface(
			powerUp,
			mainScroll,
			screenPosition
		);
		
		normalInterface.OnUpgradeClick += StartUpgrade;
		
		normalInterface.Open();
	}
	
	private void CreateUpgradingCardInterface()
	{
		Debug.Log("CreateUpgradingCardInterface");

		float remainingTime = cardTimer.remainingTime;

		// With no time left, no panel is built and the current view stays.
		if (remainingTime > 0)
		{
			if (normalInterface != null)
			{
				normalInterface.Close();
				normalInterface = null;
			}

			if (upgradeInterface != null)
			{
				upgradeInterface.Close();
				upgradeInterface = null;
			}

			upgradeInterface = new CardUpgradeInterface(
				powerUpLevel,
				mainScroll,
				screenPosition
			);

			upgradeInterface.OnFinishClick += SpeedUpButtonClickHandler;

			upgradeInterface.Open();
		}
		else
		{
			Debug.Log("Mandou fazer upgrade, mas o tempo de espera Ã© zero");
		}
	}
	
	private void InitializeUpgradeCounter()
	{
		string idName = String.Format("Card{0}Timer", powerUp.ToString());
		cardTimer = InsaneTimer.GetTimer(idName);
		
		// Assigning here replaces every handler the timer already held, so HandleOnComplete is
		// attached exactly once.
		cardTimer.OnComplete = delegate(int param){};
		cardTimer.OnComplete += HandleOnComplete;
		cardTimer.OnUpdateTick += HandleOnUpdateTick;
		
		Debug.Log("powerUpLevel:" + powerUpLevel + " = " + PowerUpsLevelValues.UpgradeTimePerLevel[powerUpLevel]);
		
		// The duration comes from the current level's table entry. A return of 0 builds the
		// upgrading view; any other value builds the normal view.
		if (cardTimer.Begin(PowerUpsLevelValues.UpgradeTimePerLevel[powerUpLevel]) == 0)
		{
			CreateUpgradingCardInterface();
		}
		else
		{
			Debug.Log("Normal");
			CreateNormalCardInterface();
		}
	}
	
	private void HandleOnUpdateTick()
	{
		if (upgradeInterface != null)
			upgradeInterface.UpdateProgress(cardTimer.remainingTime, cardTimer.totalTime);
	}
	
	private void HandleOnComplete(int count)
	{
		Debug.Log("### COMPLETE");
		
		// The new level is the stored level plus one, which is then saved; for example, stored 2
		// becomes 3. powerUpLevel then indexes the next level's cost tables.
		powerUpLevel = PlayerPrefsManager.instance.GetUpgradeLevels()[(int)powerUp] + 1;
		
		PlayerPrefsManager.instance.SetUpgradeLevel(powerUp, powerUpLevel);

		// The timer is stopped, its handlers are detached and it is dropped, so the same
		// completion cannot fire again through it.
		cardTimer.Stop();
		cardTimer.OnComplete -= HandleOnComplete;
		cardTimer.OnUpdateTick -= HandleOnUpdateTick;
		cardTimer = null;
		
		if (isOpen)
		{
			baseInterface.UpdateLevelInterface();
			Debug.Log("CreateNormalCardInterface");
			CreateNormalCardInterface();
		}
		
		string powerUpStr = String.Empty;
		
		switch(powerUp)
		{
			case PowerUpsEnum.BulletTime:
			powerUpStr = Glossary.Get("powerup_bullettime");
			break;
			case PowerUpsEnum.Headstart:
			powerUpStr = Glossary.Get("powerup_headstart");
			break;
			case PowerUpsEnum.Magnet:
			powerUpStr = Glossary.Get("powerup_magnet");
			break;
			case PowerUpsEnum.Skate:
			powerUpStr = Glossary.Get("powerup_skate");
			break;
		}
		
		// Inside MapScene the message shows at once; anywhere else it is queued on
		// MapScene.upgradeCompleteList.
		if (Application.loadedLevelName == "MapScene")
		{
			ShowPopup(String.Format(Glossary.Get("upgrade_complete"), powerUpStr));
		}
		else
		{
			MapScene.upgradeCompleteList.Add(String.Format(Glossary.Get("upgrade_complete"), powerUpStr));
		}
	}
	
	private void StartPowerUpProcess()
	{
		InitializeUpgradeCounter();
	}
	
	private void OpenInfoBox()
	{
		// The same 2 passed here is passed to RegisterWindowClose in CloseInfoBox, which pairs the
		// open with the close.
		WindowInfo.OpenIfPossible(() =>
		{
			infoInterface = new CardInfoInterface(Glossary.Get("descricao_" + powerUp.ToString()));
			infoInterface.actionButton.AddCallback(CloseInfoBox, GUIEnums.CallbackType.CLICK);
		}, 2);
	}
	
	private void CloseInfoBox(GUIButton sender, object parameters = null)
	{
		if (infoInterface != null)
		{
			infoInterface.Close();
			WindowInfo.RegisterWindowClose(2);
		}
	}
	
	private void ShowPopup(string text)
	{
		// Any existing popup is destroyed first, so a new message replaces the old one.
		if (popUpWindow != null && popUpWindow.created)
		{
			popUpWindow.Destroy();
		}
		
		WindowInfo.OpenIfPossible(() =>
		{
			popUpWindow = new PopUpWindow();
			popUpWindow.CreateWindow(text, 2, GUIEnums.TextAlign.CENTER);
			popUpWindow.AddCloseButton(null);
		}, 2);
	}
	
	private void StartUpgrade()
	{
		// The cost table is indexed by power-up, then by level. When RemoveCoins returns false,
		// the player goes to the buy-coins flow, which closes the whole screen.
		if (GameCoinsManager.instance.RemoveCoins(PowerUpsLevelValues.UpgradeCostPerLevel[powerUp][powerUpLevel]))
		{
			mainScreen.UpdateCoins();
			
			StartPowerUpProcess();
		}
		else
		{
			mainScreen.OpenNotEnoughCoinsScreen();
		}
	}
	
	private void SpeedUpButtonClickHandler()
	{
		// Paying the speed-up cost completes the upgrade at once through HandleOnComplete, without
		// waiting for the timer.
		if (GameCoinsManager.instance.RemoveCoins(PowerUpsLevelValues.UpgradeSpeedUpCostPerLevel[powerUpLevel]))
		{
			mainScreen.UpdateCoins();
			
			HandleOnComplete(1);
		}
		else
		{
			mainScreen.OpenNotEnoughCoinsScreen();
		}
	}
	
	public void RemoveCard()
	{
		isOpen = false;
		
		if (cardTimer != null)
		{
			// Only the tick handler is detached; the completion handler remains on the timer.
			cardTimer.OnUpdateTick -= HandleOnUpdateTick;
		}
		
		if (baseInterface != null)
		{
			baseInterface.Close();
			baseInterface = null;
		}
		
		if (upgradeInterface != null)
		{
			upgradeInterface.Close();
			upgradeInterface = null;
		}
		
		if (normalInterface != null)
		{
			normalInterface.Close();
			normalInterface = null;
		}
		
		if (infoInterface != null)
		{
			infoInterface.Close();
			infoInterface = null;
		}
		
		Dispose();
	}
}
