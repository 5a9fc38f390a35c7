/*
 * Keeps a fixed catalogue of Google Play product ids, asks the store for their live details, and
 * turns completed purchases into changes to the player profile. Awake fills the static
 * productPredefined list. Start initialises billing and, a second later, queries the inventory for
 * those ids. The inventory callback stores the store's products in ProductList, sorted by price,
 * and replays each owned purchase through purchaseSucceededEvent with isRestoring set, so no
 * popups appear. Hood unlocks are granted at purchase time; other products are consumed first and
 * credited in consumePurchaseSucceededEvent, where the receipt JSON is checked against the
 * profile's InAppCertificates. Static helpers pick a pack for a needed amount and read values out
 * of product ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static LorleMex.ProfileV0;
using Prime31;
using UnityEngine;

/// <summary>
/// A simple GoogleIABManager wrapper that demonstrates how to update the GoogleIAB iabInventory, purchase items and consume items.
/// </summary>
public class GoogleInAppManager : MonoBehaviourGUI
{
	/// <summary>
	/// Store-side product details, null until the first successful inventory query. Each query
	/// replaces the list wholesale and sorts it by price, and every static lookup below reads it.
	/// </summary>
	public static List<GoogleSkuInfo>				ProductList;


	// Set your android public key here!
	private readonly string androidKey					= "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	/// <summary>
	/// Purchases reported by the last inventory query plus those completed since. It is created in
	/// queryInventorySucceededEvent, and entries leave it when consumption succeeds.
	/// </summary>
	List<GooglePurchase>							_purchases;
	private string									debugLabel			= "GoogleIABExample";
	/// <summary>
	/// Static catalogue built in Awake. It supplies the ids sent to queryInventory and the bonus
	/// text for GetProductBonus, and a purchased id must be found in it before anything is granted.
	/// </summary>
	public static List<GoogleSkuInfo>				productPredefined	= new List<GoogleSkuInfo>();
	/// <summary>
	/// Added to ids that lack it before lookups. In upper case ("DR") it is removed from catalogue
	/// ids to form marketplace item ids, e.g. "DRPremium_ZR1" becomes "Premium_ZR1".
	/// </summary>
	public static string InAppPrefix	= "dr";

	private bool									canPurchase;
	/// <summary>
	/// Remembered from the last IH_purchaseProduct call and read only when a consumed car is
	/// credited, where it turns the car into a gifting copy.
	/// </summary>
	private bool									isGifting;
	/// <summary>
	/// True only while queryInventorySucceededEvent replays owned purchases, so those grants happen
	/// without success popups.
	/// </summary>
	private bool									isRestoring;

	/// <summary>
	/// Lowercases each id before the query; the lookups below match ProductList ids against
	/// lowercase text such as "gold" and "drmoney_6000000".
	/// </summary>
	private static string[] GetPredefinedIds()
	{
		List<string> p_sIds = new List<string>();
		for (int i = 0; i < productPredefined.Count; i++)
		{
			p_sIds.Add(productPredefined[i].productId.ToLower());
		}
		return p_sIds.ToArray();
	}
	
	//NOTE: Make sure the Product details Match with Google Play Store
	//NOTE: MAKE SURE TO CHECK GetValueOfInApp()
	private void Awake()
	{
		// For gold packs the text after the underscore is the amount granted, parsed by the
		// consume handler and the lookups, e.g. "DRGold_105" yields 105.
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRGold_50", title = "Gold Tickets (Dubai Racing)", description = "Gold Tickets", price = "AED3.69", bonus = " " });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRGold_105", title = "Small Coins", description = "Small Coins", price = "AED7.29", bonus = "_s+4 s_GOLD" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRGold_170", title = "Gold Coins", description = "Gold Coins", price = "AED10.90", bonus = "_s+19 s_GOLD" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRGold_320", title = "Tola Gold Bar", description = "Tola Gold Bar", price = "AED17.99", bonus = "_s+68 s_GOLD" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRGold_750", title = "Tael Gold Bars", description = "Tael Gold Bars", price = "AED36.99", bonus = "_s+245 s_GOLD" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRGold_1700", title = "TT Bars", description = "1700 TT Bars", price = "AED74.99", bonus = "_s+690 s_GOLD" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRGold_5600", title = "1Kg Gold Bars", description = "1Kg Gold Bars", price = "AED219.99", bonus = "_s+2570 s_GOLD" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRGold_10000", title = "Gold Delivery Bars", description = "Gold Delivery Bars", price = "AED369.99", bonus = "_s+4950 s_GOLD" });
		
		// Money packs follow the same pattern, e.g. "DRMoney_65000" yields 65000.
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRMoney_30000", title = "Pocket Money", description = "Pocket Money", price = "AED0.99", bonus = " " });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRMoney_65000", title = "Starting Bonus", description = "tarting Bonus", price = "AED1.99", bonus = "_s+4697 s_BONUS" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRMoney_110000", title = "Performance Bonus", description = "Performance Bonus", price = "AED2.99", bonus = "_s+19394 s_BONUS" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRMoney_220000", title = "Signing Bonus", description = "Signing Bonus", price = "AED4.99", bonus = "_s+68788 s_BONUS" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRMoney_490000", title = "Big League Bonus", description = "Big League Bonus", price = "AED9.99", bonus = "_s+187273 s_BONUS" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRMoney_1060000", title = "Salary", description = "Salary", price = "AED9.99", bonus = "_s+454242 s_BONUS" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRMoney_2850000", title = "Domestic Endorsements", description = "Domestic Endorsements", price = "AED49.99", bonus = "_s+1335152 s_BONUS" });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRMoney_6000000", title = "International Endorsements", description = "International Endorsements", price = "AED99.99", bonus = "_s+2970000 s_BONUS" });
		
		// Hood unlocks carry the area number as the fourth underscore-separated part. It is
		// 1-based, so "..._Hood_3" targets Areas[2].
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRUnlock_Next_Hood_2", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRUnlock_Next_Hood_3", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRUnlock_Next_Hood_4", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRUnlock_Next_Hood_5", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRUnlock_Next_Hood_6", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		//EARLY ACCESS CARS
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_Toyota_FT86_EDT", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty }); 
		// Car entries have empty details; once the prefix is removed, their ids are looked up as
		// marketplace items when consumed.
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRBoss_Aces", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty }); 
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_Retaliator", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_Nissan_Skyline_GTR", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty }); 
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRBoss_Angrier", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty }); 
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_IDareYou", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_Fatman", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPolice_Bentley", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_Subaru_WRX", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRBoss_Fourty7s", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPolice_G63", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty }); 
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_RedBeast", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPolice_SLS", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPolice_Mustang", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRBoss_MetalGear", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty }); 
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPolice_Camaro", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_ZR1", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPolice_AstonMartin", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPolice_FerrariFF", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_CivilDefence_Corvette", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRBoss_SniperZR1", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPolice_Corvette", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_Flaming", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPolice_Aventador", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPolice_NissanGTR", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_ChallengerDrag", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRBoss_Godzilla", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty }); 
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_GTR_Nismo", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPolice_SL63", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_Subaru_dirtslap", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_SuperStar", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });
		productPredefined.Add(new GoogleSkuInfo() { productId = "DRPremium_MazdaRX7_Max", title = string.Empty, description = string.Empty, price = string.Empty, bonus = string.Empty });

		// Gives every entry the "AED" code so the sort below can strip it from the price text.
		for (int i = 0; i < productPredefined.Count; i++)
		{
			productPredefined[i].priceCurrencyCode = "AED";
			productPredefined[i].type = string.Empty;
			productPredefined[i].priceAmountMicros = 0;
		}

		// Orders by numeric price when both prices parse after the currency code is removed, e.g.
		// "AED3.69" becomes 3.69. Entries with empty prices fail to parse and are compared as
		// strings instead.
		productPredefined.Sort((x, y) =>
		{
		    double xPrice;
		    double yPrice;

			var priceWithoutCurrency1 = x.price.Replace(x.priceCurrencyCode, string.Empty);
			var priceWithoutCurrency2 = y.price.Replace(y.priceCurrencyCode, string.Empty);

            if (double.TryParse(priceWithoutCurrency1, out xPrice) && double.TryParse(priceWithoutCurrency2, out yPrice))
		    {
		        return xPrice.CompareTo(yPrice);
		    }

			return String.Compare(priceWithoutCurrency1, priceWithoutCurrency2);
		});
	}

	void Start()
	{
		GoogleIAB.init(androidKey);

		// Invoke finds the method by its name string, so renaming IH_requestProductData breaks the
		// delayed inventory query.
		Invoke("IH_requestProductData", 1.0f);
	}

	public void IH_requestProductData()
	{
		// An empty catalogue is only logged; the query is still sent with an empty id array.
		if (productPredefined.Count <= 0)
		{
			Debug.Log("Google product ids are not loaded");
		}
		string[] skus = GetPredefinedIds();
		// The answer arrives later through queryInventorySucceededEvent or
		// queryInventoryFailedEvent.
		GoogleIAB.queryInventory(skus);
		Debug.Log("GoogleIAB queryInventory: " + skus.toJson());
		debugLabel = "GoogleIAB queryInventory: " + skus;
	}


	/// <summary>
	/// kicks off the purchase flow (assuming the item is in the billing response)
	/// </summary>
	public void IH_purchaseProduct(string pID, bool isGifting = false)
	{
		// Kept for consumePurchaseSucceededEvent, which runs after the store finishes the
		// purchase.
		this.isGifting = isGifting;
		MemoryManager.DoCleanup();
		// Ids that contain none of the prefix, "gold" or "money" (ignoring case) get the prefix.
		// For example, "Premium_ZR1" becomes "drPremium_ZR1" and is then compared as
		// "drpremium_zr1".
		if (!(pID.ToLower().Contains(InAppPrefix) || pID.ToLower().Contains("gold") || pID.ToLower().Contains("money")))
		{
			pID = InAppPrefix + pID;
		}
		if (ProductList != null && ProductList.Count > 0)
		{
			GoogleSkuInfo product = null;
			foreach (var productItem in ProductList)
			{
				// Exact comparison against the lowercased id, so only lowercase ProductList ids
				// can match.
				if (productItem.productId == pID.ToLower())
				{
					product = productItem;
					break;
				}
			}

			// An id not in ProductList is only logged; no purchase starts and the player sees no
			// message.
			if (product != null)
			{
				Debug.Log("preparing to purchase product: " + product.productId);
				debugLabel = "preparing to purchase product: " + product.productId;
				// The loading message is removed by DestroyMessage in whichever result handler
				// runs next.
				GuiManager.ShowMessage(gameObject, "Loading...");

				isRestoring = false;
				GoogleIAB.purchaseProduct(product.productId);
			}
			else
			{
				Debug.Log("product not found: " + pID);
				debugLabel = "product not found: " + pID;
			}
		}
		else
		{
			Debug.Log("No products to purchase.");
			debugLabel = "No products to purchase.";
		}
	}

	private void OnEnable()
	{
		// Each subscription here has a matching removal in OnDisable, so a disabled object gets no
		// store callbacks and handlers are not added twice on re-enable.
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	private void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}


	#region Event Handlers

	/// <summary>
	/// Billing availability is only logged; nothing here blocks purchases when billing is
	/// unsupported.
	/// </summary>
	void billingSupportedEvent()
	{
		Debug.Log("billingSupportedEvent");
		debugLabel = "billingSupportedEvent";
	}


	void billingNotSupportedEvent(string error)
	{
		Debug.Log("billingNotSupportedEvent: " + error);
		debugLabel = "billingNotSupportedEvent: " + error;
	}


	/// <summary>
	/// Runs after the delayed query; until then ProductList is null, and purchases and lookups find
	/// nothing.
	/// </summary>
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		GuiManager.DestroyMessage();
		Debug.Log(string.Format("queryInventorySucceededEvent skus : {0} and Purchases : {1}", skus.Count, purchases.Count));
		_purchases = new List<GooglePurchase>();				
		_purchases.AddRange(purchases);
		ProductList = new List<GoogleSkuInfo>();
		ProductList.AddRange(skus);


		// Applies the same price ordering as the catalogue sort in Awake, but to the store's
		// prices. The Get...ForItem lookups rely on this ascending order to return the cheapest
		// sufficient pack.
		ProductList.Sort((x, y) =>
		{
			double xPrice;
			double yPrice;

			var priceWithoutCurrency1 = x.price.Replace(x.priceCurrencyCode, string.Empty);
			var priceWithoutCurrency2 = y.price.Replace(y.priceCurrencyCode, string.Empty);

			if (double.TryParse(priceWithoutCurrency1, out xPrice) && double.TryParse(priceWithoutCurrency2, out yPrice))
			{
				return xPrice.CompareTo(yPrice);
			}

			return String.Compare(priceWithoutCurrency1, priceWithoutCurrency2);
		});
		Debug.Log("GoogleInAppManager : Total Products recieved in GoogleInAppManager.ProductList " + ProductList.Count);
		// Owned purchases go through the normal success path, so unconsumed packs are consumed and
		// credited. Hood unlocks, which are never consumed, are re-checked on every query.
		foreach (var purchase in _purchases)
		{
			// Set before each call and cleared after the loop, so popups stay hidden only during
			// the replay.
			isRestoring = true;
			Debug.Log(purchase.ToString() + "\n");
			purchaseSucceededEvent(purchase);
		}
		
		isRestoring = false;
		foreach (GoogleSkuInfo item in ProductList)
		{
			Debug.Log(item.ToString() + "\n");
		}

		// Also removes any object named "PopupMessage", in addition to DestroyMessage.
		GameObject msgObj = GameObject.Find("PopupMessage");
		if (msgObj != null)
		{
			Destroy(msgObj);
		}
	}


	/// <summary>
	/// A failed query leaves ProductList as it was (null on a first failure) and is not retried
	/// here.
	/// </summary>
	void queryInventoryFailedEvent(string error)
	{
		GuiManager.DestroyMessage();
		Debug.Log("queryInventoryFailedEvent: " + error);
		debugLabel = "queryInventoryFailedEvent: " + error;
	}

	/// <summary>
	/// Only logs; nothing is granted on this event.
	/// </summary>
	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		GuiManager.DestroyMessage();
		Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
		debugLabel = "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature;
	}

	/// <summary>
	/// Handles both live purchases and replays from the inventory query.
	/// </summary>
	void purchaseSucceededEvent(GooglePurchase purchase)
	{


		GuiManager.DestroyMessage();
		Debug.Log("purchaseSucceededEvent: " + purchase);
		debugLabel = "purchaseSucceededEvent: " + purchase.ToString();

		// A null purchase, or one whose package name differs, is rejected with a message and
		// grants nothing.
		if (purchase == null || !purchase.packageName.Equals("com.norvotor.dubairacing2"))
		{
			GuiManager.ShowOKMessage2("Transaction is Corrupted!", "Transaction or reciept is corrupted!", "Ok");
			return;
		}

		// Replayed purchases are already in the list, so only new ones are added.
		if (!_purchases.Contains(purchase))
		{
			_purchases.Add(purchase);
		}

		GoogleSkuInfo product = GetProductByID(purchase.productId);
		string[] s = product.productId.Split('_');

		// Matched against the catalogue ignoring case, because the catalogue keeps mixed case
		// while lookups use lowercase ids.
		GoogleSkuInfo productPD = productPredefined.Find(x => x.productId.Equals(product.productId, StringComparison.OrdinalIgnoreCase));

		if (productPD == null)
		{
			GuiManager.ShowOKMessage2(product.productId, "Product id is null", "Ok");
			return;
		}
		Debug.Log("purchasing product: " + productPD.productId);

		string itemID = productPD.productId.Replace(InAppPrefix.ToUpper(), string.Empty);
		string name = string.Empty;

		if (purchase.productId.Contains("unlock_next_hood_"))
		{
			// E.g. "drunlock_next_hood_4" gives areaId 4 and areaIndex 3.
			int areaId = int.Parse(s[3]);
			string text;
			int areaIndex = areaId - 1;
			// The hood is bought only while the area is still restricted and this exact receipt
			// JSON is not yet in InAppCertificates, so replaying the same purchase grants nothing
			// twice.
			if (WizardManager.Current.Profile.Areas[areaIndex].IsRestricted(out text) && !WizardManager.Current.Profile.InAppCertificates.Contains(purchase.originalJson))
			{
				WizardManager.Current.BuyHood(areaIndex, itemID, purchase.originalJson);
				var s2 = product.title;
				name = s2 + " Successfully";
				if (!isRestoring)
					GuiManager.ShowOKMessage2("Awesome!", name, "Ok");
			}
		}
		//Call to google store to consume the product
		else
		{
			// Every non-hood product is consumed first and credited only when
			// consumePurchaseSucceededEvent arrives; hood unlocks are never consumed.
			GoogleIAB.consumeProduct(purchase.productId);
		}
	}

	void purchaseFailedEvent(string error, int response)
	{		
		GuiManager.DestroyMessage();

		Debug.Log( "purchase failed with error: " + error);
		// The response code is ignored; the store's error text is shown as is.
		GuiManager.ShowOKMessage2("Purchase Failed", error, ":(");
	}



	/// <summary>
	/// Credits gold, money or a marketplace item once the store confirms consumption.
	/// </summary>
	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{				
		GuiManager.DestroyMessage();

		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
		debugLabel = "consumePurchaseSucceededEvent: " + purchase;

		GooglePurchase removeTarget = null;

		// Matched by orderId rather than by reference; at most the first match is removed.
		foreach (var p in _purchases)
		{
			if (p.orderId == purchase.orderId)
			{
				removeTarget = p;
				break;
			}
		}
		if(removeTarget != null)
			_purchases.Remove(removeTarget);

		GoogleSkuInfo product = GetProductByID(purchase.productId);
		string[] s = product.productId.Split('_');

		GoogleSkuInfo productPD = productPredefined.Find(x => x.productId.Equals(product.productId, StringComparison.OrdinalIgnoreCase));

		if (productPD == null)
		{
			GuiManager.ShowOKMessage2(product.productId, "Product id is null", "Ok");
			return;
		}
		Debug.Log("purchasing product: " + productPD.productId);

		// Strips "DR" from the catalogue id, e.g. "DRGold_105" becomes "Gold_105"; the item lookup
		// on it matters only for non-currency products.
		string itemID = productPD.productId.Replace(InAppPrefix.ToUpper(), string.Empty);
		string name = string.Empty;
		LorleMex.ProfileV0.Market.Item item = WizardManager.Current.Profile.MarketPlace.GetItem(itemID);

		// For gold packs the amount is the second id part, e.g. "drgold_170" adds 170. The grant
		// runs only when this receipt JSON is not yet in InAppCertificates, so a repeat is skipped
		// silently.
		if (itemID.ToLower().Contains("gold"))
		{
			// Updating GOLD

			// Get the new gold amount
			int newGold = int.Parse(s[1].ToString());
			//Check if transaction has already been performed
			if (!WizardManager.Current.Profile.InAppCertificates.Contains(purchase.originalJson))
			{
				// Add gold to profile
				WizardExtender.BuyGems(WizardManager.Current, newGold, product.productId, purchase.originalJson);
				name = "_t " + product.title + " t_ added to your account";
				if (!isRestoring)
					GuiManager.ShowOKMessage2("Awesome!", name, "Ok");
			}
		}
		else if (itemID.ToLower().Contains("money"))
		{
			// Updating MONEY

			// Get the new money amount
			int newMoney = int.Parse(s[1].ToString());
			//Check if transaction has already been performed
			if (!WizardManager.Current.Profile.InAppCertificates.Contains(purchase.originalJson))
			{
				// Add money to profile
				WizardExtender.BuyMoney(WizardManager.Current, newMoney, product.productId, purchase.originalJson);
				// Money packs follow the gold path, e.g. "drmoney_65000" adds 65000 through
				// BuyMoney.
				name = "_t " + product.title + " t_ added to your account";
				if (!isRestoring)
					GuiManager.ShowOKMessage2("Awesome!", name, "Ok");
			}
		}
		else if (item != null && !WizardManager.Current.Profile.InAppCertificates.Contains(purchase.originalJson))
		{
			// Save original JSON to avoid transaction duplication
			if (isGifting && item.Category == LorleMex.ProfileV0.Market.Category.Car)
			{
				// Copy Item Reference
				item = item.CreateCopy();

				// Change the item category
				item.Category = LorleMex.ProfileV0.Market.Category.GiftingCar;
			}
			// For a gift purchase of a car, the item passed here is a copy recategorised as
			// GiftingCar, so the marketplace entry keeps its own Car category.
			WizardManager.Current.BuyItem(item, false, purchase.originalJson);

			name = " _t " + product.title + " t_ has been added to your Garage";
			// The popup is also withheld until the tutorial is finished.
			if (WizardManager.Current.Profile.TutorialFinished && !isRestoring)
				GuiManager.ShowOKMessage2("Awesome!", name, "Ok");
		}




	}

	void consumePurchaseFailedEvent(string error)
	{
		GuiManager.DestroyMessage();

		Debug.Log("consumePurchaseFailedEvent: " + error);
		debugLabel = "consumePurchaseFailedEvent: " + error;
		// The purchase stays unconsumed and nothing is credited here.
		GuiManager.ShowOKMessage2("Purchase Failed", error, ":(");
	}

	#endregion


	IEnumerator IH_LogTransaction(GooglePurchase p)
	{
		yield break;
	}

	//returns the set of money to buy the item.
	public static GoogleSkuInfo GetMoneyForItem(LorleMex.ProfileV0.Market.Item item)
	{
		// Because ProductList is sorted by ascending price, this returns the first money pack that
		// lifts current money to the item price. With 20000 money and a price of 80000, the 30000
		// pack reaches 50000 and is skipped; the 65000 pack reaches 85000 and is returned.
		if (ProductList != null)
		{
			foreach (GoogleSkuInfo product in ProductList)
			{
				if (product.productId.Contains("money"))
				{
					string[] p = product.productId.Split('_');
					int productValue = int.Parse(p[1]);
					double totalItemMoney = WizardManager.Current.Profile.Money + productValue;
					if (totalItemMoney >= item.Price)
						return product;
				}
			}
			// If no pack is enough, the 6000000 pack is returned when it is listed.
			foreach (GoogleSkuInfo product in ProductList)
			{
				if (product.productId.Contains("drmoney_6000000"))
				{
					return product;
				}
			}
		}

		// Also reached when the list exists but neither loop returns a product.
		Debug.LogError("Product list not retrieved yet, returning..");
		return null;
	}

	/// <summary>
	/// Gets the gem product by amount.
	/// </summary>
	/// <returns>The gem product by amount.</returns>
	/// <param name="gold">Gold.</param>
	public static GoogleSkuInfo GetGoldProductByAmount(int gold)
	{
		// Same search as GetMoneyForItem, but over gold packs, using Profile.Gems and the
		// requested amount.
		if (ProductList != null)
		{
			foreach (GoogleSkuInfo product in ProductList)
			{
				if (product.productId.Contains("gold"))
				{
					string[] p = product.productId.Split('_');
					int productValue = int.Parse(p[1]);
					double totalGold = WizardManager.Current.Profile.Gems + productValue;
					if (totalGold >= gold)
						return product;
				}
			}
			foreach (GoogleSkuInfo product in ProductList)
			{
				if (product.productId.Contains("drmoney_6000000"))
				{
					return product;
				}
			}
		}
		Debug.LogError("Product list not retrieved yet, returning..");
		return null;
	}

	/// <summary>
	/// Gets the gem for item.
	/// </summary>
	/// <returns>The gem for item.</returns>
	/// <param name="item">Item.</param>
	public static GoogleSkuInfo GetGoldForItem(LorleMex.ProfileV0.Market.Item item)
	{
		// Like GetGoldProductByAmount, but the target is item.Gold and the fallback is the 10000
		// gold pack.
		if (ProductList != null)
		{
			foreach (GoogleSkuInfo product in ProductList)
			{
				if (product.productId.Contains("gold"))
				{
					string[] p = product.productId.Split('_');
					int productValue = int.Parse(p[1]);
					double totalGold = WizardManager.Current.Profile.Gems + productValue;
					if (totalGold >= item.Gold)
						return product;
				}
			}
			foreach (GoogleSkuInfo product in ProductList)
			{
				if (product.productId.Contains("drgold_10000"))
				{
					return product;
				}
			}
		}
		Debug.LogError("Product list not retrieved yet, returning..");
		return null;
	}

	/// <summary>
	/// Returns the amount encoded in a gold or money id, or the area number for a hood unlock.
	/// Otherwise, or when the id is not in ProductList, it returns -1.
	/// </summary>
	public static int GetValueOfInApp(string product_id)
	{		
		GoogleSkuInfo product = GetProductByID(product_id);
		if (product != null)
		{
			string[] p = product.productId.Split('_');
			if (product.productId.ToLower().Contains("money") || product.productId.ToLower().Contains("gold"))
			{
				return int.Parse(p[1]);
			}
			else if (product.productId.ToLower().Contains("unlock_next_hood_"))
			{
				int hoodIndex = int.Parse(p[3].ToString());
				// A number above the area count is reduced by 10, e.g. with 6 areas "..._hood_12"
				// returns 2.
				if (hoodIndex > WizardManager.Current.Profile.Areas.Count)
				{
					hoodIndex -= 10;
				}
				return hoodIndex;
			}
		}
		return -1;
	}

	public static GoogleSkuInfo GetProductByID(string id)
	{
		// Returns null until the inventory query has filled the list.
		if (ProductList == null || ProductList.Count == 0)
		{
			Debug.Log("Product  list is empty");
			return null;
		}
		// Same prefix rule as IH_purchaseProduct, but the comparison below ignores case.
		if (!(id.ToLower().Contains(InAppPrefix) || id.ToLower().Contains("gold") || id.ToLower().Contains("money")))
		{
			id = InAppPrefix + id;
		}
		// Collects every id, used only for the not-found log.
		var list = new List<string>();
		for (int i = 0; i < ProductList.Count; i++)
		{
			list.Add(ProductList[i].productId);
			if (ProductList[i].productId.Equals(id, StringComparison.OrdinalIgnoreCase))
			{
				// Returns a new object with copied fields, so changes made by the caller leave
				// ProductList unchanged.
				GoogleSkuInfo product1 = new GoogleSkuInfo
				{
					productId=ProductList[i].productId, 
					title=ProductList[i].title, 
					price=ProductList[i].price,
					description=ProductList[i].description, 
					bonus=ProductList[i].bonus,
					type=ProductList[i].type,
					priceCurrencyCode=ProductList[i].priceCurrencyCode,
					priceAmountMicros=ProductList[i].priceAmountMicros
				};
				return product1;
			}
		}
		var ids = string.Join(",", list.ToArray());
		Debug.Log("Not found : " + id + " in ids " + ids);

		return null;
	}

	public static string GetProductBonus(string id)
	{
		// Searches the predefined catalogue rather than the store list, ignoring case; returns an
		// empty string when the id is unknown.
		GoogleSkuInfo iapProduct = productPredefined.Find(x => x.productId.Equals(id, StringComparison.OrdinalIgnoreCase));
		if (iapProduct == null)
		{
			Debug.LogError("GetProductBonus : Product Not found");
			return string.Empty;
		}
		return iapProduct.bonus;
	}
}
