/*
 * Drives the menu flow between the garage upgrade screen, the sponsor store, the championship
 * chooser and the cup-select screen. Shared state (isBusy, sponsorReturn, droidTrack, navToCups,
 * the pending upgrade levels) and GameManager statics such as cupCurrentChampionship and
 * cup_tracer decide which panels a button opens and where a later cancel or confirm returns to.
 * Transitions play the "Garage-To-Cups" or "Car-To-Garage" camera clip forward or reversed, and
 * panels are timed off the clip length. The third championship sits behind a one-time 25000 cash
 * purchase stored in the "newCareerPurshased" preference.
 */
using UnityEngine;

public partial class MenuLogic : MonoBehaviour {

	/// <summary>
	/// Loads the saved level of each of the four stats for a car; the key uses the one-based car
	/// number, so carNo 0 reads "car1Tires", "car1Nitro" and so on. Slots 0 to 3 are tires, nitro,
	/// acceleration and speed, the same order CheckUpgradeAvailability indexes.
	/// </summary>
	public void GetUpgradeLevelsForCar(int carNo) {
		currentStatUpgradeLevel[0] = CryptoManager.GetInt("car" + (carNo+1) + "Tires");
		currentStatUpgradeLevel[1] = CryptoManager.GetInt("car" + (carNo+1) + "Nitro");
		currentStatUpgradeLevel[2] = CryptoManager.GetInt("car" + (carNo+1) + "Accel");
		currentStatUpgradeLevel[3] = CryptoManager.GetInt("car" + (carNo+1) + "Speed");
		CheckUpgradeAvailability();
		textUnlockInCareer.active=false;
	}

	/// <summary>
	/// Enables or greys out each stat's purchase button. The cap is read for currentCar, not for
	/// the car just loaded, so callers keep the two in step.
	/// </summary>
	public void CheckUpgradeAvailability () {
		for (int i = 0; i < 4; i++) {
			// The cap test runs first, so the price lookup below is only reached for a level under
			// the car's cap. Example: saved level 2 plus 1 pending gives 3; with a cap of 3 the
			// button is greyed.
			if (currentStatUpgradeLevel[i] + tempStatUpgradeLevel[i] >= GameManager.carNumUpgrades[currentCar][i]) {
				ghostButton(purchaseButtons[i], true);
				continue;
			}
			// The price is the cost of the next level, indexed by the combined saved and pending
			// level.
			if (GameManager.careerCash < GameManager.upgradeValue[i][currentStatUpgradeLevel[i] + tempStatUpgradeLevel[i]]) {
				ghostButton(purchaseButtons[i], true);
				continue;
			} else {
				ghostButton(purchaseButtons[i], false);
			}
		}
	}

	/// <summary>
	/// Backs out of the save-confirm dialog and discards pending upgrades. From the sponsor store
	/// it returns to the sponsor panel; otherwise it reopens the upgrades panel.
	/// </summary>
	public void garageCancel () {
	
		if (garageStore)
		{
			panelConfirm.Invoke("Dismiss", 0);
			UndoUpgrades();
			CheckUpgradeAvailability();
			// An empty value or "cup" is kept as is; any other origin becomes "garage", so the
			// sponsor panel later returns to the garage.
			if (sponsorReturn != string.Empty && sponsorReturn != "cup")
				sponsorReturn = "garage";
			sponsorPanel.Invoke("BringIn", 0.25f);
			sponsorTextContainer.SetActiveRecursively(true);
			garagePanel.Invoke("Dismiss", 0);
			upgradesPanel.Invoke("Dismiss", 0);
			carPerformancePanel.Invoke("Dismiss", 0);
			StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
			winningsTextContainer.SetActiveRecursively(false);
			chooseCareerPanel.Invoke("Dismiss", 0);
			careerTrophyCupsContainer.SetActiveRecursively(false);
			UpdateCareerCashDisplay();
			
			// When the store was opened from the cup screen, the cup-select visuals are also
			// hidden so only the sponsor panel remains.
			if (sponsorReturn == "cup")
			{
				cupGUIPanels[0].transform.parent.gameObject.SetActiveRecursively(false);
				winningsTextContainer.SetActiveRecursively(false);
				cupPrizeOverlay.SetActiveRecursively(false);
				cupsPanel.Invoke("Dismiss", 0);
				cupSelectGUI.gameObject.active = false;
				StartCoroutine(timedActiveRecursively(cupSelectOverlayPanel, false, 0));
				cupLocks[0].transform.parent.gameObject.SetActiveRecursively(false);
				UpdateCareerCashDisplay();
			}
		} else {
			beep();
			// Unlike the store branch, this path clears isBusy so garage input works again once
			// the upgrades panel is back.
			droidTrack = 8;
			sponsorReturn = string.Empty;
			panelConfirm.Invoke("Dismiss", 0);
			upgradesPanel.Invoke("BringIn", 0.20f);
			StartCoroutine(timedActiveRecursively(upgradesTextContainer, true, 0.20f));
			UndoUpgrades();
			isBusy = false;
		}
	}
	
	/// <summary>
	/// Commits pending upgrades and continues to wherever the confirm dialog was opened for: the
	/// cup screens when navToCups is set, the sponsor store, or back to car select.
	/// </summary>
	public void garageConfirmSave(){
		beep();
		ApplyUpgrades();
		// Must be zeroed before GotoCheckCupSelect runs below; otherwise that method would see
		// unsaved spending and reopen this same confirm dialog.
		cashSpentOnUpgradesThisSession = 0;
		panelConfirm.Invoke("Dismiss", 0);
		if (navToCups) {
			// Without the third championship bought, navigation goes through GotoCheckCupSelect,
			// which may show the career popup; isBusy is cleared afterwards so the garage stays
			// responsive.
			if  (PlayerPrefs.GetInt("newCareerPurshased") == 0) {
				GotoCheckCupSelect();
				isBusy = false;
			} else {
				StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
				upgradesPanel.Invoke("Dismiss", 0);
				garagePanel.Invoke("Dismiss", 0);
				carPerformancePanel.Invoke("Dismiss", 0);
				gotoCups();
				
			}
		} else {
			//If upgrading from the sponsor store
			if (garageStore)
			{	
				if (sponsorReturn != string.Empty && sponsorReturn != "cup")
					sponsorReturn = "garage";

				beep();
				sponsorPanel.Invoke("BringIn", 0.25f);
				sponsorTextContainer.SetActiveRecursively(true);
				garagePanel.Invoke("Dismiss", 0);
				upgradesPanel.Invoke("Dismiss", 0);
				carPerformancePanel.Invoke("Dismiss", 0);
				StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
				winningsTextContainer.SetActiveRecursively(false);
				chooseCareerPanel.Invoke("Dismiss", 0);
				careerTrophyCupsContainer.SetActiveRecursively(false);
				UpdateCareerCashDisplay();
				
				if (sponsorReturn == "cup")
				{
					cupGUIPanels[0].transform.parent.gameObject.SetActiveRecursively(false);
					winningsTextContainer.SetActiveRecursively(false);
					cupPrizeOverlay.SetActiveRecursively(false);
					cupsPanel.Invoke("Dismiss", 0);
					cupSelectGUI.gameObject.active = false;
					StartCoroutine(timedActiveRecursively(cupSelectOverlayPanel, false, 0));
					cupLocks[0].transform.parent.gameObject.SetActiveRecursively(false);
					UpdateCareerCashDisplay();
				}
			} else {
				beep();
				// The camera clip is played backwards from its end (time set to length, speed -1).
				// GUI input stays locked for the clip length, and car select and its text are
				// brought in 0.2 s before the clip finishes.
				StartCoroutine(lockGui(mainCamera.animation["Car-To-Garage"].length));
				garagePanel.Invoke("Dismiss", 0);
				StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
				carSelectPanel.Invoke("BringIn", mainCamera.animation["Car-To-Garage"].length-0.2f);
				StartCoroutine(timedActiveRecursively(careerTextContainer, true, mainCamera.animation["Car-To-Garage"].length-0.2f));
				StartCoroutine(timedActiveRecursively(cashTextContainer, true, mainCamera.animation["Car-To-Garage"].length-0.2f));
				winningsTextContainer.SetActiveRecursively(false);
				mainCamera.animation["Car-To-Garage"].time = mainCamera.animation["Car-To-Garage"].length;
				mainCamera.animation["Car-To-Garage"].speed = -1;
				mainCamera.animation.Play("Car-To-Garage");
			}
		}
	}
	
	/// <summary>
	/// Used as a delayed Invoke target by the career choosers to release the busy lock.
	/// </summary>
	public void resetBusy () {
		isBusy = false;
	}

	/// <summary>
	/// Enters the first championship. cup_tracer is set to championship index plus one, so
	/// GotoCupSelect can later reopen the same championship directly.
	/// </summary>
	public void ChooseCareer0 () {
		if (isBusy == true) 
			return;
		isBusy = true;
		
		droidTrack = 9;
		beep();
		
		GameManager.cupCurrentChampionship = 0;
		chooseCareerPanel.Invoke("Dismiss", 0);
		careerTrophyCupsContainer.SetActiveRecursively(false);
		gotoCups();
		// The banner update is delayed 0.05 s so it runs after the cups panel has been brought in.
		Invoke("UpdateBanner", 0.05f);
		
		GameManager.cup_tracer = 1;
		
		// Clamps the remembered cup page to this championship's last page; e.g. with 3 pages a
		// stored page 5 becomes 2.
		if (GameManager.currentlySelectedCupPage > GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1)
			GameManager.currentlySelectedCupPage = GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1;
		
		// The 0.2 s delay keeps rapid repeated taps from re-entering while panels animate.
		Invoke("resetBusy", 0.2f);
	}

	/// <summary>
	/// Same flow as ChooseCareer0 for championship index 1, with cup_tracer 2.
	/// </summary>
	public void ChooseCareer1 () {
		if (isBusy == true) 
			return;
		isBusy = true;
		
		droidTrack = 9;
		beep();
		
		GameManager.cupCurrentChampionship = 1;
		chooseCareerPanel.Invoke("Dismiss", 0);
		careerTrophyCupsContainer.SetActiveRecursively(false);
		
		gotoCups();
		Invoke("UpdateBanner", 0.05f);

		GameManager.cup_tracer = 2;
		
		if (GameManager.currentlySelectedCupPage > GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1)
			GameManager.currentlySelectedCupPage = GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1;
		
		Invoke("resetBusy", 0.2f);
	}

	/// <summary>
	/// Third championship. If not yet bought, it only opens the success or fail purchase panel
	/// depending on whether career cash reaches 25000; no cash is taken here. Once bought, it
	/// enters championship 2 with cup_tracer 3.
	/// </summary>
	public void ChooseCareer2 () {
		if (isBusy == true) 
			return;
		isBusy = true;
		
		
		if (PlayerPrefs.GetInt("newCareerPurshased") == 0)
		{	
			if (GameManager.careerCash >= 25000)
			{
				winningsTextContainer.SetActiveRecursively(false);
				chooseCareerPanel.Invoke("Dismiss", 0);
				careerPurchaseSuccess.Invoke("BringIn" , 0);
				Invoke("resetBusy", 0.2f);
			} else {
				winningsTextContainer.SetActiveRecursively(false);
				chooseCareerPanel.Invoke("Dismiss", 0);
				careerPurchaseFail.Invoke("BringIn" , 0);
				Invoke("resetBusy", 0.2f);
			}
		}
		else if (PlayerPrefs.GetInt("newCareerPurshased") == 1)
		{
			GameManager.cupCurrentChampionship = 2;
			careerTrophyCupsContainer.SetActiveRecursively(false);
			chooseCareerPanel.Invoke("Dismiss", 0);
			GameManager.cupCurrentChampionship = 2;
			GameManager.cup_tracer = 3;
			Invoke("UpdateBanner", 0.05f);
			// On the first entry the cups screen is not opened yet; the car suggestion panel is
			// shown instead, and closeCarSuggestion opens the cups afterwards.
			if (PlayerPrefs.HasKey("NewCareerMessage"))
				gotoCups();
			if (GameManager.currentlySelectedCupPage > GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1)
				GameManager.currentlySelectedCupPage = GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1;
			
			
			if (!PlayerPrefs.HasKey("NewCareerMessage"))
			{
				Debug.Log("You need to get a new car, yo!");
				careerCarSuggestion.Invoke("BringIn", 0);
				// Storing the key makes the suggestion a one-time message; later entries go
				// straight to the cups.
				PlayerPrefs.SetInt("NewCareerMessage" , 1);
				winningsTextContainer.SetActiveRecursively(false);
				droidTrack = 11;
			}
			Invoke("resetBusy", 0.2f);
		}
	}
	
	/// <summary>
	/// Opens the sponsor store from the cup-select advert and marks it to return to cup select.
	/// isBusy is set now and again by switchBusy after 0.5 s, so the screen underneath ignores
	/// input while the store is open.
	/// </summary>
	public void storeFromAd () {
		isBusy = true;

		sponsorReturn = "cupselect";

		beep();
		sponsorPanel.Invoke("BringIn", 0.25f);

		UpdateCareerCashDisplay();
		
		Invoke("switchBusy", 0.5f);
		
	}

	public void switchBusy(){
		isBusy =true;
	}
	
	/// <summary>
	/// Same cash check as ChooseCareer2, but with no busy guard and no check of whether the
	/// championship is already bought.
	/// </summary>
	public void purchaseFromAd () {
		if (GameManager.careerCash >= 25000)
		{
			chooseCareerPanel.Invoke("Dismiss", 0);
			careerPurchaseSuccess.Invoke("BringIn" , 0);
		} else {
			chooseCareerPanel.Invoke("Dismiss", 0);
			careerPurchaseFail.Invoke("BringIn" , 0);			
		}
	}
	
	/// <summary>
	/// Continues the first entry into the third championship after the car suggestion, opening its
	/// cups and banner.
	/// </summary>
	public void closeCarSuggestion()
	{
		careerCarSuggestion.Invoke("Dismiss", 0);
		gotoCups();
		Invoke("UpdateBanner", 0.05f);
		winningsTextContainer.SetActiveRecursively(true);
		droidTrack = 9;
	}
	
	/// <summary>
	/// Buys the third championship: deducts 25000, saves the new balance under "careerCash" and
	/// sets "newCareerPurshased" to 1, so the next ChooseCareer2 enters the championship. The
	/// balance is not rechecked here; the 25000 test happens before the success panel is shown.
	/// </summary>
	public void purchaseNewCareer () {
		GameManager.careerCash -= 25000;
		CryptoManager.SetInt("careerCash" , GameManager.careerCash);
		PlayerPrefs.SetInt("newCareerPurshased" , 1);
		particleEmitter_NewTrophyBurst.gameObject.active = true;
		// Places the trophy burst effect at local x -9 before emitting.
		particleEmitter_NewTrophyBurst.transform.localPosition = new Vector3(-9,0,0);
		particleEmitter_NewTrophyBurst.Emit();
		
		beep(soundFirstPlace);
		chooseCareerPanel.Invoke("BringIn", 0);
		careerPurchaseSuccess.Invoke("Dismiss", 0);
		careerPurchaseFail.Invoke("Dismiss", 0);
		UpdateCareerCashDisplay();
		winningsTextContainer.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Leaves the purchase panels for the sponsor store to earn more cash. sponsorReturn
	/// "cupselect" sets where the store goes back to, and isBusy blocks the screen behind it.
	/// </summary>
	public void openStoreFromCareerPurchase () {
		careerPurchaseSuccess.Invoke("Dismiss", 0);
		careerPurchaseFail.Invoke("Dismiss", 0);
		sponsorPanel.Invoke("BringIn", 0.25f);
		sponsorReturn = "cupselect";
		isBusy = true;
	}
	
	public void cancelCareerPurchase () {
		chooseCareerPanel.Invoke("BringIn", 0);
		careerPurchaseSuccess.Invoke("Dismiss", 0);
		careerPurchaseFail.Invoke("Dismiss", 0);
		winningsTextContainer.SetActiveRecursively(true);
	}

	/// <summary>
	/// Maps championship 0, 1 and 2 to the banner state of the same number; any other value leaves
	/// the banner unchanged.
	/// </summary>
	public void UpdateBanner () {
		if (GameManager.cupCurrentChampionship == 0)
			champBanner.SetState(0);
		else if (GameManager.cupCurrentChampionship == 1)
			champBanner.SetState(1);
		else if (GameManager.cupCurrentChampionship == 2)
			champBanner.SetState(2);
	}

	/// <summary>
	/// Returns from the championship chooser to the garage by playing "Garage-To-Cups" reversed
	/// from its end. Garage and performance panels arrive 0.2 s before the clip ends, upgrades 0.1
	/// s before.
	/// </summary>
	public void leaveCareerSelection () {
		
		if (isBusy)
			return;
		
		beep();
		chooseCareerPanel.Invoke("Dismiss", 0);
		
		// The career cash panel is looked up by scene path and only dismissed when present.
		if (GameObject.Find("UI-Container/Panel-CareerCash")) {
			UIBistateInteractivePanel cashPanel = GameObject.Find("UI-Container/Panel-CareerCash").GetComponent<UIBistateInteractivePanel>();
			cashPanel.Invoke("Dismiss", 0); 
		} else Debug.Log("There was no career cash to hide");
		
		Debug.Log("leaveCareerSelection()");
		beep();
		StartCoroutine(lockGui(mainCamera.animation["Garage-To-Cups"].length));
		garagePanel.Invoke("BringIn", mainCamera.animation["Garage-To-Cups"].length-0.2f);
		carPerformancePanel.Invoke("BringIn", mainCamera.animation["Garage-To-Cups"].length-0.2f);
		upgradesPanel.Invoke("BringIn", mainCamera.animation["Garage-To-Cups"].length-0.1f);
		// Reloads saved upgrade levels so the garage buttons reflect the current car on return.
		GetUpgradeLevelsForCar(currentCar);
		StartCoroutine(UpdateStatsDisplayForCar(currentCar, mainCamera.animation["Garage-To-Cups"].length-0.1f));
		StartCoroutine(timedActiveRecursively(winningsTextContainer, true, mainCamera.animation["Garage-To-Cups"].length-0.2f));
		StartCoroutine(timedActiveRecursively(upgradesTextContainer, true, mainCamera.animation["Garage-To-Cups"].length-0.2f));
		mainCamera.animation["Garage-To-Cups"].time = mainCamera.animation["Garage-To-Cups"].length;
		mainCamera.animation["Garage-To-Cups"].speed = -1;
		mainCamera.animation.Play("Garage-To-Cups");
		droidTrack = 8;
		sponsorReturn = "garage";
	}

	/// <summary>
	/// Gatekeeper for leaving the garage toward the cups. Unsaved upgrade spending first opens the
	/// confirm dialog, with navToCups set so garageConfirmSave continues the trip.
	/// </summary>
	public void GotoCheckCupSelect () {
		//make sure we are saved before navigating away
		if (cashSpentOnUpgradesThisSession > 0) {
			navToCups = true;
			isBusy = true;
			panelConfirm.Invoke("BringIn", 0.25f);
			upgradesPanel.Invoke("Dismiss", 0);
			StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
			return;
		}
	
		// Without the third championship bought and with no championship remembered, the camera
		// still moves to the cups but a CareerPopup prefab is spawned from Resources and input
		// stays locked.
		if (PlayerPrefs.GetInt("newCareerPurshased") == 0 && GameManager.cup_tracer == 0)
		{
			isBusy = true;
			winningsTextContainer.SetActiveRecursively(false);
			mainCamera.animation.Rewind("Garage-To-Cups");
			mainCamera.animation["Garage-To-Cups"].speed = 1;
			mainCamera.animation.Play("Garage-To-Cups");
			StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
			upgradesPanel.Invoke("Dismiss", 0);
			garagePanel.Invoke("Dismiss", 0);
			carPerformancePanel.Invoke("Dismiss", 0);
			Instantiate(Resources.Load("CareerPopup", typeof(Transform)));
		} 
		else
		{
			// isBusy is cleared first because GotoCupSelect returns at once while busy.
			isBusy = false;
			GotoCupSelect();
		}
	}
	
	/// <summary>
	/// Moves the camera to the cups and opens the screen chosen by cup_tracer: 0 opens the
	/// championship chooser, 1 to 3 reopen championship cup_tracer minus 1 through
	/// ChooseCareer0/1/2. Other values only beep and set sponsorReturn.
	/// </summary>
	public void GotoCupSelect () {
		if (isBusy)
			return;
		sponsorReturn = "cupselect";
		
		beep();
		

		if (GameManager.cup_tracer == 0)
		{
			StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
			upgradesPanel.Invoke("Dismiss", 0);
			garagePanel.Invoke("Dismiss", 0);
			carPerformancePanel.Invoke("Dismiss", 0);
			
			// The chooser appears 0.075 s after the forward camera clip ends; the trophies are
			// shown 0.9 s in by delayTrophy.
			chooseCareerPanel.Invoke("BringIn", mainCamera.animation["Garage-To-Cups"].length+0.075f);
			Invoke("delayTrophy", 0.9f);
			mainCamera.animation.Rewind("Garage-To-Cups");
			mainCamera.animation["Garage-To-Cups"].speed = 1;
			mainCamera.animation.Play("Garage-To-Cups");
		}
		else if (GameManager.cup_tracer == 1 )
		{
			StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
			upgradesPanel.Invoke("Dismiss", 0);
			garagePanel.Invoke("Dismiss", 0);
			carPerformancePanel.Invoke("Dismiss", 0);
			sponsorReturn = string.Empty;
			// The chooser is called after 0.9 s, while the camera clip plays; it has its own busy
			// guard.
			Invoke("ChooseCareer0", 0.9f);
			
			droidTrack = 9;
			
			mainCamera.animation.Rewind("Garage-To-Cups");
			mainCamera.animation["Garage-To-Cups"].speed = 1;
			mainCamera.animation.Play("Garage-To-Cups");
		}
		else if (GameManager.cup_tracer == 2 )
		{
			StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
			upgradesPanel.Invoke("Dismiss", 0);
			garagePanel.Invoke("Dismiss", 0);
			carPerformancePanel.Invoke("Dismiss", 0);
			sponsorReturn = string.Empty;
			droidTrack = 9;
			Invoke("ChooseCareer1", 0.9f);
			
			mainCamera.animation.Rewind("Garage-To-Cups");
			mainCamera.animation["Garage-To-Cups"].speed = 1;
			mainCamera.animation.Play("Garage-To-Cups");
		}
		else if (GameManager.cup_tracer == 3)
		{
			StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
			upgradesPanel.Invoke("Dismiss", 0);
			garagePanel.Invoke("Dismiss", 0);
			carPerformancePanel.Invoke("Dismiss", 0);
			sponsorReturn = string.Empty;
			droidTrack = 9;
			Invoke("ChooseCareer2", 0.9f);
			
			mainCamera.animation.Rewind("Garage-To-Cups");
			mainCamera.animation["Garage-To-Cups"].speed = 1;
			mainCamera.animation.Play("Garage-To-Cups");
		}
	}

	/// <summary>
	/// Shows each career trophy cup only while that championship's trophy value is below 4, then
	/// passes each value minus one to UpdateChampionCup, so a value of 1 becomes 0. The call reads
	/// entries 0 to 2 directly.
	/// </summary>
	public void delayTrophy () {
		print("MenuLogic::delayTrophy()");
		for (int i = 0; i < careerTrophyCups.Length; i++ )
		{
			if (GameManager.championshipTrophy[i] < 4)
				careerTrophyCups[i].active = true;
			else 
				careerTrophyCups[i].active = false;
		}

		UpdateChampionCup(GameManager.championshipTrophy[0]-1, GameManager.championshipTrophy[1]-1, GameManager.championshipTrophy[2]-1);
	}

	/// <summary>
	/// Opens the cup-select screen for cupCurrentChampionship. It first scans that championship's
	/// race progress for a 0 entry appearing before any value above 3 has been seen, and rewrites
	/// part of it before the cups are shown.
	/// </summary>
	public void gotoCups() {
		beep();
		droidTrack = 9;
		
		// temp tracks the highest progress value seen so far, starting from 1.
		int temp = 1;
		
		int racesChecked = 0;
		//calculate the most recently beat race in this cup
		int cupNumber = 0;
		for (int i = 0; i < GameManager.cupRaceProgress[GameManager.cupCurrentChampionship].Length; i++)
		{
			// Repair step: the cup-size loop advances cupNumber until the summed races reach
			// racesChecked, then that many entries from racesChecked on are set to 9. Example:
			// racesInCup [3,3] and progress [1,1,1,0,...] give racesChecked 3, cupNumber 1, and
			// indices 3 to 5 become 9.
			if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][i] == 0 && temp < 4)
			{
				print("******* INVALID CAREER PROGRESS FOUND *******");
				
				int counter = 0;	
				while (counter < racesChecked && counter < GameManager.cupRaceProgress[GameManager.cupCurrentChampionship].Length)
				{
					counter += GameManager.racesInCup[GameManager.cupCurrentChampionship][cupNumber];
					cupNumber++;
				}
				
				counter = 0;
				for (int j = 0; j < GameManager.racesInCup[GameManager.cupCurrentChampionship][cupNumber]; j++)
				{
					GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][racesChecked + j] = 9;
				}
				break;
			}
			
			// A value above 3 ends the scan without any rewrite.
			if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][i] > 3)
			{
				break;
			}
			racesChecked++;
			if (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][i] > temp )
			{
				temp = GameManager.cupRaceProgress[GameManager.cupCurrentChampionship][i];
				if(temp == 4) 
				{ 
					break;
				}
			}
		}
		
		cupsPanel.Invoke("BringIn", 0);
		
		// On the first page the left arrow is hidden; on the last page the right arrow is hidden.
		if (GameManager.currentlySelectedCupPage == 0)
		{
			StartCoroutine(timedActive(cupSelectLeftArrow.gameObject, false, 0));
			cupSelectLeftArrow.SetColor(Color.white);
		} else if (GameManager.currentlySelectedCupPage == GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1)
		{
			StartCoroutine(timedActive(cupSelectRightArrow.gameObject, false, 0));
			cupSelectRightArrow.SetColor(Color.white);
		}
		
		StartCoroutine(timedActive(cupSelectGUI.gameObject, true, 0));
		StartCoroutine(timedActiveRecursively(cupSelectOverlayPanel, true, 0));
		StartCoroutine(UpdateCupDisplay(0, true, true));
	}

	/// <summary>
	/// Handles the cup-choice popup button. Without the third championship bought, it tears down
	/// the garage and cup screens and spawns the CareerPopup prefab with input locked; otherwise it
	/// goes straight to the championship chooser.
	/// </summary>
	public void popUpShowCupChoices (){
		isCupPopUp = true;
		if (PlayerPrefs.GetInt("newCareerPurshased") == 0)
		{
			winningsTextContainer.SetActiveRecursively(false);
			cupGUIPanels[0].transform.parent.gameObject.SetActiveRecursively(false);
			cupPrizeOverlay.SetActiveRecursively(false);
			cupLocks[0].transform.parent.gameObject.SetActiveRecursively(false);
			StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
			upgradesPanel.Invoke("Dismiss", 0);
			garagePanel.Invoke("Dismiss", 0);
			carPerformancePanel.Invoke("Dismiss", 0);
			cupsPanel.Invoke("Dismiss", 0);
			cupSelectGUI.gameObject.active = false;
			StartCoroutine(timedActiveRecursively(cupSelectOverlayPanel, false, 0));
			careerTrophyCupsContainer.SetActiveRecursively(false);
			
			Instantiate(Resources.Load("CareerPopup", typeof(Transform)));
			
			droidTrack = 8;
			isBusy = true;
			sponsorReturn = string.Empty;
		} else
			showCupChoices();
	}
	
	/// <summary>
	/// Switches from cup select to the championship chooser. cup_tracer is reset to 0, so the next
	/// GotoCupSelect opens the chooser rather than a championship.
	/// </summary>
	public void showCupChoices () {
		droidTrack = 8;
		sponsorReturn = "cupselect";
	
		cupGUIPanels[0].transform.parent.gameObject.SetActiveRecursively(false);
		cupPrizeOverlay.SetActiveRecursively(false);
		beep();
	
		cupLocks[0].transform.parent.gameObject.SetActiveRecursively(false);
		GameManager.cup_tracer = 0;
		StartCoroutine(timedActiveRecursively(upgradesTextContainer, false, 0));
		upgradesPanel.Invoke("Dismiss", 0);
		garagePanel.Invoke("Dismiss", 0);
		carPerformancePanel.Invoke("Dismiss", 0);
		chooseCareerPanel.Invoke("BringIn", 0);
		Invoke("delayTrophy", 0.9f);
		
		cupsPanel.Invoke("Dismiss", 0);
		cupSelectGUI.gameObject.active = false;
		StartCoroutine(timedActiveRecursively(cupSelectOverlayPanel, false, 0));
		careerTrophyCupsContainer.SetActiveRecursively(false);
	}

	/// <summary>
	/// Leaves cup select for the garage; ignored while busy or while the cup screen is still
	/// updating. It reverses the "Garage-To-Cups" clip from its end with the same panel timings as
	/// leaveCareerSelection.
	/// </summary>
	public void leaveCups () {
		print("isBusy = " + isBusy);
		print("updatingCupScreen = " + updatingCupScreen);
		if (isBusy || updatingCupScreen)
			return;

		sponsorReturn = string.Empty;
				
		if (GameObject.Find("UI-Container/Panel-CareerCash")) {
			UIBistateInteractivePanel cashPanel = GameObject.Find("UI-Container/Panel-CareerCash").GetComponent<UIBistateInteractivePanel>();
			cashPanel.Invoke("Dismiss", 0); 
		} else Debug.Log("There was no career cash to hide");
		
		cupGUIPanels[0].transform.parent.gameObject.SetActiveRecursively(false);
		cupPrizeOverlay.SetActiveRecursively(false);
		
		Debug.Log("leaveCups()");
		beep();
		StartCoroutine(lockGui(mainCamera.animation["Garage-To-Cups"].length));
		cupLocks[0].transform.parent.gameObject.SetActiveRecursively(false);
		garagePanel.Invoke("BringIn", mainCamera.animation["Garage-To-Cups"].length-0.2f);
		carPerformancePanel.Invoke("BringIn", mainCamera.animation["Garage-To-Cups"].length-0.2f);
		upgradesPanel.Invoke("BringIn", mainCamera.animation["Garage-To-Cups"].length-0.1f);
		GetUpgradeLevelsForCar(currentCar);
		StartCoroutine(UpdateStatsDisplayForCar(currentCar, mainCamera.animation["Garage-To-Cups"].length-0.1f));
		StartCoroutine(timedActiveRecursively(winningsTextContainer, true, mainCamera.animation["Garage-To-Cups"].length-0.2f));
		StartCoroutine(timedActiveRecursively(upgradesTextContainer, true, mainCamera.animation["Garage-To-Cups"].length-0.2f));

		cupsPanel.Invoke("Dismiss", 0);
		cupSelectGUI.gameObject.active = false;
		StartCoroutine(timedActiveRecursively(cupSelectOverlayPanel, false, 0));
		mainCamera.animation["Garage-To-Cups"].time = mainCamera.animation["Garage-To-Cups"].length;
		mainCamera.animation["Garage-To-Cups"].speed = -1;
		mainCamera.animation.Play("Garage-To-Cups");

		droidTrack = 8;
		
		careerTrophyCupsContainer.SetActiveRecursively(false);

		// The chooser is dismissed 0.1 s later, after the cup-select elements have been hidden.
		chooseCareerPanel.Invoke("Dismiss", 0.1f);
	}

	/// <summary>
	/// Steps the cup page left, stopping at page 0. The control symbol's scale is reset to 1 and
	/// the beep plays before the busy check, so both happen even when the page change is ignored.
	/// </summary>
	public void CupSelectLeftArrow () {

		GameObject leftControlSymbol = GameObject.Find("Controls_Left");
		if (leftControlSymbol)
			leftControlSymbol.gameObject.transform.localScale = new Vector3(1, 1, 1);

		beep();
		if (isBusy || updatingCupScreen)
			return;
		
		if (GameManager.currentlySelectedCupPage > 0)
			GameManager.currentlySelectedCupPage--;

		UpdateCupDisplay(true, true);
	}
}
