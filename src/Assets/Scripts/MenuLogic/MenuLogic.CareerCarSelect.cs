/*
 * Runs the garage, cup, quick-race, multiplayer-lobby and settings screens of the menu: it snaps
 * or plays camera clips between screens, shows and dismisses panels, and keeps car locks, paint
 * choices and option values in sync with saved prefs. A shared isBusy flag gates most button
 * handlers; coroutines such as lockGui, moveElevator, slideObject and NewCupTrophy set it and
 * clear it when they finish, and purchaseCar leaves it set until the confirm, cancel or
 * not-enough-money path releases it. Car unlocks are read from the cachedCarUnlocks table, keyed
 * by display name plus "_unlocked", and written both there and through CryptoManager, so the pips
 * and lock buttons follow the cache.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class MenuLogic : MonoBehaviour
{
    /// <summary>
    /// Sets each garage pip to one of four states: 1 for the current car unlocked, 3 for it locked,
    /// 0 for another car unlocked, 2 for it locked. The loop runs over carResourceName, so
    /// carDisplayName and carPips need at least that many entries.
    /// </summary>
    public virtual void syncPips()
    {
        // Counts locked cars; when it stays 0 every car is owned and the Collector achievement is
        // unlocked, unless the saved flag already reads 1.
        int count = 0; 
        for (int i=0; i<carResourceName.Length; i++)
        {
            if (currentCar == i)
            {
                if (object.Equals(cachedCarUnlocks[GameManager.carDisplayName[i]+"_unlocked"], 1))
                    carPips[i].SetState(1);
                else
                {
                    carPips[i].SetState(3);
                    count++;
                }
            }
            else
            {
                if (object.Equals(cachedCarUnlocks[GameManager.carDisplayName[i]+"_unlocked"], 1))
                    carPips[i].SetState(0);
                else
                {
                    carPips[i].SetState(2);
                    count++;
                }
            }
        }
        
        if(count == 0)
        {
            if(P31Prefs.GetInt("achievmentUnlocked_Collector") != 1)
                SocialKit.UnlockAchievement("Collector");
        }
    }
    
    public virtual void hideSearchingPanel()
    {
        searchingPanel.SetActiveRecursively(false);
    }
    
    public virtual void showSearchingPanel()
    {
        searchingPanel.SetActiveRecursively(true);
    }
    
    public virtual void LockCars()//start
    {
        //skip locking cars if already have upgrades unlcoked
        int skipLocking = 0;
        // Either purchase flag makes every priced car start unlocked on first run.
        if (CryptoManager.GetInt("ownsCarUnlocks") == 1 || CryptoManager.GetInt("ownsAllTheThings") == 1)
            skipLocking = 1;
        
        for (int i=0; i<GameManager.carDisplayName.Length; i++)
        {
            // Defaults are written only when a car has no saved key yet, so later calls never
            // re-lock a car bought or won since.
            if (!CryptoManager.HasKey(GameManager.carDisplayName[i]+"_unlocked"))
            {
                CryptoManager.SetInt(GameManager.carDisplayName[i]+"_unlocked",0); //1st time, set all cars to defaults
                // The first four cars always start unlocked; a car with price 0 or -1 past index 3
                // stays locked even with skipLocking set.
                if (i<4) 	//for first 4 cars
                    CryptoManager.SetInt(GameManager.carDisplayName[i]+"_unlocked",1);
                
                if (skipLocking == 1 && GameManager.carPurchasePrice[i] > 0)
                    CryptoManager.SetInt(GameManager.carDisplayName[i]+"_unlocked",1); //unlock this car if user already has upgrade pack
            }
            
            // When this flag is on, every car is set unlocked on every call, whether or not its
            // key already existed.
            if (GameManager.global_UNLOCKALLCARS)
                CryptoManager.SetInt(GameManager.carDisplayName[i]+"_unlocked",1); //debug unlock all cars
        }
        
    }
    
    public virtual void hideOnlineFeedbackPanel()
    {
    }
    
    public virtual void hideOnlinePanel()
    {
    }
    
    //hide a host panel
    public virtual void hideHostedGamePanel()
    {
        for (int i=0; i<hostedGamePanel.Length; i++)
            hostedGamePanel[i].SetActiveRecursively(false);
    }

    //hide a host panel
    public virtual void hideHostedGamePanel(int i)
    {
        hostedGamePanel[i].SetActiveRecursively(false);
    }
    
    /// <summary>
    /// Fills one server row, e.g. players 3 and ping 45 show "3/4" and "45ms"; panelNum must index
    /// all four arrays.
    /// </summary>
    public virtual void setHostedGamePanel(int panelNum, string ipString, int players, int ping)
    {
        hostedGamePanel[panelNum].SetActiveRecursively(true);
        hostedGameIP[panelNum].Text = ipString;
        hostedGamePlayerCount[panelNum].Text = string.Empty + players + "/4";
        hostedGamePing[panelNum].Text = string.Empty + ping+ "ms";
    }
    
    //update the join panel's icons
    public virtual void updateJoinPanel(int upgradeLevel, int laps, int trackNum)
    {
        mpJoinUpgradesLabel.SetToggleState(upgradeLevel);

        // Maps lap counts to toggle states: 0 to 4, 1 to 0, 3 to 1, 5 to 2, 10 to 3. Any other
        // count leaves the toggle as it was.
        if(laps == 0)
            mpJoinLapsLabel.SetToggleState(4); 
        else if(laps == 1)
            mpJoinLapsLabel.SetToggleState(0);
        else if(laps == 3)
            mpJoinLapsLabel.SetToggleState(1);
        else if(laps == 5)
            mpJoinLapsLabel.SetToggleState(2);
        else if(laps == 10)
            mpJoinLapsLabel.SetToggleState(3);
    }
    
    //hide text for list of players waiting
    public virtual void hideMPText()
    {
        // The loop length comes from mpHostPlayerLabel, so the notch, car, paint and status arrays
        // need at least as many entries.
        for (int i=0; i<mpHostPlayerLabel.Length; i++)
            hideMPText(i);
    }
    
    public virtual void hideMPText(int playerNum)
    {
        mpHostPlayerNotch[playerNum].gameObject.active = false;
        mpHostPlayerLabel[playerNum].gameObject.active = false;
        mpHostCarLabel[playerNum].gameObject.active = false;
        mpHostPaintjobLabel[playerNum].gameObject.active = false;
        mpHostStatusLabel[playerNum].gameObject.active = false;
    }
    
    //update the data in the host / join panel
    public virtual void setMPText(int playerNum, string playerName, string carType, string paintType, string status, bool ghosted)
    {
        // All five widgets of the row are turned on before the text is set, so a row hidden by
        // hideMPText comes back whole.
        mpHostPlayerNotch[playerNum].gameObject.active = true;
        mpHostPlayerLabel[playerNum].gameObject.active = true;
        mpHostCarLabel[playerNum].gameObject.active = true;
        mpHostPaintjobLabel[playerNum].gameObject.active = true;
        mpHostStatusLabel[playerNum].gameObject.active = true;
        
        mpHostPlayerLabel[playerNum].Text = playerName;
        mpHostCarLabel[playerNum].Text = carType;
        mpHostPaintjobLabel[playerNum].Text = paintType;
        mpHostStatusLabel[playerNum].Text = status;
        
        // A ghosted row is drawn at half alpha; the notch keeps its colour either way.
        Color color = Color.white;
        if(ghosted)
            color.a = 0.5f;
        
        mpHostPlayerLabel[playerNum].Color = color;
        mpHostCarLabel[playerNum].Color = color;
        mpHostPaintjobLabel[playerNum].Color = color;
        mpHostStatusLabel[playerNum].Color = color;
    }

    public virtual void beep()
    {
        // Plays at the camera's position so the clip is heard at full, unpanned level, scaled by
        // the user's sound volume.
        AudioSource.PlayClipAtPoint(touchSound,mainCamera.transform.position,GameManager.user_settings_SoundVolume);
    }
    
    public virtual void beep(AudioClip clipName)
    {
        AudioSource.PlayClipAtPoint(clipName,mainCamera.transform.position,GameManager.user_settings_SoundVolume);
    }
    
    //jump to the quick race track select
    public virtual IEnumerator jumpToQRTrackSelect()
    {
        // Setting the clip time to its length, enabling it and sampling puts the camera straight
        // into the clip's end pose without playing the move.
        mainCamera.animation["Start-To-Quick"].time = mainCamera.animation["Start-To-Quick"].length;
        mainCamera.animation["Start-To-Quick"].enabled = true;
        mainCamera.animation.Sample();
        
        animated3DButtons.animation.Stop();
        quickRaceTrackPanel.Invoke("BringIn",1);
        
        quickRaceGUI.gameObject.active = true;
        StartCoroutine(LoadQuickRaceTrackScreen(GameManager.quickRaceTrackSelectScreens[currentQuickMap],0));
        
        UpdateQuickRaceTrackLapTime();
        
        // The track pips are synced only after a one-second wait, once the track screen has had
        // time to load; droidTrack is set after that.
        yield return new WaitForSeconds(1);
        syncTrackPips();
        
        droidTrack = 2;
    }
    
    //initial gui animation
    public virtual IEnumerator jumpToCups()
    {
        // Both flags stay set until NewCupTrophy finishes and clears them.
        isBusy = true; //lock
        updatingCupScreen = true;
        
        // Remembers the cup screen as the place to come back to.
        sponsorReturn = "cup";
        mainCamera.animation["Garage-To-Cups"].time = mainCamera.animation["Garage-To-Cups"].length;
        mainCamera.animation["Garage-To-Cups"].enabled = true;
        mainCamera.animation.Sample();
        
        //stop animtion to the cups
        animated3DButtons.animation.Stop();
        
        cupSelectGUI.gameObject.active = true;
        
        StartCoroutine(timedActive(cupSelectGUI.gameObject,true,0));
        StartCoroutine(timedActiveRecursively(cupSelectOverlayPanel,true,0));
        
        
        // The cup display must finish updating before the trophy, winnings and unlock steps run on
        // top of it.
        yield return StartCoroutine(UpdateCupDisplay(0,false,true));
        
        // isBusy is set again here; NewCupTrophy is started but not awaited, and its last steps
        // are what release it.
        isBusy = true;
        StartCoroutine(NewCupTrophy(GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]));
        
        winningsTextContainer.SetActiveRecursively(true);
        
        UpdateCareerCashDisplay();
        
        droidTrack = 9; //start rampup
        
        // The banner is updated 0.05 s later through Invoke rather than in this frame.
        Invoke("UpdateBanner", 0.05f);
    }
    
    //back from a cup race: keep the new rank as the race's trophy, pay the winnings, open the races it earns
    public virtual IEnumerator NewCupTrophy(int cupRace)
    {
        // newRank holds a rank from the last race that has not yet been shown; 0 means nothing
        // new.
        int champ = GameManager.cupCurrentChampionship;
        int[] progress = GameManager.cupRaceProgress[champ];
        int newRank = GameManager.cupRaceProgressNewRank[champ][cupRace];
        if (newRank > 0)
        {
            // The new rank becomes the race's trophy and the pending value is cleared, so coming
            // back to this screen again does not repeat it.
            progress[cupRace] = newRank;
            GameManager.cupRaceProgressNewRank[champ][cupRace] = 0;
            UpdateCupDisplay(false, false);
        }
        
        // Winnings are added before the unlock animations start, and the coroutine waits for them.
        if (GameManager.cupRaceWinnings > 0)
            yield return StartCoroutine(AddCupWinnings());
        
        //let the game open the races the trophies earn, then show each one breaking its lock
        int[] before = (int[])progress.Clone();
        // Races opened by updateCareerModeProgress are found by comparing against the copy taken
        // just before it: an entry that was 0 and is now above 0 is new.
        GameManager.updateCareerModeProgress();
        for (int i = 0; i < progress.Length; i++)
        {
            if (before[i] == 0 && progress[i] > 0)
            {
                // The entry is put back to 0 before UnlockCupRace(i) runs, so that coroutine
                // starts from the locked state; each race is shown one after another.
                progress[i] = 0;
                yield return StartCoroutine(UnlockCupRace(i));
            }
        }
        
        //a cup won to its last race gives its secret car: the Fruit Ninja and Winter Cups, and each championship's last cup
        int lastRace = -1, cup = 0;
        while (lastRace < cupRace) lastRace += GameManager.racesInCup[champ][cup++];
        // Walks the cup sizes to find the cup holding cupRace. E.g. sizes {3,4,...} and cupRace 5:
        // lastRace goes -1 to 2 (cup 1), then to 6 (cup 2), so race 5 is in the second cup, whose
        // last race is 6. cup ends as a 1-based cup number.
        int secretCar = -1;
        // Matching the cup count means the final cup of the championship; the table gives cars 12,
        // 15 and 19 for championships 0, 1 and 2, so champ must be 0 to 2 here.
        if (cup == GameManager.racesInCup[champ].Length)
            secretCar = new int[] {12, 15, 19}[champ];
        else if (champ == 0 && cup == 6) //Fruit Ninja Cup
            secretCar = 4;
        else if (champ == 0 && cup == 11) //Winter Cup
            secretCar = 11;
        // The popup shows only when a rank from 1 to 3 was just earned on the cup's final race and
        // that cup has a secret car.
        if (newRank > 0 && newRank < 4 && cupRace == lastRace && secretCar >= 0)
            yield return StartCoroutine(cupUnlockPopup(secretCar));
        
        // Progress is saved only after every popup and animation has finished, and only then are
        // the locks released.
        GameManager.saveCareerModeProgress();
        isBusy = false;
        updatingCupScreen = false;
    }
    
    public virtual void jumpToGarage()
     {
        //jump to garage from cups or superquadradrome
        mainCamera.animation["Car-To-Garage"].time = mainCamera.animation["Car-To-Garage"].length;
        // Snaps the camera to the end of the clip, then brings the garage panel in at once.
        mainCamera.animation["Car-To-Garage"].enabled = true;
        mainCamera.animation.Sample();
        
        garagePanel.Invoke("BringIn",0);
    }
    
    public virtual void jumpToMP()
    {        
        // Stops the menu buttons' animation so it does not keep playing behind the multiplayer
        // screen.
        animated3DButtons.animation.Stop();
        
        mainCamera.animation["Start-To-Multi"].time = mainCamera.animation["Start-To-Multi"].length;
        mainCamera.animation["Start-To-Multi"].enabled = true;
        mainCamera.animation.Sample();
        
        // The camera is snapped to the end pose at once, yet the panel still waits the clip's
        // length less 0.2 s before coming in.
        multiplayerPanel.Invoke("BringIn",mainCamera.animation["Start-To-Multi"].length-0.2f);
    }
    
    //visual sugar for "disabling" buttons
    public virtual void ghostButton(UIButton but, bool state)
    {
        // true greys the button, false restores white; only the colour changes, and presses still
        // arrive.
        if(state)
            but.Color = Color.grey;
        else
            but.Color = Color.white;
    }

    //move the main menu buttons in or out
    public virtual IEnumerator animMainMenu(int dir,float waitTime)
    {
        //play animations on the 3d buttons
        yield return new WaitForSeconds(waitTime);
        
        // dir 0 rewinds and plays the clip forward; any other value starts at the end and plays it
        // backward at speed -1.
        if(dir == 0) //bring in
        {
            animated3DButtons.animation.Rewind("start");
            animated3DButtons.animation["start"].speed = 1;
            animated3DButtons.animation.Play("start");
        }
        else //start state
        {
            animated3DButtons.animation["start"].time = animated3DButtons.animation["start"].length;;
            animated3DButtons.animation["start"].speed = -1.0f;
            animated3DButtons.animation.Play("start");
        }
    }
    
    //lock the gui while things happen
    public virtual IEnumerator lockGui()
    {
        // Blocks input for one frame. isBusy is a single flag, so whichever lock ends first clears
        // it, even if another lock is still running.
        isBusy = true; //lock
        yield return null;
        isBusy = false; //unlock
    }    
    
    //lock the gui while things happen
    public virtual IEnumerator lockGui(float s)
    {
        // Holds isBusy for s seconds.
        isBusy = true; //lock
        yield return new WaitForSeconds(s);
        isBusy = false; //unlock
    }
    
    //activate an object after a timer
    public virtual IEnumerator timedActive(GameObject obj, bool state, float timeToWait)
    {
        Debug.Log("Turning On " + obj.name);
        // The change takes effect after the wait, not in the frame the coroutine was started in.
        yield return new WaitForSeconds(timeToWait);
        obj.active = state;
    }


    //activate an object after a timer recursively
    public virtual IEnumerator timedActiveRecursively(GameObject obj, bool state, float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);
        obj.SetActiveRecursively(state);
    }
    
    
    //slide an object towards a location
    public virtual IEnumerator slideObject(Transform @object, Vector3 dest, float veloc, bool lockInterface)
    {
        // With lockInterface true, input stays blocked until the slide ends.
        if(lockInterface)
            isBusy = true;
        
        //minor detail
        if(GameManager.isHD)
            dest = new Vector3(dest.x, dest.y-1, dest.z);
        
        while(true)
        {
            // Each frame covers a fraction of the remaining gap. E.g. veloc 5 and deltaTime 0.02
            // give t = 0.2, so 20% per frame, slowing as it gets closer; t at 1 or more reaches
            // dest in one frame.
            @object.position = Vector3.Lerp(@object.position, dest, Time.deltaTime*(veloc*2));
            
            // The loop ends only within slideObjectTolerance of dest; if veloc is 0 the object
            // never moves and the loop never ends.
            if(Vector3.Distance(@object.position, dest) < slideObjectTolerance)
                break;
            yield return null;
        }
        
        if(lockInterface)
            isBusy = false;
    }
    
    //prepare the options panel and its settings
    public virtual void syncroniseOptions()
    {
        //set volume depending on options
        if(!P31Prefs.HasKey("musicVolume"))
        {
            // First run defaults: music at 0.5 and sound at 1.0.
            P31Prefs.SetFloat("musicVolume", 0.5f);
            print("*** musicVolume key not found - setting default volume: " + P31Prefs.GetFloat("musicVolume"));
        }

        if(!P31Prefs.HasKey("soundVolume"))
        {
            P31Prefs.SetFloat("soundVolume", 1.0f);
        }
        
        // Both sliders and the live volumes are read back from the prefs, so a stored value
        // overrides any value the sliders already had.
        optionsMusicSlider.defaultValue = P31Prefs.GetFloat("musicVolume");
        optionsSoundSlider.defaultValue = P31Prefs.GetFloat("soundVolume");
        
        soundVolume = P31Prefs.GetFloat("soundVolume");
        // Music volume is applied through the camera's audio source.
        mainCamera.audio.volume = P31Prefs.GetFloat("musicVolume");
    }
    
    //close the control scheme panels in "settings"
    public virtual void closeControlSchemePanel()
    {
        //if the panel is already out
        for (int i=0; i<optionsControlModePanelsLeft.Length; i++)
        {
            // Each panel that is showing on either side is dismissed; panels already hidden are
            // left alone.
            if (optionsControlModePanelsLeft[i].IsShowing)
                optionsControlModePanelsLeft[i].Invoke("Dismiss",0);
        }
        
        for (int i=0; i<optionsControlModePanelsRight.Length; i++)
        {
            if (optionsControlModePanelsRight[i].IsShowing)
                optionsControlModePanelsRight[i].Invoke("Dismiss",0);
        }
    }
    
    public virtual void openControlSchemePanel()
    {
        print("openControlScheme activated. GameManager.user_settings_ControlScheme = " + GameManager.user_settings_ControlScheme);
        
        //if the panel is already out
        for (int i=0; i<optionsControlModePanelsLeft.Length; i++)
        {
            // Every open panel is dismissed first so that only the one chosen below comes in.
            if (optionsControlModePanelsLeft[i].IsShowing)
                optionsControlModePanelsLeft[i].Invoke("Dismiss",0);
        }
        for (int i=0; i<optionsControlModePanelsRight.Length; i++)
        {
            if (optionsControlModePanelsRight[i].IsShowing)
                optionsControlModePanelsRight[i].Invoke("Dismiss",0);
        }
        
        // The shake toggle is read through PlayerPrefs, while the other control settings here are
        // written through P31Prefs.
        optionsShakeToggle.SetState(PlayerPrefs.GetInt("user_settings_ShakeOn"));
        
        // Wraps the scheme to 0..3, e.g. stepping from 3 to 4 gives 0 and stepping below 0 gives
        // 3; the result also indexes the panel arrays below.
        if (GameManager.user_settings_ControlScheme > 3)
            GameManager.user_settings_ControlScheme = 0;
        if (GameManager.user_settings_ControlScheme < 0)
            GameManager.user_settings_ControlScheme = 3;
        
        // The scheme, flip and auto-accelerate flags are saved as ints, 1 for on and 0 for off.
        P31Prefs.SetInt("controlScheme",GameManager.user_settings_ControlScheme);
        
        if (GameManager.user_settings_ControlFlip)
            P31Prefs.SetInt("controlRight",1);
        else
            P31Prefs.SetInt("controlRight",0);
        
        if (GameManager.user_settings_ControlAutoAccelerate)
            P31Prefs.SetInt("controlAutoAccel",1);
        else
            P31Prefs.SetInt("controlAutoAccel",0);
        
        if (GameManager.user_settings_ControlScheme != 3)
        {
            // On PC the flip button is neither enabled nor recoloured here.
            if(!GameManager.isPC)
                optionsButtonFlipControls.controlIsEnabled = true;
            optionsButtonAutoAccel.SetColor(Color.white);
            if(!GameManager.isPC)
                optionsButtonFlipControls.SetColor(Color.white);
            
            // Flip picks the right-hand panel for the scheme, otherwise the left-hand one, and the
            // flip button's state is set to match only if it differs.
            if (GameManager.user_settings_ControlFlip)
            {
                optionsControlModePanelsRight[GameManager.user_settings_ControlScheme].Invoke("BringIn",0);
                
                if(optionsButtonFlipControls.StateNum != 1)
                    optionsButtonFlipControls.SetState(1);
            }
            else
            {
                optionsControlModePanelsLeft[GameManager.user_settings_ControlScheme].Invoke("BringIn",0);
                
                if(optionsButtonFlipControls.StateNum != 0)
                    optionsButtonFlipControls.SetState(0);
            }
            
            // With auto-accelerate on, every accelerator control in the preview is disabled; with
            // it off they are all enabled again.
            if (GameManager.user_settings_ControlAutoAccelerate)
            {
                optionsButtonAutoAccel.SetState(1);
                
                print("Disabling accelerators");
                for (int i=0; i<optionsAccelerators.Length; i++)
                {
                    optionsAccelerators[i].controlIsEnabled = false;
                }
            }
            else
            {
                for (int i=0; i<optionsAccelerators.Length; i++)
                {
                    optionsAccelerators[i].controlIsEnabled = true;
                }
                optionsButtonAutoAccel.SetState(0);
            }
        }
        else
        {
            // Scheme 3 always uses the left panel, shows flip as off and auto-accelerate as on,
            // and greys and disables flip; the saved flip and auto-accelerate flags are still the
            // user's own values.
            optionsControlModePanelsLeft[GameManager.user_settings_ControlScheme].Invoke("BringIn",0);
            if(optionsButtonFlipControls.StateNum != 0)
                optionsButtonFlipControls.SetState(0);
            if(optionsButtonAutoAccel.StateNum != 1)
                optionsButtonAutoAccel.SetState(1);
            optionsButtonFlipControls.controlIsEnabled = false;
            
            optionsButtonFlipControls.SetColor(Color.grey);
            optionsButtonAutoAccel.SetColor(Color.grey);
        }
    }
    
    //purchase a car
    public virtual void purchaseCar()
    {
        // isBusy set here is left set for the confirm panel; careerConfirmPurchase,
        // careerCancelPurchase or garageConfirmPoor's timed lock clears it.
        if (!isBusy) //to prevet beeping while purchase panel is still open
        {
            isBusy = true;
            
            genericLock.active = false;
            beep();
            
            // A negative price marks a car that cannot be bought; busy is released right away
            // unless the elevator is moving, because moveElevator releases it then.
            if (GameManager.carPurchasePrice[currentCar] < 0)
            {
                if(!isElevating)
                    isBusy = false;
            } 
            else
            {
                // E.g. cash 2500 and price 3000: the not-enough-money panel comes in, the store
                // variant if a store exists.
                if (GameManager.careerCash >= GameManager.carPurchasePrice[currentCar])
                    purchaseConfirmPanel.Invoke("BringIn",0);
                else
                {
                    isBusy = true;
                    beep(soundNotEnoughMoney);
                    
                    if (GameManager.hasStore)
                        purchaseConfirmPoor.Invoke("BringIn",0);
                    else
                        purcahseConfirmPoorNoStore.Invoke("BringIn",0);
                }
            }
        }
        
    }
    
    //leave the purchase prompt
    public virtual void garageConfirmPoor()
    {
        // Keeps input blocked for 0.25 s while the panel leaves, then clears the isBusy left set
        // by purchaseCar.
        StartCoroutine(lockGui(0.25f));
        
        if (GameManager.hasStore)
            purchaseConfirmPoor.Invoke("Dismiss",0);
        else
            purcahseConfirmPoorNoStore.Invoke("Dismiss",0);
    }

    //unlock the car
    public virtual void careerConfirmPurchase()
    {
        beep(soundPurchasedCar);
        
        //withdraw the cash
        GameManager.careerCash -= GameManager.carPurchasePrice[currentCar];
        
        UpdateCareerCashDisplay();
        
        // The unlock goes into both the cache, which the pips and lock buttons read, and the saved
        // key.
        cachedCarUnlocks[GameManager.carDisplayName[currentCar]+"_unlocked"] = 1;
        CryptoManager.SetInt(GameManager.carDisplayName[currentCar]+"_unlocked",1);
        
        //save the cash (and the car unlock)
        CryptoManager.SetInt("careerCash", GameManager.careerCash);
        
        //update which cars are locked (just fire this regardless - breaks otherwise)
        checkLockButtons(true);
        
        //update garage pips
        syncPips();
        
        //dismiss the panel
        purchaseConfirmPanel.Invoke("Dismiss",0);
        isBusy = false;
    }
    
    //deny the purchase
    public virtual void careerCancelPurchase()
    {
        beep();
        
        //dismiss the panel
        purchaseConfirmPanel.Invoke("Dismiss",0);
        isBusy = false;
        
        genericLock.active = true;
        
    }
    
    //check to see if this car is locked or not
    public virtual void checkLockButtons(bool leaveOn)
    {     
        //destory locked text       
        textUnlockInCareer.active = false;
        
        genericLock.active = false;
        textUnlockPrice.Text = string.Empty;
        
        // Unlock values are compared with object.Equals because the cache holds boxed values; only
        // an exact 0 counts as locked here.
        if (object.Equals(cachedCarUnlocks[GameManager.carDisplayName[currentCar]+"_unlocked"], 0))
        {
            buttonSelectCareerCar.transform.parent = buttonContainer;
            buttonSelectCareerCar.active = false;
            buttonLockedCareerCar.transform.parent = carSelectPanel.transform;
            buttonLockedCareerCar.active = leaveOn;
            
            // A price of -1 has no price text.
            if(leaveOn && GameManager.carPurchasePrice[currentCar] != -1)
            {
                textUnlockPrice.gameObject.active = true;
                textUnlockPrice.Text = "$"+GameManager.carPurchasePrice[currentCar];
            }
            
            // The price is tinted red when the car costs more than the cash on hand, green
            // otherwise; the lock icon follows leaveOn either way.
            if (GameManager.carPurchasePrice[currentCar] > GameManager.careerCash)
            {
                genericLock.active = leaveOn;
                textUnlockPrice.Color = new Color(0.7764706f,0.24313726f,0.23137255f);
            }
            else
            {
                genericLock.active = leaveOn;
                textUnlockPrice.Color = new Color(0.62352943f,0.8980392f,0.62352943f);
            }
        }
        else
        {
            // An unlocked car swaps the buttons' parents, shows select and hides the lock.
            buttonSelectCareerCar.transform.parent = carSelectPanel.transform;
            buttonSelectCareerCar.active = leaveOn;
            buttonLockedCareerCar.transform.parent = buttonContainer;
            buttonLockedCareerCar.active = false;
            genericLock.active = false;
        }
        
        
        //killswitch for unlockable cars
        if (GameManager.carPurchasePrice[currentCar] == -1 && object.Equals(cachedCarUnlocks[GameManager.carDisplayName[currentCar]+"_unlocked"], 0))
        {  
            // Locked cars priced -1 are won in cups; the text names the championship for cars 4,
            // 11 and 12, 15 and 19, which are the same cars NewCupTrophy awards. Any other index
            // keeps the previous text.
            textUnlockInCareer.active = leaveOn;
            
            if(currentCar == 4 || currentCar == 11  || currentCar == 12)
                ((SpriteText)textUnlockInCareer.GetComponent(typeof(SpriteText))).Text = "Unlock in Original Championship";
            if(currentCar == 15)
                ((SpriteText)textUnlockInCareer.GetComponent(typeof(SpriteText))).Text = "Unlock in Bonus Championship";
            if(currentCar == 19)
                ((SpriteText)textUnlockInCareer.GetComponent(typeof(SpriteText))).Text = "Unlock in Extended Championship";
            
            // The lock icon is shown even when leaveOn is false, and both buttons are parked under
            // buttonContainer and hidden, so the car cannot be picked or bought.
            genericLock.active = true;
            
            buttonSelectCareerCar.transform.parent = buttonContainer;
            buttonSelectCareerCar.active = false;
            buttonLockedCareerCar.transform.parent = buttonContainer;
            buttonLockedCareerCar.active = false;
        }
    }
    
    //move the cabinet up or down
    public virtual IEnumerator moveElevator(int dir)
    {
        // The car swap runs in its own coroutine at the same time as the cabinet animation below.
        StartCoroutine(new ElevatorGenerator(dir, this).GetEnumerator()); //the elevator that changes the car
                
        // dir 0 plays ElevatorMove forward from 0; any other value plays it backward from
        // elevatorAnimationLength.
        if (dir == 0) //go up
        {
            elevatorL.animation["ElevatorMove"].time = 0;
            elevatorR.animation["ElevatorMove"].time = 0;
            isBusy = true; //lock
            isElevating = true;
            
            elevatorL.animation["ElevatorMove"].speed = 1;
            elevatorR.animation["ElevatorMove"].speed = 1;
            
            //play the elevating animation
            elevatorL.animation.Play("ElevatorMove");
            elevatorR.animation.Play("ElevatorMove");
            
            yield return new WaitForSeconds(elevatorAnimationLength);
            
            
            // Input is released when the animation ends; the price hide and show that follows for
            // the starting car does not hold the lock.
            isElevating = false;
            isBusy = false;
            
            // For the starting car the price text is hidden for two seconds after the move.
            if (currentCar == GameManager.startingCarWithCash)
            {
                priceText.active = false;
                yield return new WaitForSeconds(2);
                priceText.active = true;
            }
            
        }
        else //back down
        {
            elevatorL.animation["ElevatorMove"].time = elevatorAnimationLength;
            elevatorR.animation["ElevatorMove"].time = elevatorAnimationLength;
            
            isBusy = true;
            isElevating = true;
            
            elevatorL.animation["ElevatorMove"].speed = -1;
            elevatorR.animation["ElevatorMove"].speed = -1;
            
            //play the elevating animation
            elevatorL.animation.Play("ElevatorMove");
            elevatorR.animation.Play("ElevatorMove");

            yield return new WaitForSeconds(elevatorAnimationLength);
            
           
            isElevating = false;
            isBusy = false;
            
            if (currentCar == GameManager.startingCarWithCash)
            {
                priceText.active = false;
                yield return new WaitForSeconds(2);
                priceText.active = true;
            }
        }
    }
    
    public virtual void joinMpPaintChange()
    {
        // While busy the press is ignored; otherwise it only beeps.
        if (!isBusy)
        {
            beep();
        }
    }

    //test function
    
    public virtual void testButton()
    {
    }
    
    public virtual void resetPaint()
    {
        //reset the paintjobs for this car to the first option
        for (int i=0; i<carResourceName.Length; i++)
        {
            // Loads skin 1 for every car without changing the saved choices, which restorePaint
            // reapplies.
            carMaterials[i].mainTexture = PackedManager.LoadTexture(PackedManager.bundleGroups.PerCarArt,carResourceName[i]+"_Skin_1");
        }
    }
    
    public virtual void restorePaint()
    {
        for (int i=0; i<carResourceName.Length; i++)
        {
            // Skin numbers start at 1, so a missing key (read as 0) is set to 1 before its texture
            // name is built.
            if(PlayerPrefs.GetInt("car_"+i+"_presentSkin") == 0)
                PlayerPrefs.SetInt("car_"+i+"_presentSkin", 1); //this is required because discard of all preferences deletes this value, leading to a corrupted app
            
            carMaterials[i].mainTexture = PackedManager.LoadTexture(PackedManager.bundleGroups.PerCarArt,carResourceName[i]+"_Skin_"+PlayerPrefs.GetInt("car_"+i+"_presentSkin"));
        }
    }
    
    public virtual void changePaint()
    {   
        // Ignored while busy, e.g. while the elevator is swapping cars.
        if(!isBusy)
        {
            Debug.Log(currentCar);
            changeCarMaterial(currentCar);
            beep(soundPaint);
        }
    }
    
    public virtual void destroyCarMaterialPrefs()
    {
        // Removes the saved skin keys for car indices 1 to 4 only.
        P31Prefs.removeObjectForKey("car_1_presentSkin");
        P31Prefs.removeObjectForKey("car_2_presentSkin");
        P31Prefs.removeObjectForKey("car_3_presentSkin");
        P31Prefs.removeObjectForKey("car_4_presentSkin");
    }
    
    //select a car material from a car's build in array and apply it to the correct car
    public virtual void changeCarMaterial(int carNum)
    {
        int newVal = 0;
        
        // Cycles through skins 1..carSkinCount, starting from 1 when nothing is saved. E.g. with 3
        // skins: 1 to 2, 2 to 3, 3 back to 1.
        newVal = PlayerPrefs.GetInt("car_"+carNum+"_presentSkin",1);
        newVal ++;
        if(newVal > GameManager.carSkinCount[carNum])
            newVal = 1;
        
        //set a material
        carMaterials[currentCar].mainTexture = PackedManager.LoadTexture(PackedManager.bundleGroups.PerCarArt,carResourceName[carNum]+"_Skin_"+newVal);
        //save the material
        
        PlayerPrefs.SetInt("car_"+carNum+"_presentSkin", newVal);
    }
    
    public virtual void updateQuickCarMaterial()
    {
        // Reads the saved skin, default 1, into quickCarSkin and applies it to the quick-race car.
        quickCarSkin = PlayerPrefs.GetInt("car_"+currentQuickCar+"_presentSkin",1);
        carMaterials[currentQuickCar].mainTexture = PackedManager.LoadTexture(PackedManager.bundleGroups.PerCarArt,carResourceName[currentQuickCar]+"_Skin_"+quickCarSkin);
    }
    
    public virtual void changeQuickCarMaterial()
    {
        if(!isBusy)
        {
            beep(soundPaint);
            changeQuickCarMaterial(currentQuickCar);
        }
    }

    
    //select a car material from a car's build in array and apply it to the correct car
    public virtual void changeQuickCarMaterial(int carNum)
    {
        int newVal = 0;
        
        newVal = PlayerPrefs.GetInt("car_"+carNum+"_presentSkin",1);
        newVal ++;
        if(newVal > GameManager.carSkinCount[carNum])
            newVal = 1;
        
        //set a material
        carMaterials[currentQuickCar].mainTexture = PackedManager.LoadTexture(PackedManager.bundleGroups.PerCarArt,carResourceName[carNum]+"_Skin_"+newVal);
        
        //save the material
        PlayerPrefs.SetInt("car_"+carNum+"_presentSkin", newVal);
        
        // Multiplayer skins are zero-based, so skin 2 is sent as 1.
        multiplayerGUILogic.SetLocalCarSkin(newVal-1);
        
        quickCarSkin = newVal;
    }
    
    //exit the multiplayer paint selector so that we may leave
    public virtual void setJoinReady()
    {
        // Ready hides the paint, ready and car buttons and shows edit; setJoinEdit reverses that.
        if (!isBusy)
        {
            beep();
            mpJoinPaintButton.gameObject.active = false;
            mpJoinReadyButton.gameObject.active = false;
            mpJoinEditButton.gameObject.active = true;
            mpJoinCarButton.gameObject.active = false;
        }
    }
    
    //edit my paintjob
    public virtual void setJoinEdit()
    {
        if (!isBusy)
        {
            beep();
            mpJoinPaintButton.gameObject.active = true;
            mpJoinReadyButton.gameObject.active = true;
            mpJoinEditButton.gameObject.active = false;
            mpJoinCarButton.gameObject.active = true;
        }
    }
    
    //leave the career garage
    public virtual void leaveCareer()
    {
        // Compared against true to record the current visibility of the two widgets before they
        // are hidden.
        bool active = true;
        //deactivated "start" GUI objects
        if (!isBusy)
        {
            beep();
            droidTrack = 0;
            
            // Input stays locked for the whole camera move back.
            StartCoroutine(lockGui(mainCamera.animation["Start-To-Car"].length));
            
            // Remembers whether the career unlock text and lock icon were showing, in unlockText
            // and leaveLocked, before both are turned off.
            if (textUnlockInCareer.active == active)
                unlockText = true;
            else
                unlockText = false;
            
            if (genericLock.active == active)
                leaveLocked = true;
            else
                leaveLocked = false;
            
            //destroy these things
            genericLock.active = false;
            textUnlockInCareer.active = false;
            
            // The menu buttons start coming in 0.6 s before the camera reaches the start view.
            StartCoroutine(animMainMenu(0,mainCamera.animation["Start-To-Car"].length-0.6f));
            StartCoroutine(timedActiveRecursively(careerTextContainer,false,0));
            StartCoroutine(timedActiveRecursively(cashTextContainer,false,0));
            
            carPerformancePanel.Invoke("Dismiss",0);
            carSelectPanel.Invoke("Dismiss",0);
            
            // ResourceCleanup is given the clip length plus 0.15 s.
            ResourceCleanup(mainCamera.animation["Start-To-Car"].length+0.15f);
            
            // Plays Start-To-Car backward from its end to return the camera to the start view.
            mainCamera.animation["Start-To-Car"].time = mainCamera.animation["Start-To-Car"].length;
            mainCamera.animation["Start-To-Car"].speed = -1;
            mainCamera.animation.Play("Start-To-Car");
        }
        
    }
    
    /// <summary>
    /// dir 1 lowers the cabinet; escalateUp passes 0 to raise it. Stats refresh after 0.4 s.
    /// </summary>
    public virtual void escalateDown()
    {
        if (!isBusy)
        {
            beep(soundElevator);
            StartCoroutine(moveElevator(1));
            GetUpgradeLevelsForCar(currentCar);
            StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0.4f));
        }
        else
        {
            // A press during a move sets doubleMove and refreshes the stats at once.
            doubleMove = true;
            StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0)); // Refresh display
        }
    }
    
    public virtual void escalateUp()
    {
        if (!isBusy)
        {
            //toggle sound now because it'll break otherwise
            beep(soundElevator);
            // Upgrade levels are read for the car current at the time of the press.
            StartCoroutine(moveElevator(0));
            GetUpgradeLevelsForCar(currentCar);
            StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0.4f));
        }
        else
        {
            doubleMove = true;
            StartCoroutine(UpdateStatsDisplayForCar(currentCar, 0)); // Refresh display
        }
    }
    
    //load the garage (required for car customization) -- note, tunnel must be locked so we don't overwrite anything
    public virtual void gotoCareer()
    {
        //wait for assets to load
        if (Time.timeSinceLevelLoad < 1)
            return;
        
        if (!isBusy)
        {
            UpdateCareerCashDisplay();
            
            beep();
            droidTrack = 7;
            StartCoroutine(animMainMenu(1,0));
            
            // A tutorialCareer value of 0, the default when unset, opens the career panels with
            // true.
            if(P31Prefs.GetInt("tutorialCareer",0) == 0)
                StartCoroutine(openCareerPanels(true));
            else
                StartCoroutine(openCareerPanels(false));
            
            // The price text is shown two seconds later through waitForText.
            Invoke("waitForText", 2.0f);
        }

        
    }
    
    /// <summary>
    /// Target of the delayed Invoke in gotoCareer; turns the price text back on.
    /// </summary>
    public virtual void waitForText()
    {
        priceText.active = true;
    }
}
