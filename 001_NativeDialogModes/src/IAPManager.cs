/*
 * Wraps Google Play in-app billing through GoogleIAB. Awake builds a table from ProductsEnum to
 * product id, consumable flag and owned flag, and LoadAllProducts initializes billing and queries
 * the inventory. The GoogleIABManager handlers subscribed in OnEnable fill in prices and ownership
 * and report results through the static events. A buy or restore requested before the inventory
 * has loaded is kept in followUpAction and replayed after queryInventorySucceededEvent. Ownership
 * of non-consumables is stored in PlayerPrefsX under "IAP_" plus the enum name, so it survives
 * restarts and answers VerifyProductPurchase while no inventory is loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IAPManager : MonoBehaviour
{
	#region Singleton
	private static IAPManager _instance;

	/// <summary>
	/// Lazily creates a GameObject that carries the component. AddComponent runs Awake, so the
	/// product table exists before the first caller gets the instance.
	/// </summary>
	public static IAPManager instance
	{
		get
		{
			if( _instance == null )
			{
				GameObject newObj = new GameObject( "IAPManager" );
				IAPManager component = newObj.AddComponent< IAPManager >();
				
				_instance = component;
			}
			return _instance;
		}
	}

	#endregion
	
	#region Delegates and Events

	/// <summary>
	/// Each event starts with an empty delegate, so raising it never needs a null check.
	/// </summary>
	public static event System.Action OnNoInternet = delegate{};
	public static event System.Action OnPurchaseFailed = delegate{};
	public static event System.Action OnPurchasePending = delegate{};
	public static event System.Action OnPurchaseDone = delegate{};
	public static event System.Action OnRequestFailed = delegate{};
	public static event System.Action OnRestoreComplete = delegate{};
	public static event System.Action OnRestoreFailed = delegate{};

	#endregion

	// Properties	
	private List< GooglePurchase > iapPurchases;
	/// <summary>
	/// Set once an inventory query succeeds. Until then, buys and restores first load the products.
	/// </summary>
	protected bool hasProducts;
	/// <summary>
	/// Buy or restore queued while products load, where NONE means nothing is pending.
	/// </summary>
	private ProductsEnum followUpAction;
	
	// Products
	private Dictionary<ProductsEnum, InsaneIAPProduct> products;
	/// <summary>
	/// Order matters, because GetEnumFromProductId reads position i as ProductsEnum value i + 1.
	/// </summary>
	private string[] productIdList;
	/// <summary>
	/// Log appends here rather than to the console.
	/// </summary>
	private string DebugText;

	#region Internet

    public bool hasInternet()
    {
		return( Application.internetReachability != NetworkReachability.NotReachable );
    }

    #endregion

	#region MonoBehaviour implementation

	public void Awake()
	{
		// Initialize follow up action
		followUpAction = ProductsEnum.NONE;

		// Initialize the products
		this.products = new Dictionary< ProductsEnum, InsaneIAPProduct >();
		this.productIdList =
		new string[]{
			"br.com.symerix.cascao.liferefil",			/// 1
			"br.com.symerix.cascao.anjinho",				/// 2
			"br.com.symerix.cascao.coins1",				/// 3
			"br.com.symerix.cascao.coins2",				/// 4
			"br.com.symerix.cascao.coins3",				/// 5
			"br.com.symerix.cascao.coins4",				/// 6
			"br.com.symerix.cascao.unlock_content1",		/// 7
			"br.com.symerix.cascao.unlock_content2",		/// 8
			"br.com.symerix.cascao.unlock_content3",		/// 9
			"br.com.symerix.cascao.unlock_content4",		/// 10
			"br.com.symerix.cascao.unlock_content5",		/// 11
			"br.com.symerix.cascao.unlock_content6",		/// 12
			"br.com.symerix.cascao.unlock_content7",		/// 13
			"br.com.symerix.cascao.unlock_content8",		/// 14
			"br.com.symerix.cascao.unlock_content9",		/// 15
			"br.com.symerix.cascao.lifecap1"				/// 16

			};
		hasProducts = false;

		// Consumables start unowned on every launch, while the non-consumables below restore their
		// owned flag from PlayerPrefsX.
		InsaneIAPProduct mProd = new InsaneIAPProduct();
		mProd.consumable = true;
		mProd.purchased = false;
		mProd.productId = productIdList[0];
		this.products[ProductsEnum.LIFE_REFIL] = mProd;
		
		mProd = new InsaneIAPProduct();
		mProd.consumable = true;
		mProd.purchased = false;
		mProd.productId = productIdList[1];
		products[ProductsEnum.ANJINHO] = mProd;

		mProd = new InsaneIAPProduct();
		mProd.consumable = true;
		mProd.purchased = false;
		mProd.productId = productIdList[2];
		products[ProductsEnum.COINS_1] = mProd;
		
		mProd = new InsaneIAPProduct();
		mProd.consumable = true;
		mProd.purchased = false;
		mProd.productId = productIdList[3];
		products[ProductsEnum.COINS_2] = mProd;

		mProd = new InsaneIAPProduct();
		mProd.consumable = true;
		mProd.purchased = false;
		mProd.productId = productIdList[4];
		products[ProductsEnum.COINS_3] = mProd;
		
		mProd = new InsaneIAPProduct();
		mProd.consumable = true;
		mProd.purchased = false;
		mProd.productId = productIdList[5];
		products[ProductsEnum.COINS_4] = mProd;

		mProd = new InsaneIAPProduct();
		mProd.consumable = false;
		mProd.purchased = PlayerPrefsX.GetBool( "IAP_" + ProductsEnum.UNLOCK_1.ToString() );
		mProd.productId = productIdList[6];
		products[ProductsEnum.UNLOCK_1] = mProd;

		mProd = new InsaneIAPProduct();
		mProd.consumable = false;
		mProd.purchased = PlayerPrefsX.GetBool( "IAP_" + ProductsEnum.UNLOCK_2.ToString() );
		mProd.productId = productIdList[7];
		products[ProductsEnum.UNLOCK_2] = mProd;

		mProd = new InsaneIAPProduct();
		mProd.consumable = false;
		mProd.purchased = PlayerPrefsX.GetBool( "IAP_" + ProductsEnum.UNLOCK_3.ToString() );
		mProd.productId = productIdList[8];
		products[ProductsEnum.UNLOCK_3] = mProd;

		mProd = new InsaneIAPProduct();
		mProd.consumable = false;
		mProd.purchased = PlayerPrefsX.GetBool( "IAP_" + ProductsEnum.UNLOCK_4.ToString() );
		mProd.productId = productIdList[9];
		products[ProductsEnum.UNLOCK_4] = mProd;

		mProd = new InsaneIAPProduct();
		mProd.consumable = false;
		mProd.purchased = PlayerPrefsX.GetBool( "IAP_" + ProductsEnum.UNLOCK_5.ToString() );
		mProd.productId = productIdList[10];
		products[ProductsEnum.UNLOCK_5] = mProd;

		mProd = new InsaneIAPProduct();
		mProd.consumable = false;
		mProd.purchased = PlayerPrefsX.GetBool( "IAP_" + ProductsEnum.UNLOCK_6.ToString() );
		mProd.productId = productIdList[11];
		products[ProductsEnum.UNLOCK_6] = mProd;

		mProd = new InsaneIAPProduct();
		mProd.consumable = false;
		mProd.purchased = PlayerPrefsX.GetBool( "IAP_" + ProductsEnum.UNLOCK_7.ToString() );
		mProd.productId = productIdList[12];
		products[ProductsEnum.UNLOCK_7] = mProd;
		
		mProd = new InsaneIAPProduct();
		mProd.consumable = false;
		mProd.purchased = PlayerPrefsX.GetBool( "IAP_" + ProductsEnum.UNLOCK_8.ToString() );
		mProd.productId = productIdList[13];
		products[ProductsEnum.UNLOCK_8] = mProd;

		mProd = new InsaneIAPProduct();
		mProd.consumable = false;
		mProd.purchased = PlayerPrefsX.GetBool( "IAP_" + ProductsEnum.UNLOCK_9.ToString() );
		mProd.productId = productIdList[14];
		products[ProductsEnum.UNLOCK_9] = mProd;

		mProd = new InsaneIAPProduct();
		mProd.consumable = false;
		mProd.purchased = PlayerPrefsX.GetBool( "IAP_" + ProductsEnum.LIFE_CAP_1.ToString() );
		mProd.productId = productIdList[15];
		products[ProductsEnum.LIFE_CAP_1] = mProd;

		DebugText = "Debug:\n";
	}

	/// <summary>
	/// Linear search in which index i maps to (ProductsEnum)(i + 1). For example, the third id, at
	/// index 2, gives value 3. This matches the table built in Awake only if the enum values follow
	/// the list order starting at 1. Unknown ids give NONE.
	/// </summary>
	public ProductsEnum GetEnumFromProductId( string pId )
	{
		for( int i = 0; i < productIdList.Length; i++ ) 
		{
			if( productIdList[ i ] == pId )
				return( ( ProductsEnum )( i + 1 ) );
		}

		return ProductsEnum.NONE;
	}

	#endregion
	
	#region Public Methods

	/// <summary>
	/// Loads all products from the Google Play server.
	/// </summary>
	public void LoadAllProducts()
	{
		Log( "IAPManager - LoadAllProducts" );
		// With no network, nothing is initialized and only OnNoInternet fires. With products
		// already loaded, the call does nothing and raises no event.
		if( hasInternet() )
		{
			if( !hasProducts )
			{
				// Initialize the Google Play IAP service
				GoogleIAB.init(
					"YOUR_GOOGLE_PLAY_PUBLIC_KEY"
				);
				
				// Query the available products at the server
				GoogleIAB.queryInventory( productIdList );
			}
		}
		else
		{
			OnNoInternet();
		}
	}
	
	/// <summary>
	/// Restore all consumed products so the user can recieve them again.
	/// </summary>
	public void RestorePurchases()
	{
		// A loaded inventory has already synced non-consumable ownership, so completion is
		// reported at once. Otherwise queryInventorySucceededEvent reports it after the load.
		if( hasProducts )
			OnRestoreComplete();
		else
		{
			followUpAction = ProductsEnum.RESTORE_PURCHASES;
			LoadAllProducts();
		}
	}

	/// <summary>
	/// Called when the purchase process has deliberately started to fail
	/// because no server responses were received within a specific interval
	/// </summary>
	private void OnTimeoutCompleted()
	{
		// Kindly inform the user without mentioning what's going on behind the scene
		this.purchaseFailedEvent( "connection timeout" );
	}

	/// <summary>
	/// Starts a IAP purchase for the given product via Google Play
	/// </summary>
	/// <param name="pProduct">P product.</param>
	public void BuyProduct( ProductsEnum pProduct )
	{
		// Checks run in this order. An owned product reports OnPurchaseDone without charging, and
		// no network raises OnNoInternet. Products that are not yet loaded queue the buy and load,
		// and the inventory handler then calls this method again, which now reaches
		// purchaseProduct.
		Log( "BuyProduct - " + pProduct );

		// Test for the product being already purchased
		if( VerifyProductPurchase( pProduct ) )
		{
			OnPurchaseDone();
		}
		else if( hasInternet() )
		{
			if( hasProducts )
			{
				Log( "hasProducts = true" );
				// Analytics attempt event, sent before the store purchase flow starts.
				GA.API.Design.NewEvent( "IAP:Attempt:" + pProduct.ToString() );
				GoogleIAB.purchaseProduct( products[ pProduct ].productId );
			}
			else
			{
				Log( "hasProducts = false, loading products" );
				followUpAction = pProduct;
				LoadAllProducts();
			}
		}
		else
		{
			Log( "IAPManager - OnNoInternet" );
			OnNoInternet();
		}
	}

	/// <summary>
	/// Verifies product purchase if the product has been consumed or is an item already bought before.
	/// </summary>
	/// <param name="pProduct">P product.</param>
	public bool VerifyProductPurchase( ProductsEnum pProduct )
	{
		bool mHasPurchased = false;

		// Before an inventory is loaded, the cached flag is the answer, and for non-consumables it
		// comes from PlayerPrefsX.
		if( iapPurchases == null )
		{
			Log( "VerifyProductPurchase :: iapPurchases == null :: " + products[ pProduct ].purchased );
			return products[ pProduct ].purchased;
		}

		// Once an inventory is loaded, only the list decides. A Purchased entry gives true and a
		// Refunded entry gives false, each one persisted, and the last matching entry wins. Other
		// states change nothing, and a product with no matching entry reports false.
		foreach( GooglePurchase mPurchase in iapPurchases )
		{
			Log( "GooglePurchase :: " + mPurchase.productId + " :: " + mPurchase.purchaseState + " :: " + mPurchase.purchaseTime );
			if( mPurchase.productId == products[ pProduct ].productId )
			{
				switch( mPurchase.purchaseState )
				{
				case GooglePurchase.GooglePurchaseState.Purchased:
					products[ pProduct ].purchased = true;
					PlayerPrefsX.SetBool( "IAP_" + pProduct.ToString(), true );
					mHasPurchased = true;
					break;
				case GooglePurchase.GooglePurchaseState.Refunded:
					products[ pProduct ].purchased = false;
					PlayerPrefsX.SetBool( "IAP_" + pProduct.ToString(), false );
					mHasPurchased = false;
					break;
				}
			}
		}

		// Flushes the preference writes made above.
		PlayerPrefs.Save();

		return mHasPurchased;
	}

	#endregion

	#region GoogleIABManager Events

	/// <summary>
	/// Handlers are added here and removed in OnDisable in matching pairs, so a disabled or
	/// destroyed manager stops receiving billing callbacks.
	/// </summary>
	public void OnEnable()
	{
		// Listen to all billing events
		GoogleIABManager.billingSupportedEvent         	   += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent          += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent      += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent         += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent         += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent            += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent               += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent     += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent        += consumePurchaseFailedEvent;
	}
	
	public void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent         	   -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent          -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent      -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent         -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent         -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent            -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent               -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent     -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent        -= consumePurchaseFailedEvent;
	}
	
	public void billingSupportedEvent()
	{
		Log( "billingSupportedEvent" );
	}

	public void billingNotSupportedEvent( string error )
	{
		Log( "billingNotSupportedEvent: " + error );
	}
	
	public void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		// VerifyProductPurchase scans this stored list from now on.
		Log( "queryInventorySucceededEvent :: PURCHASE = " + purchases.Count + " :: SKU = " + skus.Count );
		this.iapPurchases = purchases;

		ProductsEnum mProductType;
		foreach( GoogleSkuInfo mInfo in skus ) 
		{
			mProductType = GetEnumFromProductId( mInfo.productId );
			// priceAmountMicros is in millionths of the currency unit, so dividing by 10000 keeps
			// hundredths. For example, "4990000" gives 499. Integer division drops any remainder.
			products[ mProductType ].price = ( int )( long.Parse( mInfo.priceAmountMicros ) / 10000 );
			products[ mProductType ].priceCurrencyCode = mInfo.priceCurrencyCode;

			Debug.Log( products[ mProductType ].productId + " :: " + products[ mProductType ].priceCurrencyCode + " " + products[ mProductType ].price );
		}

		foreach( GooglePurchase purchase in iapPurchases ) 
		{
			mProductType = GetEnumFromProductId( purchase.productId );
			// Owned consumables are consumed so they can be bought again, while ownership of
			// non-consumables is synced and persisted.
			if( products[ mProductType ].consumable )
			{
				Log( "Consumable product :: " + purchase.productId );
				GoogleIAB.consumeProduct( purchase.productId );
			}
			else
			{
				switch( purchase.purchaseState )
				{
				// Purchase successful
				case GooglePurchase.GooglePurchaseState.Purchased:
					products[ mProductType ].purchased = true;
					PlayerPrefsX.SetBool( "IAP_" + mProductType.ToString(), true );
					break;

				// Order is refunded
				case GooglePurchase.GooglePurchaseState.Refunded:
					products[ mProductType ].purchased = false;
					PlayerPrefsX.SetBool( "IAP_" + mProductType.ToString(), false );
					break;
				}
			}
		}
		
		// Set before the follow-up so that BuyProduct now takes the purchase path instead of
		// reloading.
		hasProducts = true;

		if( followUpAction != ProductsEnum.NONE )
		{
			if( followUpAction == ProductsEnum.RESTORE_PURCHASES )
				OnRestoreComplete();
			else
				BuyProduct( followUpAction );

			// Cleared after the replay. BuyProduct does not set it again because hasProducts is
			// already true.
			followUpAction = ProductsEnum.NONE;
		}
	}
	
	public void queryInventoryFailedEvent( string error )
	{
		Log( "queryInventoryFailedEvent: " + error );
		// followUpAction is not cleared here, so the next successful load still replays a queued
		// buy or restore.
		OnRequestFailed();
	}

	public void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
		// Billing has returned purchase data that awaits verification, and only the pending event
		// is raised.
		OnPurchasePending();
	}
	
	public void purchaseSucceededEvent(GooglePurchase purchase)
	{
		Log( "purchaseSucceededEvent: " + purchase );
		ProductsEnum mProductEnum = GetEnumFromProductId( purchase.productId );
		// Unknown ids skip granting and go to the error report, and OnPurchaseDone fires either
		// way.
		if( mProductEnum != ProductsEnum.NONE )
		{
			if( products[ mProductEnum ].consumable )
			{
				// Consumables are consumed at once so they can be bought again.
				GoogleIAB.consumeProduct( purchase.productId );
			}
			else
			{
				// Mark the purchase as it's bought
				products[ mProductEnum ].purchased = true;
				PlayerPrefsX.SetBool( "IAP_" + mProductEnum.ToString(), true );
				// VerifyProductPurchase reads the inventory list once it has one
				if( iapPurchases != null )
					iapPurchases.Add( purchase );
			}

			// Log price to GA
			Debug.LogWarning( "New IAP: " + mProductEnum + " :: PriceCurrencyCode = " + products[ mProductEnum ].priceCurrencyCode + " :: Price = " + products[ mProductEnum ].price );
			// The price sent is the integer in hundredths stored by the inventory query.
			GA.API.Business.NewEvent( "IAP:" + mProductEnum, products[ mProductEnum ].priceCurrencyCode, products[ mProductEnum ].price );
		}
		else
		{
			Debug.LogWarning( "IAP Product not found :: " + purchase.productId );
			GA.API.Error.NewEvent( GA_Error.SeverityType.error, "IAP Product not found :: " + purchase.productId );
		}

		OnPurchaseDone();
	}
	
	public void purchaseFailedEvent(string error)
	{
		Log( "purchaseFailedEvent: " + error );
		OnPurchaseFailed();
	}
	
	public void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		Log( "consumePurchaseSucceededEvent: " + purchase );
	}
	
	public void consumePurchaseFailedEvent(string error)
	{
		Log( "consumePurchaseFailedEvent: " + error );
	}

	#endregion

	#region Coroutines

	/// <summary>
	/// These coroutines wait 2 seconds and then raise the same events as the real flow.
	/// SimulateSuccess also persists a non-consumable and flushes preferences.
	/// </summary>
	private IEnumerator SimulateSuccess( ProductsEnum pProduct )
	{
		yield return new WaitForSeconds( 2 );
		if( !products[ pProduct ].consumable )
		{
			products[ pProduct ].purchased = true;
			PlayerPrefsX.SetBool( "IAP_" + pProduct.ToString(), true );
			PlayerPrefs.Save();
		}
		OnPurchaseDone();
	}

	private IEnumerator SimulateFail()
	{
		yield return new WaitForSeconds( 2 );
		OnPurchaseFailed();
	}

	private IEnumerator SimulateNoInternet()
	{
		yield return new WaitForSeconds( 2 );
		OnNoInternet();
	}

	private void Log( string pLog )
	{
		// Grows for the lifetime of the manager, and nothing trims it.
		DebugText += pLog + "\n";
	}

	#endregion
}
