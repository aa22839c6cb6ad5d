/*
 * Runs the front-end menu scene. It caches which cars are unlocked, builds the rows of selection
 * pips for career cars, quick-race tracks and quick-race cars, and keeps each pip's state matched
 * to the current selection and the unlock cache. Awake fills that cache from stored keys and marks
 * the menu busy. Start reads the saved car choices, spawns a car on the elevator, builds and syncs
 * the pips, and then either jumps back to the cup or quick-race track screen or clears the busy
 * flag. UnlockCachedCars changes the cache later, and WriteCarOwnershipToString saves it alongside
 * each car's upgrade levels; other methods handle the rating reward, store links, the
 * searching-text animation and a PC-only reset of upgrade stats.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public partial class MenuLogic : MonoBehaviour {

    /// <summary>
    /// Static, so one flag is shared by every MenuLogic instance and keeps its value across scene
    /// loads. Awake sets it true and Start sets it false on the quick-race and plain paths; the cup
    /// path returns without clearing it.
    /// </summary>
    [NonSerialized]
    public static bool isBusy;

    //---- LINKING ---------------------

    public string div0 = "---- LINKING ----";
    public GUIText versionDisplay;
    public GameObject mainCamera;
    public GameObject animated3DButtons;
    BoxCollider giftCollider;
    GameObject giftBox;

    //---- SOUNDS ---------------------

    public string div1 = "---- SOUNDS ----";
    public AudioClip touchSound;

    //---- Button sounds ---------------------
    public string div111 = "----- Button sounds ----";

    public AudioClip[] soundUpgrades;

    public AudioClip soundStartRace;
    public AudioClip soundPaint;
    public AudioClip soundMoney;
    public AudioClip soundSponsorship;
    public AudioClip soundFirstPlace;
    public AudioClip soundElevator;
    public AudioClip soundPurchasedCar;

    public AudioClip soundBrokenGlass;
    public AudioClip soundNotEnoughMoney;

    public AudioClip soundFruitNinjaUnlock;

    //---- GLOBALS ------------

    public string div2 = "---- GLOBALS ----";

    float soundVolume = 0.0f;

    //---- OPTIONS ----------------

    public string div3 = "---- OPTIONS ----";

    //main menu
    public UIBistateInteractivePanel panelOptions;

    //option panel buttons & settings
    public Transform optionsSelectionObject;
    public UIBistateInteractivePanel optionsAudioPanel;
    public UIBistateInteractivePanel optionsControlsPanel;

    public UISlider optionsSoundSlider;
    public UISlider optionsMusicSlider;

    public UIBistateInteractivePanel[] optionsControlModePanelsLeft;
    public UIBistateInteractivePanel[] optionsControlModePanelsRight;
    public UIStateToggleBtn optionsButtonFlipControls;
    public UIStateToggleBtn optionsButtonAutoAccel;
    public UIButton[] optionsAccelerators;
    public GameObject creditContainer;
    public UIStateToggleBtn optionsShakeToggle;
    public UIStateToggleBtn optionsAudioToggle;
    public GameObject multiplayerEnabled;

    public Vector3[] optionsSelectionObjectPos;
    public float slideObjectTolerance = 0.01f;
    public float optionsSelectionSlideSpeed = 10f;

    //---- CAREER CAR SELECT ----------------

    public string div4 = "---- CAREER CAR SELECT ----";

    //main menu
    public UIBistateInteractivePanel carPerformancePanel;

    public UIButton carStatBaseLevelDisplay_Tyres;
    public UIButton carStatBaseLevelDisplay_Nitro;
    public UIButton carStatBaseLevelDisplay_Accel;
    public UIButton carStatBaseLevelDisplay_Speed;

    public UIButton[] carStatUpgradePip;

    public GameObject carNameLabelHolder;

    public UIBistateInteractivePanel carSelectPanel;

    public Transform[] elevator;
    Transform[] dynamicElevator;
    /// <summary>
    /// Filled in Start with each elevator floor's starting world position, one entry per element of
    /// elevator. Entry 1 is where Start places the first loaded car.
    /// </summary>
    Vector3[] elevatorFloorReset;
    public Transform elevatorDummy;
    public float elevatorSpeed;
    public GameObject elevatorL, elevatorR;
    public float elevatorAnimationLength;
    public int currentCar;
    /// <summary>
    /// Start writes index 0, so this array must already have at least one slot when the scene
    /// starts.
    /// </summary>
    public Transform[] loadedCars;
    float spawnOffset;
    bool doubleMove = false;
    /// <summary>
    /// The size in brackets must equal the number of listed names, or the array creation does not
    /// compile.
    /// </summary>
    string[] careerCupMaps = new string[17] {"QuickRace_Lev1", "QuickRace_Lev1-Night", "QuickRace_Lev2", "QuickRace_Lev2-Night", "QuickRace_Lev3", "QuickRace_Lev3-Night", "QuickRace_Lev4", "QuickRace_Lev4-Night", "QuickRace_Lev5", "QuickRace_Lev5-Night", "QuickRace_Lev8", "QuickRace_Lev9", "QuickRace_Lev9-Night", "QuickRace_Lev10", "QuickRace_Lev10-Night", "QuickRace_Lev11", "QuickRace_Lev11-Night"};

    //car stats
    int[] currentStatUpgradeLevel = new int[4]; //0:Tyres, 1:Nitro, 2:Accel, 3:Speed
    int[] tempStatUpgradeLevel = new int[4];    //0:Tyres, 1:Nitro, 2:Accel, 3:Speed
    int cashSpentOnUpgradesThisSession;         //used to calculate the addition to upgrade price in tandem with UpgradesCaps

    //strings
    public SpriteText carSelectCash;
    public GameObject careerTextContainer;
    public GameObject cashTextContainer;

    /// <summary>
    /// Built in buildSelectPips with one toggle per entry in carResourceName, so hidePips depends
    /// on that method having run first.
    /// </summary>
    UIStateToggleBtn[] carPips;
    public GameObject carSelectPipTemplate;
    public Transform carSelectPipTop;

    public UIBistateInteractivePanel purchaseConfirmPanel;
    public UIBistateInteractivePanel purchaseConfirmPoor;
    public UIBistateInteractivePanel purcahseConfirmPoorNoStore;
    public bool unlockText = false;

    public GameObject priceText;
    public UIButton paintChangeButton;

    //---- CARS ----------------

    public string div5 = "---- CARS ----";

    public string[] carResourceName;

    //carMaterials
    public Material[] carMaterials;
    public int[] carSkinCount;

    public SpriteText carName;
    public string[] carNames;

    public Transform[] elevatorCar;

    /// <summary>
    /// Keys are a car display name followed by "_unlocked", and values are boxed ints. Readers
    /// compare entries to 1 with object.Equals, so a missing key gives null and counts as locked.
    /// </summary>
    public Hashtable cachedCarUnlocks;

    //buttons
    public GameObject buttonLockedCareerCar, buttonSelectCareerCar;
    public Transform buttonContainer;
    public SpriteText textUnlockPrice;

    //---- QuickRace ----------------

    public string div6 = "---- QuickRace ----";

    //main menu
    public UIBistateInteractivePanel quickRacePanel;
    public UIBistateInteractivePanel quickRaceTrackPanel;
    //race select screen
    public GameObject quickRaceScreen;
    public GameObject quickRaceTrackSelectScreen;
    public GUITexture quickRaceGUI;
    int currentQuickMap = 0;
    int currentQuickCar = 0;
    public GameObject[] quickRaceCars;
    public GameObject quickRaceCamera;

    /// <summary>
    /// Holds one pip fewer than GameManager.quickraceTrackLocked has entries, so the last track
    /// flag never gets a pip.
    /// </summary>
    public UIStateToggleBtn[] trackPips;
    public GameObject trackSelectPipTemplate;
    public Transform trackSelectPipTop;

    public UIButton button_QuickRaceTrackSelectStart;

    /// <summary>
    /// One pip per entry in GameManager.carDisplayName, indexed by car id as used in
    /// UnlockCachedCars and syncQRCarPips.
    /// </summary>
    public UIStateToggleBtn[] qrCarPips;
    public UIButton qrCarSelectButton;

    public GameObject genericLock;
    public GameObject lockPaintButton;
    public GameObject textUnlockInCareer;
    bool isElevating = false;
    int quickCarSkin = 1;
    public GameObject quickRacePaintButton;

    //track info
    public GameObject quickRaceText;
    public GameObject quickRaceSelectButton;
    public SpriteText quickRaceTrackLapRecord;

    public GameObject lockBackground;
    /// <summary>
    /// Set by syncTrackPips: true while the selected quick-race map is locked and the track pips
    /// are on screen.
    /// </summary>
    bool greyCheck = false;

    //---- Multiplayer ----------------

    public string div7 = "---- Multiplayer ----";

    //reference the Multiplayer object
    public GameObject multiplayerMenuObject;
    public MultiplayerGUI multiplayerGUILogic;

    bool leaveLocked;
    public Color[] UpgradePipColor;

    //error panel
    public UIBistateInteractivePanel mpErrorPanel;
    public SpriteText mpErrorText;
    public UIButton mpErrorOkButton;

    //main menu
    public UIBistateInteractivePanel multiplayerPanel;
    public UIBistateInteractivePanel hostPanel;
    public UIBistateInteractivePanel joinPanel;

    //host control objects - group 1
    public UIButton mpHostReadyButton;
    public UIButton mpHostCarButton;
    public UIButton mpHostEditButton;
    public UIStateToggleBtn mpUpgradesButton;
    public UIButton mpHostStartButton;
    public UIButton mpHostWaitingButton;
    public UIButton mpHostLeftButton;
    public UIButton mpHostRightButton;
    public UIStateToggleBtn mpHostUpgradesButton;
    public UIStateToggleBtn mpHostUpgradesLabel;
    public UIStateToggleBtn mpHostLapsButton;
    public UIStateToggleBtn mpHostLapsLabel;
    public UIButton mpHostPaintButton;
    public UIButton mpHostPaintLabel;

    //host notch control
    public UIButton[] mpHostPlayerNotch;

    //host text labels
    public SpriteText[] mpHostPlayerLabel;
    public SpriteText[] mpHostCarLabel;
    public SpriteText[] mpHostPaintjobLabel;
    public SpriteText[] mpHostStatusLabel;

    //store the name while searching for a game
    public string mpName;

    //login screen
    public UIBistateInteractivePanel loginPanel;
    public GameObject loginGamePanel;
    public UIButton mpLoginWifiButton;
    public UIButton mpLoginBluetoothButton;

    //multiplayer host or join buttons
    public UIBistateInteractivePanel hostOrJoinPanel;
    public GameObject[] hostedGamePanel;
    public GameObject searchingPanel;
    public SpriteText searchingMessageTextObject;
    public string searchingMessage = "SEARCHING FOR GAMES";
    /// <summary>
    /// Seconds gathered toward the next dot of the searching animation in Update; one second is
    /// subtracted per dot so the leftover fraction carries over.
    /// </summary>
    float timer = 0.0f;
    /// <summary>
    /// Starts at three dots; Update appends one dot per second and clears the string once it passes
    /// ten characters.
    /// </summary>
    string points = "...";
    public SpriteText[] hostedGameIP;
    public SpriteText[] hostedGamePlayerCount;
    public SpriteText[] hostedGamePing;

    //name panel
    public UITextField nameTextField;

    //-- MULTIPLAYER : ONLINE ------------------------------------------------

    public string div13 = "---- Multiplayer Online Facilitation ----";

    public MMRGameCenterFacilitator mmrGameCenterFacilitator;
    public SpriteText feedbackTextSteps;
    public string[] feedbackTexts = new string[3] { string.Empty, string.Empty, string.Empty };
    public SpriteText[] feedbackMenuTextHeadings;
    public SpriteText[] feedbackMenuTextItems;

    public GameObject onlineCarrierWarning;
    public GameObject onlineGamePanel;
    public UIBistateInteractivePanel onlinePanel;
    public UIButton onlinePanelButton;

    public UIButton onlineSignInGameCenterButton;
    public GameObject onlineSignInGameCenterButtonObject;
    public UIButton onlineVersionMissmatchButton;
    public GameObject onlineVersionMissmatchButtonObject;

    public GameObject onlineDisabledButton;

    public GameObject onlineFeedbackGamePanel;
    public UIBistateInteractivePanel onlineFeedbackPanel;
    public GameObject onlineCancelButton;
    public GameObject onlineHeadingOnlineMultiplayer;

    //---- Multiplayer Join ------------------

    public string div11 = "---- Multiplayer Join ----";

    //join control objects - group 2
    public UIStateToggleBtn mpJoinUpgradesLabel;
    public UIStateToggleBtn mpJoinLapsLabel;
    public UIButton mpJoinPaintLabel;
    public UIButton mpJoinPaintButton;
    public UIButton mpJoinReadyButton;
    public UIButton mpJoinEditButton;
    public UIButton mpJoinCarButton;

    //disconnect reset
    public bool mainMenu_LaunchAtMultiplayer = false;

    //---- Garage ------------------------

    public string div8 = "---- Garage ----";

    //main menu
    public UIBistateInteractivePanel garagePanel;
    public UIBistateInteractivePanel upgradesPanel;

    //the order of the purchase buttons is crucial
    //  1: tires
    //  2: nitro
    //  3: acceleration
    //  4: top speed
    //  5: CUPS CHECK TIRES
    //  6: CUPS CHECK NITRO
    //  7: CUPS CHECK ACCELERATION
    //  8: CUPS CHECK TOP SPEED
    public UIButton[] purchaseButtons;      //O - 3, CC - 4, and array should then be length of 8
    public SpriteText[] upgradePrices;      //price to purchase the particular upgrade, NOT total change in price
    public SpriteText winningsText;
    public GameObject upgradesTextContainer;

    //confirm menu
    public UIBistateInteractivePanel panelConfirm;

    //---- CUP SELECT ----------------

    public string div9 = "---- CUP SELECT ----";

    //cup select panel itself
    public UIBistateInteractivePanel cupsPanel;
    public GameObject careerRaceScreen;

    public GUITexture cupSelectGUI;       // Texture for cup icons
    public UIButton cupSelectLeftArrow;
    public UIButton cupSelectRightArrow;
    public GameObject cupSelectOverlayPanel;    // Game object containing all cup overlay images

    public bool navToCups = true;
    bool updatingCupScreen;

    // Particles
    public ParticleEmitter particleEmitter_NewTrophyBurst;
    public ParticleEmitter particleEmitter_LockShatterBurst;
    public ParticleEmitter particleEmitter_TrackRevealBurst;

    // Text that displays selected cup info
    public SpriteText cupNameSpriteText;

    // Container for trophies
    public GameObject winningsTextContainer;
    public GameObject careerTrophyCupsContainer;

    // Trophy cups in the select screen
    public GameObject[] careerTrophyCups;

    //---- Track Naming -----------------

    public string div10 = "---- Track Naming ----";
    public int currentMpTrack;
    public GameObject[] cupGUIPanels;
    public GameObject cupPrizeOverlay;
    public GameObject[] cupLocks;
    public int droidTrack;
    public GameObject panelConfirmExit;

    //---- Support -----------------
    public UIBistateInteractivePanel sponsorPanel;
    public string sponsorReturn;

    public string div12 = "------ Store Cash ------";
    public GameObject sponsorTextContainer;
    public SpriteText sponsorCash;

    public UIStateToggleBtn champBanner;

    //-- HD vs SD -- //
    bool iPadAspect;    //iPads have a different 4:3 GUI compared to the iPhone 4:3

    // Reset Stats for testing
    bool hasResetAll = false;

    public UIBistateInteractivePanel chooseCareerPanel;
    public UIBistateInteractivePanel careerPurchaseSuccess;
    public UIBistateInteractivePanel careerPurchaseFail;
    public UIBistateInteractivePanel careerCarSuggestion;

    public bool isCupPopUp = false;

    //-- CAMERAS -- //
    public GameObject guiCam;
    public GameObject unlockCam;
    public bool inSecretUnlock = false;
    public SpriteText unlockSecretText;
    public GameObject endOfGameText;

    //-- SPECIALS --//
    public bool inLobby;
    public GameObject mpCamera;
    public SpriteText mpTrackNameLabel;
    private bool garageStore = false;

    public UIBistateInteractivePanel genericConfirmPanel;
    public SpriteText genericConfirmText;
    private string genericPanelIntent;

    /// <summary>
    /// Static like isBusy, so its value is shared by all instances and kept between scene loads.
    /// </summary>
    [NonSerialized]
    public static bool onFrontPage = false;


		// ------------------------------------------------------------//
		//- Awake ------------------------------------------------------//
		// ------------------------------------------------------------//
    public virtual void Awake() {
        // Startup order matters: the purchase handler is set up first, then the aspect check, then
        // the busy flag and multiplayer lookup, then the unlock cache that Start's LockCars and
        // the pip syncs read.
        PurchaseHandler.Init("YOUR_STORE_PUBLIC_KEY");

        //check for iPad aspect
        int result = 0;
        // The aspect ratio is scaled by ten and rounded to classify the screen. For example, 4:3
        // is 1.333, giving 13.33 and then 13, so iPadAspect is set; 3:2 gives 15 and 16:9 gives
        // 17.78 then 18, so neither matches.
        result = (int)Mathf.Round(Camera.main.aspect * 10);

        if (result == 13) {
            iPadAspect = true;
		}

        // Init bluetooth multiplayer been GUI reference
        isBusy = true;
        // The multiplayer object is switched on only long enough to fetch its MultiplayerGUI
        // component and is left inactive afterward.
        multiplayerMenuObject.active = true;
        multiplayerGUILogic = (MultiplayerGUI)(multiplayerMenuObject.GetComponent(typeof(MultiplayerGUI)));
        multiplayerMenuObject.active = false;

        //set audio volume - this does work
        Camera.main.audio.enabled = true;
        Camera.main.audio.playOnAwake = true;

        // New list of all cars and whether they're unlocked
        cachedCarUnlocks = new Hashtable();

        // The loop runs over carResourceName but builds keys from GameManager.carDisplayName, so
        // that array must be at least as long.
        for (int i = 0; i < carResourceName.Length; i++) {
            string id = GameManager.carDisplayName[i] + "_unlocked";
            // This reads the stored value before the key check below, so the override that follows
            // can only raise it to 1.
            int unlocked = CryptoManager.GetInt(id);

            // If the key doesn't exist, set as unlocked (if own bonus/unlock cars)
            if (!CryptoManager.HasKey(id))
                if (CryptoManager.GetInt("ownsCarUnlocks") == 1 || CryptoManager.GetInt("ownsAllTheThings") == 1)
                    if (GameManager.carPurchasePrice[i] > 0)
                        unlocked = 1;
            
            // Hashtable.Add throws on a duplicate key, so every car display name must be distinct.
            // The pack-based unlock is kept only in this cache and is not written back to storage
            // here.
            cachedCarUnlocks.Add(id, unlocked);
		}
    }

    /// <summary>
    /// Takes a single string "key|carId", such as "SomeCar_unlocked|3". It marks that key unlocked
    /// in the cache, reruns LockCars, marks pip 3 as unlocked and selected (state 1), and then
    /// resyncs all pips. A string without a '|' leaves splitParams with one element, so reading
    /// index 1 throws.
    /// </summary>
    public virtual void UnlockCachedCars(String joinedParams) {
        string[] splitParams = joinedParams.Split(char.Parse("|"));
        string id = splitParams[0];
        int carId = int.Parse(splitParams[1]);

        cachedCarUnlocks[id] = 1;
        LockCars();
        qrCarPips[carId].SetState(1);
        syncPips();
    }




    // ------------------------------------------------------------//
    //- Start								                       	 -//
    // ------------------------------------------------------------//

    public virtual IEnumerator Start() {
        // LockCars runs before anything reads the cache for display. The saved career and
        // quick-race car indices then pick the car to spawn and the pip to highlight.
        LockCars();

        //the career car on the middle floor of the elevator, the last cars chosen
        currentCar = P31Prefs.GetInt("careerCar");
        currentQuickCar = P31Prefs.GetInt("carType");
        // Floor positions are saved before any car is spawned, so they record the elevator's
        // layout as loaded.
        elevatorFloorReset = new Vector3[elevator.Length];
        for (int i = 0; i < elevator.Length; i++)
            elevatorFloorReset[i] = elevator[i].position;
        // The prefab name is taken from carResourceName at the saved career index, so a stored
        // index past the array's end throws here.
        loadedCars[0] = Instantiate(Resources.Load(carResourceName[currentCar], typeof(Transform))) as Transform;
        loadedCars[0].position = elevatorFloorReset[1] + new Vector3(0, spawnOffset, 0);
        carName.Text = GameManager.carDisplayName[currentCar];

        // All three pip rows must be built before syncPips and the later sync methods index into
        // them.
        buildSelectPips();
        buildTrackSelectPips();
        buildQRCarPips();
        syncPips();
        syncroniseOptions();

        //back from a race: straight to the screen it was started from
        if (GameManager.mainMenu_LaunchAtCareerCupSelect) {
            // Each launch flag is cleared before acting on it, so the next load of the menu opens
            // at its default screen.
            GameManager.mainMenu_LaunchAtCareerCupSelect = false;
            cupsPanel.Invoke("BringIn", 0);
            StartCoroutine(jumpToCups()); //NewCupTrophy unlocks the menu when it is done
            yield break;
        }

        // Here Start waits for the track-select jump to finish, so isBusy is cleared only after
        // that screen is in place.
        if (GameManager.mainMenu_LaunchAtQuickRaceTrackSelect) {
            GameManager.mainMenu_LaunchAtQuickRaceTrackSelect = false;
            yield return StartCoroutine(jumpToQRTrackSelect());
        }

        isBusy = false;
    }

    /// <summary>
    /// Sets the tires, nitro, acceleration and top-speed upgrade keys of every car to 0, then
    /// reloads the PC menu scene so every screen rebuilds from the cleared values.
    /// </summary>
    public virtual void ResetAllCarStats() {
        for (int i = 0; i < GameManager.carDisplayName.Length; i++) {
            CryptoManager.SetInt("car" + i + "Tires", 0);
            CryptoManager.SetInt("car" + i + "Nitro", 0);
            CryptoManager.SetInt("car" + i + "Accel", 0);
            CryptoManager.SetInt("car" + i + "Speed", 0);
        }

        Application.LoadLevel("Main_Menu_PC");
    }

    /// <summary>
    /// Holding P on PC triggers the stats reset once per scene instance. hasResetAll stops it
    /// repeating every frame before the reload takes effect.
    /// </summary>
    public virtual void Update() {
        if (GameManager.isPC && !hasResetAll && Input.GetKey("p")) {
            hasResetAll = true;
            ResetAllCarStats();
        }

        //animate the host searchign text
        if (searchingMessageTextObject.gameObject.active) {
            // The dots grow only while the searching text object is active; the timer is not reset
            // when it hides, so leftover time carries into the next search.
            timer += Time.deltaTime;

            if (timer > 1f) {
                //update points
                points = points + ".";
                // One second is subtracted rather than setting the timer to zero, so a long frame,
                // such as timer 1.3, leaves 0.3 toward the next dot.
                timer--;

                // From the initial three dots, seven appends reach ten and the eighth makes
                // eleven, which clears the string; after that the dots cycle from empty up to ten.
                if (points.Length > 10)
                    points = string.Empty;
            }

            searchingMessageTextObject.Text = searchingMessage + points;
        }
    }



    /// <summary>
    /// Grants 500 career cash, stores the new total and refreshes both the career cash display and
    /// the Text_Winnings label. That label must exist in the scene, or the Find result is null and
    /// the cast line throws.
    /// </summary>
    public virtual void RewardForRate() {
        print("Award received!");
        GameManager.careerCash += 500;
        CryptoManager.SetInt("careerCash", GameManager.careerCash);
        UpdateCareerCashDisplay();

        SpriteText sponsorCashText = (SpriteText)GameObject.Find("Text_Winnings").GetComponent(typeof(SpriteText));
        sponsorCashText.Text = "$" + GameManager.careerCash;
    }

    // Link for IAP On Screen Button
    public virtual void PurchaseGift() {
        // Taps are ignored during the first two seconds after the scene loads; only the later
        // check decides the outcome.
        if (Time.timeSinceLevelLoad < 1) return;
        if (Time.timeSinceLevelLoad < 2) return;

        print("Opening iTunes");
        // The gift page opened depends on GameManager.isHD.
        if(GameManager.isHD)
            OpenURL("itms-appss://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=com.example.app&productType=C&pricingParameter=STDQ&mt=8&ign-mscache=1");
        else
            OpenURL("itms-appss://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=com.example.apphd&productType=C&pricingParameter=STDQ&mt=8&ign-mscache=1");

    }

     /// <summary>
     /// Shows a rating prompt through EtceteraBinding with a store review page chosen by
     /// GameManager.isHD. This method does not add cash itself; the 500 promised in the prompt is
     /// granted in RewardForRate.
     /// </summary>
     public virtual void Review()     
     {
         if(GameManager.isHD)
            EtceteraBinding.askForReview("Please rate our game :)", "Like the game? Please leave us a rating, or even better, a review! As a thankyou you'll receive 500 career cash, free!", "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_ID_1");
         else
            EtceteraBinding.askForReview("Please rate our game :)", "Like the game? Please leave us a rating, or even better, a review! As a thankyou you'll receive 500 career cash, free!", "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_ID_2");

     }

     /// <summary>
     /// A single public entry point for opening links, used by PurchaseGift and by anything else
     /// that sends a URL string.
     /// </summary>
     public virtual void OpenURL(string url) {
         Application.OpenURL(url);
     }

    /// <summary>
    /// A no-argument wrapper, so the sponsorship clip can be played through beep from a caller that
    /// passes no clip.
    /// </summary>
    public virtual void sponsorSound() {
        beep(soundSponsorship);
    }

    /// <summary>
    /// Lays out one pip per career car on a straight line from the template to carSelectPipTop,
    /// with each pip parented to the car-select panel. The interpolation factor is i/(n-1): with
    /// five cars, pips sit at 0, 0.25, 0.5, 0.75 and 1, so the first lands on the template and the
    /// last on the top marker.
    /// </summary>
    public virtual void buildSelectPips() {
        carPips = new UIStateToggleBtn[carResourceName.Length];
        GameObject tempPip = null;

        //if iPad, reposition pips
        if (iPadAspect)
            carSelectPipTemplate.transform.localPosition = new Vector3(14.288190f, -7.770154f, -0.458786f);

        for (int i = 0; i < carResourceName.Length; i++) {

            tempPip = (GameObject)Instantiate(carSelectPipTemplate, Vector3.Lerp(carSelectPipTemplate.transform.position, carSelectPipTop.position, 1.0f / (carResourceName.Length - 1) * i), carSelectPipTemplate.transform.rotation);
            carPips[i] = (UIStateToggleBtn)(tempPip.GetComponent(typeof(UIStateToggleBtn)));
            tempPip.transform.parent = carSelectPanel.gameObject.transform;
        }

    }

    /// <summary>
    /// Builds one pip fewer than there are track lock flags, but divides the line by the same count
    /// minus one. With 12 flags, 11 pips are made and the last sits at 10/11 of the way, short of
    /// trackSelectPipTop.
    /// </summary>
    public virtual void buildTrackSelectPips() {
        trackPips = new UIStateToggleBtn[GameManager.quickraceTrackLocked.Length - 1];
        GameObject tempPip = null;

        // Both ends of the line move on iPad, so the whole row shifts and keeps its spacing.
        if (iPadAspect) {
            trackSelectPipTemplate.transform.localPosition = new Vector3(-9.282464f, -6.559397f, -0.458786f);
            trackSelectPipTop.localPosition = new Vector3(9.622645f, -6.559397f, -0.458786f);
        }

        for (int i = 0; i < GameManager.quickraceTrackLocked.Length - 1; i++) {
            tempPip = (GameObject)Instantiate(trackSelectPipTemplate, Vector3.Lerp(trackSelectPipTemplate.transform.position, trackSelectPipTop.position, 1.0f / (GameManager.quickraceTrackLocked.Length - 1) * i), trackSelectPipTemplate.transform.rotation);
            trackPips[i] = (UIStateToggleBtn)(tempPip.GetComponent(typeof(UIStateToggleBtn)));
            tempPip.transform.parent = quickRaceTrackPanel.gameObject.transform;
        }
    }

    //Buildpips
    public virtual void buildQRCarPips() {
        // Copies the track pip template and line, so quick-race car pips share the track row's
        // position but are parented to the quick-race panel. With n cars the factor is i/(n-1), so
        // the last pip reaches the top marker.
        qrCarPips = new UIStateToggleBtn[GameManager.carDisplayName.Length];
        GameObject tempPip = null;

        for (int i = 0; i < GameManager.carDisplayName.Length; i++) {

            tempPip = (GameObject)Instantiate(trackSelectPipTemplate, Vector3.Lerp(trackSelectPipTemplate.transform.position, trackSelectPipTop.position, 1.0f / (GameManager.carDisplayName.Length - 1) * i), trackSelectPipTemplate.transform.rotation);
            qrCarPips[i] = (UIStateToggleBtn)(tempPip.GetComponent(typeof(UIStateToggleBtn)));
            tempPip.transform.parent = quickRacePanel.gameObject.transform;
        }
    }

    /// <summary>
    /// Pip states: 0 unlocked and not selected, 1 unlocked and selected, 2 locked and not selected,
    /// 3 locked and selected. The paint button starts hidden and is shown again only on the paths
    /// where the car-select button is active.
    /// </summary>
    public virtual void syncQRCarPips() {
        quickRacePaintButton.SetActiveRecursively(false);
        for (int i = 0; i < qrCarPips.Length; i++) {
            if (currentQuickCar == i) {
                // object.Equals compares the boxed int by value, so a stored 1 matches; a missing
                // key gives null and the pip shows as locked.
                if (object.Equals(cachedCarUnlocks[GameManager.carDisplayName[i] + "_unlocked"], 1)) {
                    qrCarPips[i].SetState(1);
                } else {
                    qrCarPips[i].SetState(3);
                }
            } else {
                if (object.Equals(cachedCarUnlocks[GameManager.carDisplayName[i] + "_unlocked"], 1)) {
                    qrCarPips[i].SetState(0);
                } else {
                    qrCarPips[i].SetState(2);
                }
            }

            // Lock visuals depend only on currentQuickCar, not on i, so every pass of the loop
            // reaches the same result.
            if (qrCarSelectButton.gameObject.active) {
                if (!object.Equals(cachedCarUnlocks[GameManager.carDisplayName[currentQuickCar] + "_unlocked"], 1)) {
                    genericLock.active = true;
                    // A negative purchase price marks a car that unlocks through a championship;
                    // cars 4, 11, 12, 15 and 19 get a specific message, and any other such car
                    // keeps the label's current text.
                    if (GameManager.carPurchasePrice[currentQuickCar] < 0) {
                        textUnlockInCareer.active = true;
                        if (currentQuickCar == 4 || currentQuickCar == 11 || currentQuickCar == 12)
                            ((textUnlockInCareer.GetComponent(typeof(SpriteText))) as SpriteText).Text = "Unlock in Original Championship";
                        if (currentQuickCar == 15)
                            ((textUnlockInCareer.GetComponent(typeof(SpriteText))) as SpriteText).Text = "Unlock in Bonus Championship";
                        if (currentQuickCar == 19)
                            ((textUnlockInCareer.GetComponent(typeof(SpriteText))) as SpriteText).Text = "Unlock in Extended Championship";
                        quickRacePaintButton.SetActiveRecursively(true);
                        genericLock.active = true;
                    } else {
                        textUnlockInCareer.active = false;
                        quickRacePaintButton.SetActiveRecursively(true);
                        ((quickRacePaintButton.GetComponent(typeof(UIButton))) as UIButton).Color = Color.white;
                        lockPaintButton.collider.enabled = true;
                    }
                } else {
                    quickRacePaintButton.SetActiveRecursively(true);

                    ((quickRacePaintButton.GetComponent(typeof(UIButton))) as UIButton).Color = Color.white;
                    lockPaintButton.collider.enabled = true;
                   
                    genericLock.active = false;
                    textUnlockInCareer.active = false;
                }
            } else {
                // When the car-select button is hidden, the lock overlay is cleared so it does not
                // remain over another screen.
                genericLock.active = false;
            }

            qrCarSelectButton.Color = Color.white;

        }
    }

    /// <summary>
    /// Uses the same four pip states as syncQRCarPips, with an unlocked track in place of an
    /// unlocked car. Lock visuals update only while the first track pip is active, so calling this
    /// while the track screen is hidden changes only pip states.
    /// </summary>
    public virtual void syncTrackPips() {
        //sync pips
        for (int i = 0; i < GameManager.quickraceTrackLocked.Length - 1; i++) {
            if (currentQuickMap == i) {
                if (!GameManager.quickraceTrackLocked[i]) {
                    trackPips[i].SetState(1);
                } else {
                    trackPips[i].SetState(3);
                }
            } else {
                if (!GameManager.quickraceTrackLocked[i]) {
                    trackPips[i].SetState(0);
                } else {
                    trackPips[i].SetState(2);
                }
            }

        }

        if (trackPips[0].gameObject.active) {
            // The current map is checked directly in the lock array, which includes the final
            // entry that has no pip.
            if (GameManager.quickraceTrackLocked[currentQuickMap]) {
                genericLock.active = true;

                lockBackground.active = true;
                greyCheck = true;
            } else {
                genericLock.active = false;

                lockBackground.active = false;
                greyCheck = false;
            }
        }
    }

    /// <summary>
    /// Relies on buildTrackSelectPips having filled trackPips, with the same pip count.
    /// </summary>
    public virtual void hideTrackPips() {
        for (int i = 0; i < GameManager.quickraceTrackLocked.Length - 1; i++) {
            (trackPips[i].gameObject).active = false;
        }
    }

    /// <summary>
    /// Relies on buildSelectPips having filled carPips, one per carResourceName entry.
    /// </summary>
    public virtual void hidePips() {
        for (int i = 0; i < carResourceName.Length; i++) {
            (carPips[i].gameObject).active = false;
        }
    }

    /// <summary>
    /// Writes two strings of records ended by '|'. For ownership, cars 0 and 1 with 1 and 0 give
    /// "0,1|1,0|". For upgrades, car 0 with tires 2, nitro 1, accel 0 and speed 3 gives
    /// "0,2,1,0,3|". A car with no cache entry concatenates null as empty, giving "i,|".
    /// </summary>
    public virtual void WriteCarOwnershipToString() {
        string ownershipArray = null;
        ownershipArray = string.Empty;

        string upgradeArray = null;
        upgradeArray = string.Empty;

        //process statuses
        for (int i = 0; i < GameManager.carDisplayName.Length; i++) {
            ownershipArray = ownershipArray + i + ",";
            ownershipArray = ownershipArray + cachedCarUnlocks[GameManager.carDisplayName[i] + "_unlocked"] + "|";

            upgradeArray = upgradeArray + i + ",";
            upgradeArray = upgradeArray + CryptoManager.GetInt("car" + i + "Tires") + ",";
            upgradeArray = upgradeArray + CryptoManager.GetInt("car" + i + "Nitro") + ",";
            upgradeArray = upgradeArray + CryptoManager.GetInt("car" + i + "Accel") + ",";
            upgradeArray = upgradeArray + CryptoManager.GetInt("car" + i + "Speed") + "|";

        }

        //set the crypto key
        CryptoManager.SetString("carUpgradeArray", upgradeArray);
        // Both strings are stored under fixed keys, replacing any earlier values.
        CryptoManager.SetString("carOwnershipArray", ownershipArray);

        if (GameManager.debugOn) {
            print("Saved carOwnershipArray as : " + ownershipArray);
            print("saved carUpgradeArray as : " + upgradeArray);
        }

        System.GC.Collect();
    }

    /// <summary>
    /// A coroutine, so it does nothing unless started with StartCoroutine. It waits the given
    /// number of seconds, then calls the parameterless syncPips.
    /// </summary>
    public virtual IEnumerator syncPips(float delay) {
        yield return new WaitForSeconds(delay);
        syncPips();
    }

}
