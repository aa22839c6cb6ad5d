/*
 * Drives in-app purchases for one store item, or for a restore handler when the object is named
 * "PurchaseHandler". Start and OnEnable derive ownership from persisted CryptoManager flags and
 * GameManager fields, then flip the item's buy toggle. Buy picks a store ID from the product type
 * and platform flags, then starts the loading animation. It records this object on PurchaseHandler
 * and passes it the ID. The static GameManager.isPurchasing flag, isBusy, loading and the
 * UI-Manager's active state are shared by ShowLoading, CloseLoading and the success, cancel and
 * fail coroutines. SuccessProcess writes the granted content, closes the loading display and
 * rechecks ownership.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PurchasingTriggers : MonoBehaviour {
	
	/// <summary>
	/// When true, ownership checks and the header text lookup are skipped.
	/// </summary>
	public bool isRestorer = false;
	/// <summary>
	/// True while a transaction's loading display runs; ShowLoading loops on it, and OnEnable
	/// leaves the header text alone while it is set.
	/// </summary>
	private bool isBusy = false;
	/// <summary>
	/// Cash credited on success for tier products and the allTheThings bonus; on Android it also
	/// picks the tier ID, e.g. 60000 gives "tier.2".
	/// </summary>
	public int purchaseAmount = 0;
	private SpriteText textLoading = null;
	/// <summary>
	/// Gates the dots animation in ShowLoading; cancel, fail and CloseLoading clear it so the loop
	/// stops animating.
	/// </summary>
	private bool loading = true;
	private StoreKitManager storeKit = null;
	private GameObject UIManager = null;
	/// <summary>
	/// Once CheckOwnership sets this, no code in this class clears it, so later checks return early
	/// and Buy refuses the item.
	/// </summary>
	private bool alreadyPurchased = false;
	private bool hasPrice = false;
	private string storePrice = "";
	public GameObject backgroundBlack = null;
	public productType currentProduct = new productType();
	/// <summary>
	/// Set by Buy and left unchanged when no branch matches; SuccessProcess builds its
	/// purchase-count key from it.
	/// </summary>
	private string purchaseID = "";
	
	/// <summary>
	/// Awake runs before Start and OnEnable, so isRestorer is settled before either reads it.
	/// </summary>
	public void Awake(){
		if(gameObject.name == "PurchaseHandler")
			isRestorer = true;
	}
	
	public void Start () 
	{
		// The leading slash finds only a root-level object; its active flag locks the menu during
		// a purchase.
		UIManager = GameObject.Find("/UI-Manager");
		
		if(!isRestorer)
		{
			// Climbs three parents to LooseItems/header_text, so an item must sit exactly that
			// deep under its panel or this line throws.
			textLoading = (SpriteText)transform.parent.parent.parent.Find("LooseItems/header_text").gameObject.GetComponent(typeof(SpriteText));
			CheckOwnership();
			
			if(!hasPrice)
				CheckPrice();
		}
	}
	
	public void OnEnable()
	{
		// Rechecks ownership a frame after each re-enable, so a product bought while the item was
		// hidden shows as owned.
		if(!isRestorer && !alreadyPurchased)
			StartCoroutine(CheckOwnership(1));
			
		// Hide info text
		if(!isBusy && textLoading)
			textLoading.Text = "";
	}
	
	// Check the price on this item
	public void CheckPrice()
	{
	}
		
	// Check if the user has already purchased the item
	public IEnumerator CheckOwnership(int delay)
	{
		// Waits one frame before checking.
		yield return null;
		CheckOwnership();
	}
		
	/// <summary>
	/// Sets alreadyPurchased from stored state: doubleWinnings when the multiplier exceeds 1.1 (a
	/// purchase sets it to 2), unlockTracks when Unlock_Quickrace is 1, unlockCars and allTheThings
	/// when their keys exist.
	/// </summary>
	public void CheckOwnership()	
	{
		CheckPrice();
	
		if(isRestorer)
			return;
			
		if(alreadyPurchased)
			return;
		
		if(currentProduct == productType.doubleWinnings)
		{
			if(GameManager.cupRaceWinningsMultiplier > 1.1f)
				alreadyPurchased = true;
		}
		
		if(currentProduct == productType.unlockTracks)
		{
			if(CryptoManager.GetInt("Unlock_Quickrace")==1)
				alreadyPurchased = true;
		}	
		
		if(currentProduct == productType.unlockCars)
		{
			if(CryptoManager.HasKey("ownsCarUnlocks"))
				alreadyPurchased = true;
				
		}	
		
		
		if(currentProduct == productType.allTheThings)
		{
			if(CryptoManager.HasKey("ownsAllTheThings"))
				alreadyPurchased = true;
		}
		
		// Owning allTheThings marks every product owned except gift and the six cash tiers, which
		// stay buyable.
		if(currentProduct != productType.gift && CryptoManager.HasKey("ownsAllTheThings"))
		{
			
			if( currentProduct != productType.tier1
				&&currentProduct != productType.tier2
				&&currentProduct != productType.tier3
				&&currentProduct != productType.tier4
				&&currentProduct != productType.tier5
				&&currentProduct != productType.tier6
			)
			
			alreadyPurchased = true;
		}	
				
		// Because of the early return above, this block runs only on the call that first finds
		// ownership, so the toggle flips once.
		if(alreadyPurchased)
		{
			if (gameObject.name =="Item3") print("/UI-Container/Panel-Sponsorship/Scroll Menu/Mover/"+gameObject.name+"/toggle_buy");
			Debug.Log("/UI-Container/Panel-Sponsorship/Scroll Menu/Mover/"+gameObject.name+"/toggle_buy");
			// The item's name must match its row under the sponsorship scroll list, or Find
			// returns null and this throws.
			GameObject.Find("/UI-Container/Panel-Sponsorship/Scroll Menu/Mover/"+gameObject.name+"/toggle_buy").SendMessage("ToggleState");	
			
			print(gameObject.name+" was flagged as owned with the product type "+currentProduct);
			
			// This holds for every product other than gift, so owned rows get their Price label
			// blanked.
			if (
			currentProduct == productType.tier1
				|| currentProduct == productType.tier2
				|| currentProduct == productType.tier3
				|| currentProduct == productType.tier4
				|| currentProduct == productType.tier5
				|| currentProduct == productType.tier6
				|| currentProduct != productType.gift
			)
			
			((SpriteText)GameObject.Find("/UI-Container/Panel-Sponsorship/Scroll Menu/Mover/"+gameObject.name+"/Price").GetComponent(typeof(SpriteText))).Text = "";
		}
	}
	
	/// <summary>
	/// DontRequireReceiver avoids an error if nothing handles "beep", but /MenuLogic must exist.
	/// </summary>
	public void MenuBeep()
	{
		// Find the menu logic object and have it play a beep
		GameObject.Find("/MenuLogic").SendMessage("beep", SendMessageOptions.DontRequireReceiver);
	}
	
	public void SuccessSound()
	{
		// Find the menu logic object and have it play a beep
		GameObject.Find("/MenuLogic").SendMessage("sponsorSound", SendMessageOptions.DontRequireReceiver);	
	}
		
	
	/// <summary>
	/// Ignored while any item is purchasing, because the flag is static, and also when owned or
	/// while UI-Manager is inactive, which ShowLoading uses as a lock.
	/// </summary>
	public void Buy()
	{
		if(GameManager.isPurchasing)
			return;
		
		if(this.alreadyPurchased || !UIManager.active)
		{
			print("User already owns this ");
			return;
		}
		
		// A gift only opens the store's gift page in the browser and ends without touching the
		// shared purchase state; the HD flag picks the page.
		if(currentProduct == productType.gift)
		{
			isBusy = true;		
			if(GameManager.isHD)
				Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=YOUR_HD_APP_ID&productType=C&pricingParameter=STDQ");
			else
				Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=YOUR_APP_ID&productType=C&pricingParameter=STDQ");	
			
			isBusy = false;
			return;
		}
		
		// The flag must be set before ShowLoading starts, because the coroutine runs to its first
		// yield at once and breaks if isPurchasing is false.
		GameManager.isPurchasing = true;
		UIManager.active = false;
		MenuBeep();
		StartCoroutine(ShowLoading());
		
		if(!GameManager.isHD && currentProduct == productType.doubleWinnings)
			purchaseID = "com.lanvavia.minimoto.double";
			
		if(GameManager.isHD && currentProduct == productType.doubleWinnings)
			purchaseID = "com.lanvavia.minimotorhd.doubleHD";
			
		// Android checks follow the HD ones, so with isDroid set the short ID overwrites either
		// earlier value, e.g. doubleWinnings ends as "doubleprize".
		if(GameManager.isDroid && currentProduct == productType.doubleWinnings)
			purchaseID = "doubleprize";
			
		if(!GameManager.isHD && currentProduct == productType.unlockCars)
			purchaseID = "com.lanvavia.minimoto.unlockcars";
			
		if(GameManager.isHD && currentProduct == productType.unlockCars)
			purchaseID = "com.lanvavia.minimotorhd.unlockcarsHD";
			
		if(GameManager.isDroid && currentProduct == productType.unlockCars)
			purchaseID = "unlockcars";
						
		if(!GameManager.isHD && currentProduct == productType.unlockTracks)
			purchaseID = "com.lanvavia.minimoto.unlockquickrace";
			
		if(GameManager.isHD && currentProduct == productType.unlockTracks)
			purchaseID = "com.lanvavia.minimotorhd.unlockquickraceHD";
			
		if(GameManager.isDroid && currentProduct == productType.unlockTracks)
			purchaseID = "unlocktracks";
			
		if(!GameManager.isHD && currentProduct == productType.allTheThings)
			purchaseID = "com.lanvavia.minimoto.allthethings";
			
		if(GameManager.isHD && currentProduct == productType.allTheThings)
			purchaseID = "com.lanvavia.minimotorhd.allthethings";
			
		if(GameManager.isDroid && currentProduct == productType.allTheThings)
			purchaseID = "allthethings";
		
		// Tier IDs are set only on Android and only for these six amounts; any other amount keeps
		// the previous purchaseID.
		if(currentProduct == productType.tier1 || currentProduct == productType.tier2||currentProduct == productType.tier3 
						||currentProduct == productType.tier4||currentProduct == productType.tier5 || currentProduct == productType.tier6 )
		{
			if(purchaseAmount == 30000 && GameManager.isDroid)
				purchaseID = "tier.1";
			
			if(purchaseAmount == 60000  && GameManager.isDroid)
				purchaseID = "tier.2";
			
			if(purchaseAmount == 100000 && GameManager.isDroid)
				purchaseID = "tier.3";
			
			if(purchaseAmount == 200000  && GameManager.isDroid)
				purchaseID = "tier.4";
			
			if(purchaseAmount == 500000  && GameManager.isDroid)
				purchaseID = "tier.5";
			
			if(purchaseAmount == 1000000 && GameManager.isDroid)
				purchaseID = "tier.6";	
		}
		
		Debug.Log("This is the product value! "+purchaseID);
		
		// Stores this item on PurchaseHandler before the request is made.
		PurchaseHandler.productToUpdate = gameObject;
		// Send the product to the purchase handler
		
		PurchaseHandler.PurchaseProduct(purchaseID);
	}
	
	// ------- Fill in if they are a fake (Editor) ---------
	public IEnumerator FakeIt()
	{
		// Runs the same success path as a real purchase, two seconds later.
		yield return new WaitForSeconds(2);
		SuccessProcess();
	}
	
	// Restore a previously purchased product
	public IEnumerator RestoreProcess(string productName)
	{
		// Defers the restore until MainMenu is the loaded scene, checking every half second.
		while(Application.loadedLevelName != "MainMenu")
			yield return new WaitForSeconds(0.5f);
		
		// Each grant is skipped when already owned, so repeating a restore does not apply it
		// twice; names match the Android IDs used in Buy.
		if (!string.IsNullOrEmpty(productName))
		{
			if (!CryptoManager.HasKey("ownsAllTheThings") && productName == "allthethings")
			{		
		
				CryptoManager.SetInt("ownsAllTheThings", 1);
				
				GameManager.cupRaceWinningsMultiplier = 2;
				CryptoManager.SetFloat("cupRaceWinningsMultiplier", 2);
				
				UnlockCars();
				
				P31Prefs.SetInt("Unlock_Quickrace",1);
				for(int x = 0;x<GameManager.quickraceTrackLocked.Length;x++)
					GameManager.quickraceTrackLocked[x] = false;	
				
				
						// Credits this component's purchaseAmount, refreshes the menu's cash
						// display and saves the total.
						GameManager.careerCash += purchaseAmount;
						GameObject.Find("/MenuLogic").SendMessage("UpdateCareerCashDisplay",SendMessageOptions.DontRequireReceiver);
						GameObject.Find("/MenuLogic").SendMessage("sponsorSound",SendMessageOptions.DontRequireReceiver);
						P31Prefs.SetInt("careerCash",GameManager.careerCash);
						
						// Update upgrade bets here
						GameObject.Find("/MenuLogic").SendMessage("UpdateUpgradePriceDisplays",SendMessageOptions.DontRequireReceiver);
						
				
			}
		
		   if (CryptoManager.GetInt("Unlock_Quickrace")!=1 && productName== "unlocktracks")
			{
				CryptoManager.SetInt("Unlock_Quickrace", 1);
				for(int x = 0;x<GameManager.quickraceTrackLocked.Length;x++)
					GameManager.quickraceTrackLocked[x] = false;	
			}
		

		    if (CryptoManager.GetInt("ownsCarUnlocks") != 1 && productName == "unlockcars")
			{
				// Flags every car with a positive price, plus the first four cars regardless of
				// price, as unlocked; carPurchasePrice must be at least as long as carDisplayName.
				for(int z = 0; z < GameManager.carDisplayName.Length; z++)
				{
					if(GameManager.carPurchasePrice[z] > 0)
						P31Prefs.SetInt(GameManager.carDisplayName[z] + "_unlocked", 1);	
				
					if(z < 4)							
						P31Prefs.SetInt(GameManager.carDisplayName[z] + "_unlocked", 1);	
				}				
			
			
			CryptoManager.SetInt("ownsCarUnlocks", 1);
			}
		
		    // A multiplier below 1.1 means not yet doubled; the grant sets and stores 2.
		    if (GameManager.cupRaceWinningsMultiplier < 1.1f && productName == "doubleprize")
			{
				GameManager.cupRaceWinningsMultiplier = 2;
				CryptoManager.SetFloat("cupRaceWinningsMultiplier", 2);
			}
			


			}
	}
	
	/// <summary>
	/// Grants content for currentProduct, then restores the menu and reruns CheckOwnership so the
	/// row shows as owned.
	/// </summary>
	public void SuccessProcess()
	{
		bool isUpgrade = true;
		
		Debug.Log("!!!!!!!!!!!!!!!!!!!!SuccessProcess "+currentProduct);
		SuccessSound();
		
		// Restore counter	
		int purchaseCount = CryptoManager.GetInt("" + purchaseID + "_purchaseCount");
		CryptoManager.SetInt("" + purchaseID + "_purchaseCount", purchaseCount);
				
		if(!alreadyPurchased || UIManager.active == isUpgrade)
		{
			print(purchaseAmount);
			// Grab the amount and put it in the user's cash 'account'
			if(currentProduct == productType.tier1 || currentProduct == productType.tier2||currentProduct == productType.tier3 
				||currentProduct == productType.tier4||currentProduct == productType.tier5 || currentProduct == productType.tier6 )
			{
				GameManager.careerCash += purchaseAmount;
				print("Adding "+purchaseAmount+" To Cash ");
				
				GameObject.Find("/MenuLogic").SendMessage("UpdateCareerCashDisplay",SendMessageOptions.DontRequireReceiver);
				GameObject.Find("/MenuLogic").SendMessage("sponsorSound",SendMessageOptions.DontRequireReceiver);
				CryptoManager.SetInt("careerCash",GameManager.careerCash);
			}
			
			// Do what we need to do to allow this content
			if(currentProduct == productType.allTheThings || currentProduct == productType.restore)
			{
				if(CryptoManager.GetInt("ownsAllTheThings") != 1)
				{
					CryptoManager.SetInt("ownsAllTheThings",1);
					
					GameManager.cupRaceWinningsMultiplier = 2;
					CryptoManager.SetFloat("cupRaceWinningsMultiplier", 2);
					
					UnlockCars();
					
					CryptoManager.SetInt("Unlock_Quickrace",1);
					for(var x = 0;x<GameManager.quickraceTrackLocked.Length;x++)
						GameManager.quickraceTrackLocked[x] = false;	
						
					// The bonus cash is paid only while AllTheThingsRestored is 0; it is then set
					// to 1, so a later grant pays nothing.
					if(!CryptoManager.HasKey("AllTheThingsRestored"))
						CryptoManager.SetInt("AllTheThingsRestored", 0);
						
					if(CryptoManager.GetInt("AllTheThingsRestored") == 0)
					{
						GameManager.careerCash += purchaseAmount;
						GameObject.Find("/MenuLogic").SendMessage("UpdateCareerCashDisplay",SendMessageOptions.DontRequireReceiver);
						GameObject.Find("/MenuLogic").SendMessage("sponsorSound",SendMessageOptions.DontRequireReceiver);
						CryptoManager.SetInt("careerCash",GameManager.careerCash);
						
						// Update upgrade bets here
						GameObject.Find("/MenuLogic").SendMessage("UpdateUpgradePriceDisplays",SendMessageOptions.DontRequireReceiver);
							
						CryptoManager.SetInt("AllTheThingsRestored",1);
					}
				}
			}
			
			// This sets the multiplier to 2 with no check; CheckOwnership reads anything above 1.1
			// as owned.
			if(currentProduct == productType.doubleWinnings)
			{
				GameManager.cupRaceWinningsMultiplier = 2;
				CryptoManager.SetFloat("cupRaceWinningsMultiplier", 2);
			}
			
			if(currentProduct == productType.unlockTracks)
			{
				CryptoManager.SetInt("Unlock_Quickrace",1);
				for(var x = 0;x<GameManager.quickraceTrackLocked.Length;x++)
					GameManager.quickraceTrackLocked[x] = false;
			}
			
			if(currentProduct == productType.unlockCars)
				UnlockCars();
			
			
		}
		
		// Restores the menu first, then rechecks ownership so the toggle and price label update.
		CloseLoading();
		CheckOwnership();
		isBusy = false;	
	}
	
	/// <summary>
	/// For each car with a positive price, stores its unlock flag and sends MenuLogic
	/// "name_unlocked|index"; RequireReceiver logs an error if nothing handles UnlockCachedCars.
	/// Cars below index four get only the flag. ownsCarUnlocks, which CheckOwnership reads, is set
	/// last.
	/// </summary>
	public void UnlockCars()
	{
		for(int z = 0; z < GameManager.carDisplayName.Length; z++)
		{
			if(GameManager.carPurchasePrice[z] > 0)
			{
				CryptoManager.SetInt(GameManager.carDisplayName[z] + "_unlocked", 1);	

				((MenuLogic)GameObject.Find("MenuLogic").GetComponent(typeof(MenuLogic))).SendMessage("UnlockCachedCars", GameManager.carDisplayName[z] + "_unlocked|"+z, SendMessageOptions.RequireReceiver);
				
			}
			if(z < 4)							
				CryptoManager.SetInt(GameManager.carDisplayName[z] + "_unlocked", 1);
		}				
		
		CryptoManager.SetInt("ownsCarUnlocks", 1);
	}
	
	/// <summary>
	/// Every half second the header text cycles; i is incremented before use and runs 1, 2, 3, 0,
	/// so it shows two dots, three dots, no dots, then one dot. It stops when isPurchasing or
	/// isBusy is cleared, or after 60 ticks (about 30 seconds). With loading cleared it waits a
	/// frame at a time until isBusy drops.
	/// </summary>
	public IEnumerator ShowLoading()
	{
		isBusy = true;
		loading = true;
		UIManager.active = false;	
		backgroundBlack.active = true;
		
		int amountOfTimePassed = 0;
		string storeName = "Accessing iTunes";
		if(GameManager.isDroid)
			storeName = "Accessing Google Play";
		
		int i = 0;
		
		while(isBusy)
		{
			if(loading)
			{
				amountOfTimePassed++;
				
				if(!(GameManager.isPurchasing))
				{
					break;
				}
				
				if(amountOfTimePassed > 60)
				{
					isBusy = false;
					break;
				}
			
				
				i++;
				if(i > 3)
					i = 0;
				
				if(i == 0)
					textLoading.Text = storeName+".";
				
				if(i == 1)
					textLoading.Text = storeName+"..";
				
				if(i == 2)
					textLoading.Text = storeName+"...";
				
				if(i == 3)
					textLoading.Text = storeName;
				
				yield return new WaitForSeconds(0.5f);
			}
			
			yield return null;
		}
		
		textLoading.Text = "";
		CloseLoading();
	}
	
	/// <summary>
	/// Clears the shared purchasing flag and reactivates UI-Manager, finding it again if the
	/// reference is null; ShowLoading's exit calls this a second time.
	/// </summary>
	public void CloseLoading()
	{
		loading = false;
		GameManager.isPurchasing = false;
		
		print(" backgroundBlack : "+(backgroundBlack == null)+" UIManager : "+(UIManager == null)+" textLoading: "+(textLoading == null));
		
		isBusy = false;
		backgroundBlack.active = false;
		if(UIManager == null)
			UIManager = GameObject.Find("UI-Manager");
		
		UIManager.active = true;
		
		textLoading.Text = "";
	}
	
	// User cancelled a process
	public IEnumerator CancelProcess()
	{
		// Shows the cancel text for two seconds, then clears isBusy so ShowLoading's loop ends,
		// and closes the loading display.
		print("User cancelled because they're poor");
		
		loading = false;
		
		// RestoreTrigger
		if(gameObject.name != "StoreKitEventListener")
			textLoading.Text = "Cancelled transaction...";
		
		yield return new WaitForSeconds(2);
		
		isBusy = false;
		CloseLoading();
		
		// RestoreTrigger
		if(gameObject.name != "StoreKitEventListener")
			if(GameManager.isDroid)
				textLoading.Text = "Purchase content with Google Play";
			else
				textLoading.Text = "Purchase content with your iTunes account";
		
		textLoading.Text = "";
	}
	
	// Something broke with the purchase process
	public IEnumerator FailProcess()
	{
		// Shows a platform-specific failure text for two seconds before releasing the loading
		// state, as cancel does.
		print("Failed transaction process");
		
		loading = false;
		
		if(GameManager.isDroid)
			textLoading.Text = "Google Play Transaction Failed";
		else
			textLoading.Text = "iTunes Transaction Failed";
				
		yield return new WaitForSeconds(2);
		
		isBusy = false;
		CloseLoading();
	}
	
	/// <summary>
	/// Opens the same gift page as Buy's gift branch, without touching isBusy.
	/// </summary>
	public void giftGame()
	{
		if(GameManager.isHD)
			Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=YOUR_HD_APP_ID&productType=C&pricingParameter=STDQ");
		else
			Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=YOUR_APP_ID&productType=C&pricingParameter=STDQ");
	}
	
	public void Main () {}
}
