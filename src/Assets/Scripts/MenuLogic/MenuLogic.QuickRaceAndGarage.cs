/*
 * Runs the quick-race and garage screens of the menu: picking a car and track for a quick race,
 * starting it, and staging, undoing and saving car stat upgrades. Screen changes are timed against
 * the main camera's Start-To-Quick and Car-To-Garage clips, with panels, cameras and cars switched
 * on by Invoke calls and coroutines delayed from those clip lengths. The shared isBusy flag gates
 * input: the tutorial branches set it and wait until it is cleared elsewhere, while the
 * race-loading and confirm paths leave it set. Garage purchases go into tempStatUpgradeLevel and
 * cashSpentOnUpgradesThisSession, with cash deducted at once, until ApplyUpgrades writes them
 * through CryptoManager or UndoUpgrades refunds them.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class MenuLogic : MonoBehaviour
{
    /// <summary>
    /// With the tutorial, the coroutine plays the camera move, waits out its full length, spawns
    /// the tutorial prefab and then stalls until isBusy is cleared elsewhere before showing the car
    /// select. Without it, nothing waits: every step is scheduled as an offset from the clip
    /// length, so the camera, panel and car appear just after the camera arrives.
    /// </summary>
    public virtual   System.Collections.IEnumerator openQRPanels ( bool requiresTute  )  {
        Debug.Log(RuntimeServices.op_Addition("Requires Tute: ", requiresTute));
        if(requiresTute) {
            // Must be set before the wait loop below, or that loop would end at once and the car
            // select would show over the tutorial.
            isBusy=true;
            // Rewinding first makes the clip start from its beginning even if it was last left at
            // its end.
            mainCamera.animation.Rewind("Start-To-Quick");
            mainCamera.animation["Start-To-Quick"].speed=1f;
            mainCamera.animation.Play("Start-To-Quick");
            yield return new WaitForSeconds(mainCamera.animation["Start-To-Quick"].length);
            UnityEngine.Object.Instantiate(((Transform)UnityEngine.Resources.Load("tutorial_QuickRace", typeof(Transform))));

            // Polls once per frame; the tutorial prefab spawned above is left to clear isBusy when
            // it is done.
            while(isBusy)
                yield return null;
            resetPaint();

            quickRacePanel.Invoke("BringIn", (float)0);

            StartCoroutine_Auto(timedActive(quickRaceCamera, true, (float)0));

            StartCoroutine_Auto(timedActiveRecursively(quickRaceCars[currentQuickCar], true, (float)0));

            // Records that the tutorial has been seen; the second pips call comes 0.4 s after the
            // first.
            P31Prefs.SetInt("tutorialQuickrace", 1);
            Invoke("syncQRCarPips", 0.01f);
            Invoke("updateQRCarPips", 0.4f);
        } else {
            // Offsets from the clip length give the order: paint reset at +0.05 s, camera and car
            // at +0.1 s, panel at +0.2 s; for a 1.5 s clip that is 1.55, 1.6 and 1.7 s.
            quickRacePanel.Invoke("BringIn", mainCamera.animation["Start-To-Quick"].length+0.2f);
            ((UIButton)quickRacePaintButton.GetComponent(typeof(UIButton))).Color=Color.white;
            Invoke("resetPaint", mainCamera.animation["Start-To-Quick"].length+0.05f);

            mainCamera.animation.Rewind("Start-To-Quick");
            mainCamera.animation["Start-To-Quick"].speed=1f;
            mainCamera.animation.Play("Start-To-Quick");

            StartCoroutine_Auto(timedActive(quickRaceCamera, true, mainCamera.animation["Start-To-Quick"].length+0.1f));

            StartCoroutine_Auto(timedActiveRecursively(quickRaceCars[currentQuickCar], true, mainCamera.animation["Start-To-Quick"].length+0.1f));

            Invoke("syncQRCarPips", 2.01f);
            Invoke("updateQuickCarMaterial", mainCamera.animation["Start-To-Quick"].length+0.1f);
		}
    }

    /// <summary>
    /// Deactivates every car pip together with the unlock-in-career text and the generic lock, so
    /// none of them show over the track select.
    /// </summary>
    public virtual   void hideQRPips () {
        for (int i = 0;i<qrCarPips.Length;i++)
            qrCarPips[i].gameObject.active=false;
        textUnlockInCareer.active=false;
        genericLock.active=false;
    }


    /// <summary>
    /// Steps to the previous car and wraps around: with five cars, index 0 becomes 4. The choice is
    /// saved as carType, and the car's saved skin is read from PlayerPrefs under
    /// "car_&lt;index&gt;_presentSkin", defaulting to 1.
    /// </summary>
    public virtual   void QuickRaceCarSelectLeftArrow () {
        beep();
        currentQuickCar--;
        if((currentQuickCar<0))
            currentQuickCar=quickRaceCars.Length-1;
        // Only the left-arrow path can go below zero, but both bounds are checked so an
        // out-of-range index is clamped either way.
        if((currentQuickCar>quickRaceCars.Length-1))
            currentQuickCar=0;
        P31Prefs.SetInt("carType", currentQuickCar);
        quickCarSkin=PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("car_",currentQuickCar), "_presentSkin"), 1);
        // Hides every car except the new one; the selected car itself is left as it is here.
        for(int i = 0;i<quickRaceCars.Length;i++) {
            if(i!=currentQuickCar)
                quickRaceCars[i].SetActiveRecursively(false);
        }
        updateQuickCarMaterial();
        syncQRCarPips();
        // A tenth of a second later confirmCurrent switches the selected car on and the rest off,
        // so only one model ends up active.
        Invoke("confirmCurrent", 0.1f);
    }

    /// <summary>
    /// Mirror of the left arrow: steps to the next car and wraps, so with five cars index 4 becomes
    /// 0, then saves the choice and reloads the skin the same way.
    /// </summary>
    public virtual   void QuickRaceCarSelectRightArrow () {
        beep();
        currentQuickCar++;
        if((currentQuickCar<0))
            currentQuickCar=quickRaceCars.Length-1;
        if((currentQuickCar>quickRaceCars.Length-1))
            currentQuickCar=0;
        P31Prefs.SetInt("carType", currentQuickCar);
        quickCarSkin=PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("car_",currentQuickCar), "_presentSkin"), 1);
        for(int i = 0;i<quickRaceCars.Length;i++) {
            if(i!=currentQuickCar)
                quickRaceCars[i].SetActiveRecursively(false);
        }
        updateQuickCarMaterial();
        syncQRCarPips();
        Invoke("confirmCurrent", 0.1f);
    }

    /// <summary>
    /// Makes the active state match currentQuickCar exactly: the selected car is switched on and
    /// every other car off.
    /// </summary>
    public virtual   void confirmCurrent () {
        for(int i = 0;i<quickRaceCars.Length;i++) {
            if(i!=currentQuickCar)
                quickRaceCars[i].SetActiveRecursively(false);
            else
                quickRaceCars[i].SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Moves on only when the car's "&lt;display name&gt;_unlocked" value in P31Prefs is 1;
    /// otherwise the press does nothing beyond the beep. It hides the car-select view, brings in
    /// the track panel after 0.3 s and loads the picture of the current track.
    /// </summary>
    public virtual   void GoToQuickRaceTrackSelect () {
        beep();
        droidTrack=2;
        if((P31Prefs.GetInt(RuntimeServices.op_Addition(GameManager.carDisplayName[currentQuickCar], "_unlocked"), 0)==1)) {
            StartCoroutine_Auto(lockGui(0.25f));

            quickRacePaintButton.SetActiveRecursively(false);
            Rotation.toggleStateOff();

            hideQRPips();

            quickRacePanel.Invoke("Dismiss", (float)0);
            quickRaceText.active=false;
            quickRaceTrackPanel.Invoke("BringIn", 0.3f);
            quickRaceCamera.active=false;
            quickRaceCars[currentQuickCar].SetActiveRecursively(false);
            syncTrackPips();

            StartCoroutine_Auto(timedActive(quickRaceGUI.gameObject, true, 0.3f));

            // Car 12 is always raced with skin 1, whatever skin was read for it.
            if((currentQuickCar==12))
                quickCarSkin=1;
            // Stored one lower than quickCarSkin: skin 3 is saved as 2.
            P31Prefs.SetInt("QRSkinTemp", (quickCarSkin-1));

            StartCoroutine_Auto(LoadQuickRaceTrackScreen(GameManager.quickRaceTrackSelectScreens[currentQuickMap], (float)0));
            syncTrackPips();
            // Track pips are synced at once, again after the screen coroutine loads, and once more
            // at 0.8 s; the start button colour is applied at 0.6 s.
            Invoke("QRpipsync", 0.8f);
            Invoke("checkTrackState", 0.6f);
            UpdateQuickRaceTrackLapTime();
            genericLock.active=false;
            lockBackground.active=false;
        }
    }

    /// <summary>
    /// Looks up the track-select start button by its hierarchy path only on first use and caches
    /// it, then greys it when greyCheck is set and whitens it otherwise.
    /// </summary>
    public virtual   void checkTrackState () {
        if((button_QuickRaceTrackSelectStart==null))
            button_QuickRaceTrackSelectStart=(GameObject.Find("Panel-QuickRace-TrackSelect/StartRight").GetComponent(typeof(UIButton)) as UIButton);
        if(greyCheck)
            button_QuickRaceTrackSelectStart.Color=Color.grey;
        else
            button_QuickRaceTrackSelectStart.Color=Color.white;

    }

    public virtual   void QRpipsync () {
        syncTrackPips();
    }

    /// <summary>
    /// Shows the best quick-race lap for the current track as formatted time.
    /// </summary>
    public virtual   void UpdateQuickRaceTrackLapTime () {
        quickRaceTrackLapRecord.Text=Utils.ReturnTimeFloatAsFormattedString(GameManager.bestQRLapTimeForTrack[currentQuickMap]);
        // A stored time of exactly 599.99 is shown as dashes instead of a time.
        if((GameManager.bestQRLapTimeForTrack[currentQuickMap]==599.99f))
            quickRaceTrackLapRecord.Text="-- --";
    }

    /// <summary>
    /// Ignored while isBusy is set. Steps to the previous track with wraparound, ghosts the start
    /// button if that track is locked, loads the track picture and refreshes pips and lap record.
    /// </summary>
    public virtual   void QuickRaceTrackSelectLeftArrow () {
        if(!isBusy) {
            isBusy=true;
            beep();
            if((button_QuickRaceTrackSelectStart==null))
                button_QuickRaceTrackSelectStart=(GameObject.Find("Panel-QuickRace-TrackSelect/StartRight").GetComponent(typeof(UIButton)) as UIButton);
            // Wraps like the car arrows: with six tracks, index 0 becomes 5.
            currentQuickMap--;
            if((currentQuickMap<0))
                currentQuickMap=GameManager.quickRaceTrackSelectScreens.Length-1;
            if((currentQuickMap>GameManager.quickRaceTrackSelectScreens.Length-1))
                currentQuickMap=0;
            if(GameManager.quickraceTrackLocked[currentQuickMap])
                ghostButton(button_QuickRaceTrackSelectStart, true);
            else
                ghostButton(button_QuickRaceTrackSelectStart, false);
            StartCoroutine_Auto(LoadQuickRaceTrackScreen(GameManager.quickRaceTrackSelectScreens[currentQuickMap], (float)0));
            syncTrackPips();
            StartCoroutine_Auto(lockGui());
            UpdateQuickRaceTrackLapTime();
        }

    }

    /// <summary>
    /// Steps to the next track with wraparound, ghosting the start button for a locked track.
    /// Unlike the left arrow, it does not set isBusy itself.
    /// </summary>
    public virtual   void QuickRaceTrackSelectRightArrow () {
        if(!isBusy) {
            beep();
            if((button_QuickRaceTrackSelectStart==null))
                button_QuickRaceTrackSelectStart=(GameObject.Find("Panel-QuickRace-TrackSelect/StartRight").GetComponent(typeof(UIButton)) as UIButton);
            currentQuickMap++;
            if((currentQuickMap<0))
                currentQuickMap=GameManager.quickRaceTrackSelectScreens.Length-1;
            if((currentQuickMap>GameManager.quickRaceTrackSelectScreens.Length-1))
                currentQuickMap=0;
            if(GameManager.quickraceTrackLocked[currentQuickMap])
                ghostButton(button_QuickRaceTrackSelectStart, true);
            else
                ghostButton(button_QuickRaceTrackSelectStart, false);
            print(RuntimeServices.op_Addition("   screen to load = ",GameManager.quickRaceTrackSelectScreens[currentQuickMap]));
            StartCoroutine_Auto(LoadQuickRaceTrackScreen(GameManager.quickRaceTrackSelectScreens[currentQuickMap], (float)0));
            syncTrackPips();
            StartCoroutine_Auto(lockGui());
            UpdateQuickRaceTrackLapTime();
        }

    }

    /// <summary>
    /// Returns from the track select to the car select: the track panel leaves, the car panel,
    /// camera and selected car return after 0.3 s, and the car-rotation state is switched back on.
    /// </summary>
    public virtual   void GoToQuickRaceCarSelect () {
        lockBackground.active=false;
        Rotation.toggleStateOn();
        beep();
        droidTrack=1;
        quickRaceTrackPanel.Invoke("Dismiss", (float)0);
        quickRacePanel.Invoke("BringIn", 0.3f);

        quickRaceGUI.gameObject.active=false;
        StartCoroutine_Auto(timedActive(quickRaceCamera, true, 0.3f));

        StartCoroutine_Auto(timedActiveRecursively(quickRaceCars[currentQuickCar], true, 0.3f));
        print(RuntimeServices.op_Addition("Current selection = ",currentQuickCar));
        Invoke("updateQRCarPips", 0.5f);
    }

    /// <summary>
    /// After the delay, loads the named texture from the aiDrones bundle group; if that gives null
    /// or something other than a Texture2D, the previous picture stays.
    /// </summary>
    public virtual   System.Collections.IEnumerator LoadQuickRaceTrackScreen ( string textureName , float delay  )  {
        yield return new WaitForSeconds(delay);
        Texture2D nextTexture=PackedManager.LoadTexture(PackedManager.bundleGroups.aiDrones, textureName) as Texture2D;
        if((nextTexture!=null))
            quickRaceGUI.texture=nextTexture;
        syncTrackPips();
    }

    /// <summary>
    /// Starts only when the menu is not busy and the track is not locked. The level number is the
    /// track index plus one, so track 0 loads level 1.
    /// </summary>
    public virtual   void StartQuickRace () {
        if((!isBusy&&!GameManager.quickraceTrackLocked[currentQuickMap])) {
            beep(soundStartRace);
            if(GameManager.quickraceTrackLocked[currentQuickMap])
                return ;
            genericLock.active=false;
            lockBackground.active=false;
            GameManager.localPlayer.carType=currentQuickCar;
            // The quick race always uses skin 0 for the local player, whatever skin was chosen.
            GameManager.localPlayer.carSkin=0;
            GameManager.initGame(gameMode.quickRace, currentQuickMap+1, 5, 1, 6, true);
            isBusy=true;
            // Marks in PlayerPrefs that a quick race is in progress before the level load begins.
            UnityEngine.PlayerPrefs.SetInt("inQuickRace", 1);
            StartCoroutine_Auto(loadLevel(currentQuickMap+1));

        }
    }

    /// <summary>
    /// Sets isBusy and never clears it, so the menu stays locked while the loading screen shows and
    /// the new level loads.
    /// </summary>
    public virtual   System.Collections.IEnumerator loadLevel ( int level  )  {
        isBusy=true;
        // The value -1337 loads the credits scene instead of a track, after the first loading
        // screen.
        if((level==-1337)) {
            GameManager.showLoadingScreen(GameManager.loadingScreenName[0]);
            yield return new WaitForSeconds(1.2f);
            Application.LoadLevel("Track_Credits");
            yield break;
        }
        // Turns off the menu UI before the loading screen appears.
        GameObject.Find("/UI-Manager").active=false;
        // Mathf.Abs means a negative level uses the same loading screen and level file as its
        // positive value, so -3 loads the same as 3.
        GameManager.showLoadingScreen(GameManager.loadingScreenName[Mathf.Abs(level)]);

        yield return new WaitForSeconds(1.2f);

        Application.LoadLevel(GameManager.levelFileName[Mathf.Abs(level)]);
    }

    /// <summary>
    /// Opens the garage for currentCar, read through CryptoManager, not for the quick-race car; a
    /// locked car does nothing.
    /// </summary>
    public virtual   void gotoGarage () {
        if(!isBusy) {
            if(!(CryptoManager.GetInt(RuntimeServices.op_Addition(GameManager.carDisplayName[currentCar], "_unlocked"))==1))
                return ;
            isBusy=true;
            textUnlockInCareer.active=false;
            beep();
            droidTrack=8;
            // The upgrades tutorial runs only while the tutorialUpgrades preference is still 0.
            if(!(P31Prefs.GetInt("tutorialUpgrades", 0)==0)) {
                Debug.Log("**Read tutorialUpgrades and it's 1");
                StartCoroutine_Auto(openGaragePanels(false));
            } else {
                Debug.Log("**Read tutorialUpgrades and it's 0");
                StartCoroutine_Auto(openGaragePanels(true));
            }
        }
    }

    /// <summary>
    /// Same pattern as openQRPanels: the tutorial branch plays the Car-To-Garage move, waits it
    /// out, spawns the tutorial and waits for isBusy to clear before bringing in the garage; the
    /// other branch schedules everything from the clip length.
    /// </summary>
    public virtual   System.Collections.IEnumerator openGaragePanels ( bool requireTute  )  {
        if(requireTute) {
            isBusy=true;
            carSelectPanel.Invoke("Dismiss", (float)0);
            StartCoroutine_Auto(timedActiveRecursively(careerTextContainer, false, (float)0));
            StartCoroutine_Auto(timedActiveRecursively(cashTextContainer, false, (float)0));
            carPerformancePanel.Invoke("Dismiss", (float)0);
            mainCamera.animation.Rewind("Car-To-Garage");
            mainCamera.animation["Car-To-Garage"].speed=1f;

            mainCamera.animation.Play("Car-To-Garage");
            yield return new WaitForSeconds(mainCamera.animation["Car-To-Garage"].length);
            UnityEngine.Object.Instantiate(((Transform)UnityEngine.Resources.Load("tutorial_Upgrades", typeof(Transform))));

            while(isBusy)
                yield return null;

            StartCoroutine_Auto(timedActiveRecursively(upgradesTextContainer, true, (float)0));

            carPerformancePanel.Invoke("BringIn", (float)0);
            garagePanel.Invoke("BringIn", (float)0);
            upgradesPanel.Invoke("BringIn", (float)0);
            winningsTextContainer.SetActiveRecursively(true);
            Debug.Log("**Set tutorialUpgrades to 1");
            // Saved only after the tutorial has finished, so leaving before then shows the
            // tutorial again next time.
            P31Prefs.SetInt("tutorialUpgrades", 1);
        } else {
            // Input stays locked for the length of the camera move; the garage panel arrives at
            // 0.2 s before its end and the upgrades panel and text at 0.1 s before.
            StartCoroutine_Auto(lockGui(mainCamera.animation["Car-To-Garage"].length));

            garagePanel.Invoke("BringIn", mainCamera.animation["Car-To-Garage"].length-0.2f);
            upgradesPanel.Invoke("BringIn", mainCamera.animation["Car-To-Garage"].length-0.1f);
            carSelectPanel.Invoke("Dismiss", (float)0);
            StartCoroutine_Auto(timedActiveRecursively(winningsTextContainer, true, mainCamera.animation["Car-To-Garage"].length-0.2f));
            StartCoroutine_Auto(timedActiveRecursively(careerTextContainer, false, (float)0));
            StartCoroutine_Auto(timedActiveRecursively(cashTextContainer, false, (float)0));
            StartCoroutine_Auto(timedActiveRecursively(upgradesTextContainer, true, mainCamera.animation["Car-To-Garage"].length-0.1f));
            mainCamera.animation.Rewind("Car-To-Garage");
            mainCamera.animation["Car-To-Garage"].speed=1f;

            mainCamera.animation.Play("Car-To-Garage");
        }
    }

    /// <summary>
    /// With nothing bought this session the camera clip plays backwards to the car select. With
    /// purchases pending, the confirm panel is shown instead and isBusy stays set, so the menu
    /// waits on that panel.
    /// </summary>
    public virtual   void leaveGarage () {
        if(isBusy)
            return ;
        print("LEAVING THE GARAGE");
        beep();
        droidTrack=7;
        sponsorReturn="garage";
        garageStore=false;
        if((cashSpentOnUpgradesThisSession>0)) {
            navToCups=false;
            StartCoroutine_Auto(timedActiveRecursively(upgradesTextContainer, false, (float)0));
            panelConfirm.Invoke("BringIn", 0.25f);
            upgradesPanel.Invoke("Dismiss", (float)0);
            isBusy=true;
        } else {
            StartCoroutine_Auto(lockGui(mainCamera.animation["Car-To-Garage"].length));

            winningsTextContainer.SetActiveRecursively(false);
            garagePanel.Invoke("Dismiss", (float)0);
            upgradesPanel.Invoke("Dismiss", (float)0);
            StartCoroutine_Auto(timedActiveRecursively(upgradesTextContainer, false, (float)0));

            carSelectPanel.Invoke("BringIn", mainCamera.animation["Car-To-Garage"].length-0.2f);
            StartCoroutine_Auto(timedActiveRecursively(careerTextContainer, true, mainCamera.animation["Car-To-Garage"].length-0.2f));
            StartCoroutine_Auto(timedActiveRecursively(cashTextContainer, true, mainCamera.animation["Car-To-Garage"].length-0.2f));

            // Starting at the end of the clip with speed -1 plays Car-To-Garage in reverse, from
            // garage back to the car view.
            mainCamera.animation["Car-To-Garage"].time=mainCamera.animation["Car-To-Garage"].length;
            mainCamera.animation["Car-To-Garage"].speed=-1f;

            mainCamera.animation.Play("Car-To-Garage");

            GameManager.cup_tracer=0;
        }
    }

    /// <summary>
    /// Redraws the four stat gauges for a car: each base bar is scaled to a 16.2 unit track, then
    /// one pip per available upgrade is sized, placed after the bar and coloured by upgrade state.
    /// Pips are taken from one shared array in order across all gauges, so it must hold at least
    /// the car's total upgrade count.
    /// </summary>
    public virtual   System.Collections.IEnumerator UpdateStatsDisplayForCar ( int carNo , float delay  )  {
        yield return new WaitForSeconds(delay);

        float AccelGaugeNormaliser=0.5f;
        float SpeedGaugeNormaliser=6f;

        // Bar length is stat / maximum × 16.2; a base tyre stat of 2 against a maximum of 10 gives
        // 3.24.
        carStatBaseLevelDisplay_Tyres.SetSize(GameManager.carBaseStats[carNo][0]/GameManager.MaxPossibleTyres*16.2f, 0.28f);
        carStatBaseLevelDisplay_Nitro.SetSize(GameManager.carBaseStats[carNo][1]/GameManager.MaxPossibleNitro*16.2f, 0.28f);
        // Accel and speed subtract a floor first: accel 2 against a maximum of 3.5 gives (2 − 0.5)
        // / (3.5 − 0.5) × 16.2 = 8.1.
        carStatBaseLevelDisplay_Accel.SetSize((GameManager.carBaseStats[carNo][2]-AccelGaugeNormaliser)/(GameManager.MaxPossibleAccel-AccelGaugeNormaliser)*16.2f, 0.28f);
        carStatBaseLevelDisplay_Speed.SetSize((GameManager.carBaseStats[carNo][3]-SpeedGaugeNormaliser)/(GameManager.MaxPossibleSpeed-SpeedGaugeNormaliser)*16.2f, 0.28f);

        int pipNum = 0;

        float defaultX=carStatBaseLevelDisplay_Tyres.transform.position.x+carStatBaseLevelDisplay_Tyres.width;
        float defaultY=carStatBaseLevelDisplay_Tyres.transform.position.y;
        float defaultZ=carStatBaseLevelDisplay_Tyres.transform.position.z;
        float pipSize=0.7f;

        for(int gauge = 0;gauge<4;gauge++) {
            switch(gauge) {
            case 0:
                // Pips start at the right end of the bar, its width scaled by the pip parent's
                // world scale.
                defaultX=carStatBaseLevelDisplay_Tyres.transform.position.x+carStatBaseLevelDisplay_Tyres.width*carStatUpgradePip[pipNum].transform.parent.lossyScale.x;
                defaultY=carStatBaseLevelDisplay_Tyres.transform.position.y;
                // Each tyre pip gets an equal share of the gap between base and fully upgraded
                // stat, less 0.1 for spacing: base 2, full 6, max 10 and 4 upgrades give 6.48 / 4
                // − 0.1 = 1.52.
                pipSize=((GameManager.carFullyUpgradedStats[carNo][gauge]-GameManager.carBaseStats[carNo][gauge])/GameManager.MaxPossibleTyres*16.2f/GameManager.carNumUpgrades[carNo][gauge])-0.1f;
                break;
            case 1:
                defaultX=carStatBaseLevelDisplay_Nitro.transform.position.x+carStatBaseLevelDisplay_Nitro.width*carStatUpgradePip[pipNum].transform.parent.lossyScale.x;
                defaultY=carStatBaseLevelDisplay_Nitro.transform.position.y;
                // Nitro pips have one fixed size per maximum nitro unit, not a share of the car's
                // own range.
                pipSize=16.2f/GameManager.MaxPossibleNitro-0.1f;
                break;
            case 2:
                defaultX=carStatBaseLevelDisplay_Accel.transform.position.x+carStatBaseLevelDisplay_Accel.width*carStatUpgradePip[pipNum].transform.parent.lossyScale.x;
                defaultY=carStatBaseLevelDisplay_Accel.transform.position.y;
                pipSize=((GameManager.carFullyUpgradedStats[carNo][gauge]-GameManager.carBaseStats[carNo][gauge])/(GameManager.MaxPossibleAccel-AccelGaugeNormaliser)*16.2f/GameManager.carNumUpgrades[carNo][gauge])-0.1f;
                break;
            case 3:
                defaultX=carStatBaseLevelDisplay_Speed.transform.position.x+carStatBaseLevelDisplay_Speed.width*carStatUpgradePip[pipNum].transform.parent.lossyScale.x;
                defaultY=carStatBaseLevelDisplay_Speed.transform.position.y;
                pipSize=((GameManager.carFullyUpgradedStats[carNo][gauge]-GameManager.carBaseStats[carNo][gauge])/(GameManager.MaxPossibleSpeed-SpeedGaugeNormaliser)*16.2f/GameManager.carNumUpgrades[carNo][gauge])-0.1f;
                break;
            default:
                break;
            }

            for(int i = 0;i<GameManager.carNumUpgrades[carNo][gauge];i++) {
                carStatUpgradePip[pipNum].SetSize(pipSize, 0.28f);
                // Pip i sits 0.1 + (0.1 + size) × i after the bar end: with size 1.52, pip 0 is at
                // 0.1 and pip 1 at 1.72, before world scaling.
                carStatUpgradePip[pipNum].transform.position=new Vector3(defaultX+(0.1f+(0.1f+pipSize)*i)*carStatUpgradePip[pipNum].transform.parent.lossyScale.x, defaultY, defaultZ);

                // With a saved level of 2 and one staged upgrade, pips 0 and 1 get colour 2, pip 2
                // gets colour 1 and the rest colour 0.
                if(i<currentStatUpgradeLevel[gauge])
                    carStatUpgradePip[pipNum].SetColor(UpgradePipColor[2]);
                else if(i<currentStatUpgradeLevel[gauge]+tempStatUpgradeLevel[gauge])
                    carStatUpgradePip[pipNum].SetColor(UpgradePipColor[1]);
                else
                    carStatUpgradePip[pipNum].SetColor(UpgradePipColor[0]);
                pipNum++ ;
            }
        }
        // The cash and price labels are refreshed after every redraw, so they follow each purchase
        // or undo.
        UpdateCareerCashDisplay();
        UpdateUpgradePriceDisplays();
    }

    /// <summary>
    /// Writes career cash to all three labels; the first time cash reaches 100000 while Game Center
    /// is active, the MoneyBags achievement unlocks and is recorded so it is not sent again.
    /// </summary>
    public virtual   void UpdateCareerCashDisplay () {
        winningsText.Text=RuntimeServices.op_Addition("$",GameManager.careerCash);
        carSelectCash.Text=RuntimeServices.op_Addition("$",GameManager.careerCash);
        sponsorCash.Text=RuntimeServices.op_Addition("$",GameManager.careerCash);
        if((GameManager.careerCash>=100000)&&((!P31Prefs.HasKey("moneyBagsAchievement")&&SocialKit.isGameCenterActive))) {
            SocialKit.UnlockAchievement("MoneyBags");
            P31Prefs.SetInt("moneyBagsAchievement", 1);
        }
        int max;
        // Keeps a high-water mark: maximumCareerCash is only ever raised, never lowered.
        max=P31Prefs.GetInt("maximumCareerCash", 0);
        if((GameManager.careerCash>max))
            P31Prefs.SetInt("maximumCareerCash", GameManager.careerCash);
    }

    /// <summary>
    /// For each stat, the price is that of the next level after saved plus staged upgrades. A maxed
    /// stat shows MAXED in white; otherwise the price shows in one colour when cash is short and
    /// another when it is affordable.
    /// </summary>
    public virtual   void UpdateUpgradePriceDisplays () {
        int price = 0;
        for(int i = 0;i<4;i++) {
            // The price is read before the maxed check, at index saved + staged level of the
            // stat's upgrade price row.
            price=GameManager.upgradeValue[i][currentStatUpgradeLevel[i]+tempStatUpgradeLevel[i]];
            if((currentStatUpgradeLevel[i]+tempStatUpgradeLevel[i]>=GameManager.carNumUpgrades[currentCar][i])) {
                upgradePrices[i].Text="MAXED";
                upgradePrices[i].Color=Color.white;
            } else if((((GameManager.careerCash<GameManager.upgradeValue[i][currentStatUpgradeLevel[i]+tempStatUpgradeLevel[i]])))) {
                upgradePrices[i].Color=new Color(0.7764706f, 0.24313726f, 0.23137255f);
                upgradePrices[i].Text=RuntimeServices.op_Addition("$", price);
            } else {
                upgradePrices[i].Color=new Color(0.62352943f, 0.8980392f, 0.62352943f);
                upgradePrices[i].Text=RuntimeServices.op_Addition("$", price);
            }
        }
    }

    public virtual   void UpgradeTyres () {
        UpgradeAttribute(0);
    }

    public virtual   void UpgradeNitro () {
        UpgradeAttribute(1);
    }

    public virtual   void UpgradeAccel () {
        UpgradeAttribute(2);
    }

    public virtual   void UpgradeSpeed () {
        UpgradeAttribute(3);
    }

    /// <summary>
    /// Rejects a stat already at the car's upgrade count or one costing more than current cash.
    /// Otherwise the cost is taken from cash at once and added to the session total, and the staged
    /// level goes up by one; nothing is saved until ApplyUpgrades.
    /// </summary>
    public virtual   void UpgradeAttribute ( int attributeIndex  ) {
        if((currentStatUpgradeLevel[attributeIndex]+tempStatUpgradeLevel[attributeIndex]>=GameManager.carNumUpgrades[currentCar][attributeIndex]))
            print(RuntimeServices.op_Addition(RuntimeServices.op_Addition("upgrade ",attributeIndex), " at MAX!"));
        else if((GameManager.careerCash<GameManager.upgradeValue[attributeIndex][currentStatUpgradeLevel[attributeIndex]+tempStatUpgradeLevel[attributeIndex]]))
            print("not enough cash!");
        else {
            beep(soundUpgrades[attributeIndex]);
            // With saved level 1 and none staged, the cost is upgradeValue[index][1], and the next
            // press costs upgradeValue[index][2].
            int cost = GameManager.upgradeValue[attributeIndex][currentStatUpgradeLevel[attributeIndex]+tempStatUpgradeLevel[attributeIndex]];
            cashSpentOnUpgradesThisSession+=cost;
            GameManager.careerCash-=cost;
            tempStatUpgradeLevel[attributeIndex]=tempStatUpgradeLevel[attributeIndex]+1;
            // The coroutine yields on a zero-second wait before drawing, so
            // CheckUpgradeAvailability below runs before the gauges are redrawn.
            StartCoroutine_Auto(UpdateStatsDisplayForCar(currentCar, (float)0));
            CheckUpgradeAvailability();
        }
    }

    /// <summary>
    /// Drops all staged levels and refunds the whole session spend, restoring cash to what it was
    /// before this garage visit's purchases.
    /// </summary>
    public virtual   void UndoUpgrades () {
        beep();
        tempStatUpgradeLevel[0]=0;
        tempStatUpgradeLevel[1]=0;
        tempStatUpgradeLevel[2]=0;
        tempStatUpgradeLevel[3]=0;
        StartCoroutine_Auto(UpdateStatsDisplayForCar(currentCar, (float)0));

        GameManager.careerCash+=cashSpentOnUpgradesThisSession;
        cashSpentOnUpgradesThisSession=0;
        CheckUpgradeAvailability();
    }

    /// <summary>
    /// Persists cash and the combined levels through CryptoManager under "car&lt;n&gt;Tires" and
    /// similar keys, where n is currentCar + 1, so car 0 is saved as car1. Staged levels and the
    /// session spend are then reset, which also lets leaveGarage skip the confirm panel.
    /// </summary>
    public virtual   void ApplyUpgrades () {
        CryptoManager.SetInt("careerCash", GameManager.careerCash);
        CryptoManager.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("car",currentCar+1), "Tires"), currentStatUpgradeLevel[0]+tempStatUpgradeLevel[0]);
        CryptoManager.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("car",currentCar+1), "Nitro"), currentStatUpgradeLevel[1]+tempStatUpgradeLevel[1]);
        CryptoManager.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("car",currentCar+1), "Accel"), currentStatUpgradeLevel[2]+tempStatUpgradeLevel[2]);
        CryptoManager.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("car",currentCar+1), "Speed"), currentStatUpgradeLevel[3]+tempStatUpgradeLevel[3]);
        tempStatUpgradeLevel[0]=0;
        tempStatUpgradeLevel[1]=0;
        tempStatUpgradeLevel[2]=0;
        tempStatUpgradeLevel[3]=0;
        cashSpentOnUpgradesThisSession=0;

        StartCoroutine_Auto(UpdateStatsDisplayForCar(currentCar, (float)0));
        // The redraw above waits at least one frame, so it draws after this call; the achievement
        // loop below also reads currentStatUpgradeLevel after it.
        GetUpgradeLevelsForCar(currentCar);

        // Each stat at its car's upgrade count adds 25 points, so one maxed stat gives 25 and all
        // four give 100.
        float achiPoints=0f;
        for(int i = 0;i<4;i++) {
            print(RuntimeServices.op_Addition("CURRENT UPGRADE THING THROUGH SEBS SHIT ",currentStatUpgradeLevel[i]));
            if((currentStatUpgradeLevel[i]==GameManager.carNumUpgrades[currentCar][i]))
                achiPoints=achiPoints+25f;
        }
        if((achiPoints>0)) {
            print("Higher achievement than 0");
            // Tuner is sent on the first apply where any stat is maxed and then recorded in
            // P31Prefs.
            if((!P31Prefs.HasKey("achievmentUnlocked_Tuner")||P31Prefs.GetInt("achievmentUnlocked_Tuner")==0)) {
                print("Attempting to unlock GameCenter achievement \'Tuner\'...");
                SocialKit.UnlockAchievement("Tuner");
                P31Prefs.SetInt("achievmentUnlocked_Tuner", 1);
            }
            if((!P31Prefs.HasKey("achievmentUnlocked_ProTuner")||P31Prefs.GetInt("achievmentUnlocked_ProTuner")==0)) {
                print("Updating GameCenter achievement \'ProTuner\'...");
                print(RuntimeServices.op_Addition("PRESENT ACHIEVEMENT THINGINIY ====== ",achiPoints));
                // ProTuner is only reported and recorded when all four stats are maxed; lower
                // totals send nothing.
                if((achiPoints>=100)) {
                    SocialKit.UpdateAchievement((float)100, "ProTuner");
                    P31Prefs.SetInt("achievmentUnlocked_ProTuner", 1);
                }
            }

        }


    }



}
