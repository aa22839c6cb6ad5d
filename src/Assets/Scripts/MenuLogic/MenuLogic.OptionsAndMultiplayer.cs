/*
 * Runs the menu's moves between the main menu and its career, options, multiplayer and quick-race
 * screens. Each move plays a named camera animation clip and schedules panel BringIn and Dismiss
 * calls, timed against that clip's length. Entering a screen rewinds its clip and plays it
 * forward, and leaving sets the clip's time to its end and plays it at speed -1. Most handlers
 * return at once while the shared isBusy flag is set, and many start lockGui for the length of the
 * move. The multiplayer path goes from the login panel to a Wi-Fi or Bluetooth search or the
 * online panel, then on to a feedback panel, while a polling coroutine keeps the login buttons in
 * step with Wi-Fi availability.
 */
using UnityEngine;
using System.Collections;

public partial class MenuLogic : MonoBehaviour
{
    /// <summary>
    /// Opens the career screen in one of two ways. With requireTute it plays the whole camera clip,
    /// spawns the career tutorial prefab and shows the panels only after isBusy is cleared. Without
    /// it, the panels are scheduled to arrive just before the clip ends.
    /// </summary>
    public IEnumerator openCareerPanels (bool requireTute)
    {
        print(("requires Tute "+requireTute));
        if(requireTute)
        {
            // isBusy is set here, and the loop below waits for it to clear; nothing in this method
            // clears it, so the panels stay hidden until other code resets the flag.
            isBusy = true;
            mainCamera.animation.Rewind("Start-To-Car");
            mainCamera.animation["Start-To-Car"].speed = 1;
            mainCamera.animation.Play("Start-To-Car");
            // Waits for the full length of the clip before the tutorial is spawned, so the
            // tutorial appears only once the camera has reached the car view.
            yield return new WaitForSeconds(mainCamera.animation["Start-To-Car"].length);
            Object.Instantiate(Resources.Load("tutorial_Career",typeof(Transform)));
            while(isBusy)
            {
                yield return null;
            }
            StartCoroutine( timedActiveRecursively(careerTextContainer,true,0) );
            StartCoroutine( timedActiveRecursively(cashTextContainer,true,0) );
            carPerformancePanel.Invoke("BringIn",0);
            carSelectPanel.Invoke("BringIn",0);
            GetUpgradeLevelsForCar(currentCar);
            StartCoroutine(UpdateStatsDisplayForCar(currentCar,0));
            // Marks the career tutorial as seen, so later calls can pass requireTute as false.
            P31Prefs.SetInt("tutorialCareer",1);
            syncPips();
        }
        else
        {
            // No tutorial path: each delay is measured from the clip length. For a 2.0 s clip,
            // input is locked for 2.0 s and the panels and text arrive at 1.8 s.
            StartCoroutine( lockGui( mainCamera.animation["Start-To-Car"].length + 0f ) );
            carPerformancePanel.Invoke("BringIn",mainCamera.animation["Start-To-Car"].length - 0.2f);
            carSelectPanel.Invoke("BringIn",mainCamera.animation["Start-To-Car"].length - 0.2f);
            GetUpgradeLevelsForCar(currentCar);
            StartCoroutine( timedActiveRecursively(careerTextContainer,true,mainCamera.animation["Start-To-Car"].length - 0.2f) );
            StartCoroutine( timedActiveRecursively(cashTextContainer,true,mainCamera.animation["Start-To-Car"].length - 0.2f) );
            StartCoroutine(UpdateStatsDisplayForCar(
                    currentCar,
                    mainCamera.animation["Start-To-Car"].length - 0.199999f));
            GetUpgradeLevelsForCar(currentCar);

            // A second stats refresh, 0.4 s after the call, independent of the clip length.
            StartCoroutine(UpdateStatsDisplayForCar(currentCar,0.4f));
            mainCamera.animation.Rewind("Start-To-Car");
            mainCamera.animation["Start-To-Car"].speed = 1;
            mainCamera.animation.Play("Start-To-Car");
            StartCoroutine(syncPips(mainCamera.animation["Start-To-Car"].length - 0.19f));
            // The unlock text and lock overlays are shown two seconds after the clip starts,
            // whatever the clip length is.
            yield return new WaitForSeconds(2);
            if (unlockText) { textUnlockInCareer.active = true; genericLock.active = true; }
            if (leaveLocked) { genericLock.active = true; }
        }
    }

/// <summary>
/// Jumps straight into the multiplayer menu in online-invite mode without going through the login
/// steps. Once the camera has finished, it marks the facilitator as being on the multiplayer menu.
/// </summary>
public IEnumerator gotoColdStartFeedback()
{
    Debug.Log("gotoColdStartFeedback");
    
    // Started by name so that leaveMPLogin and leaveMultiplayer can stop it with StopCoroutine by
    // name; Unity's string form stops only coroutines that were started by string.
    StartCoroutine("UpdateLoginPanelButtonStatus");
    mainMenu_LaunchAtMultiplayer = true;
    multiplayerMenuObject.active = true;
    multiplayerGUILogic.Activate();
    
    StartCoroutine( lockGui( mainCamera.animation["Start-To-Multi"].length + 0f ) );
    mainCamera.animation.Rewind("Start-To-Multi");
    mainCamera.animation["Start-To-Multi"].speed = 1;
    mainCamera.animation.Play("Start-To-Multi");
    // The main menu's 3D buttons are hidden and their animation is stopped while the multiplayer
    // view is up.
    animated3DButtons.SetActiveRecursively(false);
    animated3DButtons.animation.Stop();
    multiplayerMenuObject.active = true;
    multiplayerMenuObject.SendMessage("SetOnlineInviteMode");
    
    // The facilitator flag is set only after the camera clip has finished.
    yield return StartCoroutine(WaitForCamera());
    mmrGameCenterFacilitator.OnMultiplayerMenu = true;

}
/// <summary>
/// Waits for the length of the camera's default clip, which need not be the clip played last.
/// </summary>
public IEnumerator WaitForCamera()
{
    yield return new WaitForSeconds(mainCamera.animation.clip.length);
}

/// <summary>
/// The overload without arguments deactivates the gift box and its collider. The bool overload
/// below sets both to the given state.
/// </summary>
public void ShowGiftBox()
{
    giftBox.SetActiveRecursively(false);
    giftCollider.enabled = false;
}
public void ShowGiftBox(bool state)
{
    giftBox.SetActiveRecursively(state);
    giftCollider.enabled = state;
}

    /// <summary>
    /// Returns from the multiplayer login to the main menu by playing Start-To-Multi backwards. The
    /// gift collider is re-enabled only after the reverse clip has finished.
    /// </summary>
    public virtual void leaveMPLogin()
    {
        if(isBusy){return;}
        animated3DButtons.SetActiveRecursively(true);
        animated3DButtons.animation.Play("start");
        beep();
        // droidTrack gets one number per screen in this file: 0 for the main menu, 1 for quick
        // race, 3 for options, 4 for the multiplayer login, 5 for the Wi-Fi search and 6 for
        // hosting.
        droidTrack = 0;
        StartCoroutine( lockGui( mainCamera.animation["Start-To-Multi"].length ) );
        multiplayerGUILogic.Deactivate();
        multiplayerMenuObject.active = false;
        StartCoroutine( animMainMenu(0,0));
        loginPanel.Invoke("Dismiss",0);
        // Stops the one-second polling of the Wi-Fi and Bluetooth buttons started when the login
        // was entered.
        StopCoroutine("UpdateLoginPanelButtonStatus");
        Invoke("EnableGiftCollider", mainCamera.animation["Start-To-Multi"].length);
        // Reverse playback: the clip is placed at its last frame and played at speed -1, so the
        // camera moves back to the start pose over the clip's length.
        mainCamera.animation["Start-To-Multi"].time = mainCamera.animation["Start-To-Multi"].length;
        mainCamera.animation["Start-To-Multi"].speed = -1;
        mainCamera.animation.Play("Start-To-Multi");
    }

    /// <summary>
    /// Switches the options screen to its audio tab. It hides the credits, slides the selector to
    /// position 0, closes the control-scheme panel, brings in the audio panel after 0.2 s and
    /// dismisses the controls panel.
    /// </summary>
    public virtual void gotoAudioOptions()
    {
        if(isBusy){ return;}
        creditContainer.SetActiveRecursively(false);
        beep();
        StartCoroutine( slideObject( optionsSelectionObject , optionsSelectionObjectPos[0],optionsSelectionSlideSpeed,true));
        closeControlSchemePanel();
        optionsAudioPanel.Invoke("BringIn",0.2f);
        // The toggle state is read 0.1 s after the audio panel is scheduled, so the toggle is set
        // once the panel has come in.
        this.Invoke("UpdateButtonState", 0.3f );
        optionsControlsPanel.Invoke("Dismiss",0);
    }

    public virtual void UpdateButtonState()
    {
            // The stored int is passed to the toggle as it is; when the key has never been
            // written, GetInt returns its default of 0.
            optionsAudioToggle.SetState(PlayerPrefs.GetInt("user_settings_AudioOn"));
    }

    /// <summary>
    /// Handles the music slider. It stores the value in P31Prefs and applies it directly to the
    /// camera's AudioSource, where Unity volumes run from 0 to 1.
    /// </summary>
    public void changeMusicVolume()
    {
        print("Music volume has changed to " + optionsMusicSlider.Value);
        P31Prefs.SetFloat("musicVolume",optionsMusicSlider.Value);
        print("Music volume stored as " + P31Prefs.GetFloat("musicVolume"));
        mainCamera.audio.volume = optionsMusicSlider.Value;
    }

    /// <summary>
    /// Handles the sound slider. It stores the value, copies it to the local soundVolume field and
    /// to GameManager, then asks every component under Audio_Ambience to reread it through
    /// changeVolume.
    /// </summary>
    public void changeSoundVolume()
    {
        print("Sound volume has changed to " + optionsSoundSlider.Value);
        P31Prefs.SetFloat("soundVolume",optionsSoundSlider.Value);
        print("Sound volume stored as " + P31Prefs.GetFloat("soundVolume"));
        soundVolume = optionsSoundSlider.Value;
        GameManager.user_settings_SoundVolume = optionsSoundSlider.Value;
        // GameObject.Find returns null when no active object is named Audio_Ambience, and the
        // BroadcastMessage call would then throw.
        GameObject.Find("Audio_Ambience").BroadcastMessage("changeVolume",SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Switches to the controls tab. The controls panel and the scheme panel are both scheduled 0.2
    /// s after the audio panel is dismissed, and the selector slides to position 1.
    /// </summary>
    public virtual void gotoControlOptions()
    {
        if(isBusy){return;}
        creditContainer.SetActiveRecursively(false);
        beep();
        optionsAudioPanel.Invoke("Dismiss",0);
        optionsControlsPanel.Invoke("BringIn",0.2f);
        Invoke("openControlSchemePanel",0.2f);
        StartCoroutine( slideObject( optionsSelectionObject , optionsSelectionObjectPos[1],optionsSelectionSlideSpeed,true));
    }

    /// <summary>
    /// The two arrow handlers step user_settings_ControlScheme up or down by one with no range
    /// check here. openControlSchemePanel then redraws the panel for the new value.
    /// </summary>
    public virtual void controlsRightArrow()
    {
        if(isBusy){return;}
        beep();
        GameManager.user_settings_ControlScheme ++;
        openControlSchemePanel();
    }

    public virtual void controlsLeftArrow()
    {
        if(isBusy){return;}
        beep();
        GameManager.user_settings_ControlScheme --;
        openControlSchemePanel();
    }

    /// <summary>
    /// The flip and auto-accelerate toggles invert their GameManager flags and redraw the scheme
    /// panel right away.
    /// </summary>
    public virtual void controlToggleFlip()
    {
        if(isBusy){return;}
        beep();
        GameManager.user_settings_ControlFlip = !GameManager.user_settings_ControlFlip;
        openControlSchemePanel();
    }

    public virtual void controlToggleAccel()
    {
        if(isBusy){return;}
        beep();
        GameManager.user_settings_ControlAutoAccelerate= !GameManager.user_settings_ControlAutoAccelerate;
        openControlSchemePanel();
    }

    /// <summary>
    /// Shows the credits tab. The audio, controls and scheme panels are dismissed, and the credit
    /// container is reset each time it is shown.
    /// </summary>
    public virtual void gotoCreditOptions()
    {
        if(isBusy){return;}
        beep();
        optionsAudioPanel.Invoke("Dismiss",0);
        closeControlSchemePanel();
        optionsControlsPanel.Invoke("Dismiss",0);
        StartCoroutine( slideObject( optionsSelectionObject , optionsSelectionObjectPos[2],optionsSelectionSlideSpeed,true));
        creditContainer.SetActiveRecursively(true);
        creditContainer.SendMessage("reset",SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Input in the first second after the level loads is ignored, as it is in gotoMultiplayer and
    /// gotoQuickRace.
    /// </summary>
    public virtual void gotoOptions()
    {
        if (Time.timeSinceLevelLoad >= 1.0)
        {
            if(isBusy){return;}
        StartCoroutine (slideObject (optionsSelectionObject, optionsSelectionObjectPos [1], optionsSelectionSlideSpeed, true));
            beep();
            droidTrack = 3;
            StartCoroutine (lockGui (mainCamera.animation ["Start-To-Options"].length + 0f));
            // The selector is set straight to position 1 here, in addition to the slide started
            // above, so the options screen opens on the controls tab.
            optionsSelectionObject.position = optionsSelectionObjectPos [1];
            // The timings are relative to the Start-To-Options length L: the options panel arrives
            // at L-0.15, the controls panel at L and the scheme panel at L+0.1.
            panelOptions.Invoke ("BringIn", mainCamera.animation ["Start-To-Options"].length - 0.15f);
            optionsControlsPanel.Invoke ("BringIn", mainCamera.animation ["Start-To-Options"].length - 0.0f);
            this.Invoke ("openControlSchemePanel", mainCamera.animation ["Start-To-Options"].length + 0.1f);
            StartCoroutine (animMainMenu (1, 0));
            mainCamera.animation.Rewind ("Start-To-Options");
            mainCamera.animation ["Start-To-Options"].speed = 1;
            mainCamera.animation.Play ("Start-To-Options");
            // The shake toggle is synced 0.3 s after the call, from the user_settings_ShakeOn key
            // in PlayerPrefs.
            Invoke ("updateShake", 0.3f);
        }
    }

    public virtual void updateShake()
    {
            optionsShakeToggle.SetState(PlayerPrefs.GetInt("user_settings_ShakeOn"));
    }

    /// <summary>
    /// Closes every options sub-panel and the credits, then plays Start-To-Options backwards to
    /// reach the main menu.
    /// </summary>
    public virtual void leaveOptions(){
        if(isBusy){return;}
        panelOptions.Invoke("Dismiss",0);
        beep();
        droidTrack = 0;
        print("Leave options toggled");
        StartCoroutine( lockGui( mainCamera.animation["Start-To-Options"].length + 0f ) );
        creditContainer.SetActiveRecursively(false);
        closeControlSchemePanel();
        optionsAudioPanel.Invoke("Dismiss",0);
        optionsControlsPanel.Invoke("Dismiss",0);
        StartCoroutine( animMainMenu(0,0));
        mainCamera.animation["Start-To-Options"].time = mainCamera.animation["Start-To-Options"].length;
        mainCamera.animation["Start-To-Options"].speed = -1;
        mainCamera.animation.Play("Start-To-Options");
    }

public virtual void LoginToGameCenter()
{
    if(isBusy){return;}
    beep();
    GameCenterBinding.authenticateLocalPlayer();
}

    /// <summary>
    /// Enters the multiplayer login. On Android it first refuses while the second child of the
    /// confirm-exit panel is active.
    /// </summary>
    public virtual void gotoMultiplayer()
    {
    if (GameManager.isDroid)
    {
        if ((panelConfirmExit.transform.GetChild(1)).active)
        {
        return;
        }
    }
                if (Time.timeSinceLevelLoad >= 1.0) {
                        if(isBusy){return;}
                        // On platforms other than Android, the gift collider is turned off and the
                        // Game Center facilitator is looked up the first time only.
                        if(!GameManager.isDroid){
                                giftCollider.enabled = false;
                                if(mmrGameCenterFacilitator == null){
                                        mmrGameCenterFacilitator = GameObject.Find("MMRGameCenterFacilitator").GetComponent("MMRGameCenterFacilitator") as MMRGameCenterFacilitator;
                                }
                        }
                        beep();
                        droidTrack = 4;
                        StartCoroutine( lockGui( mainCamera.animation["Start-To-Multi"].length ) );
                        StartCoroutine( animMainMenu(1 , 0 ));
                        // The login panel arrives 0.2 s before the camera clip ends.
                        loginPanel.Invoke ("BringIn", mainCamera.animation ["Start-To-Multi"].length - 0.2f);
                        StartCoroutine("UpdateLoginPanelButtonStatus");
                        multiplayerMenuObject.active = true;
                        multiplayerGUILogic.Activate();
                        // Any open network session is closed before the login panel is shown.
                        NetService.CloseSession();
                        mainCamera.animation.Rewind("Start-To-Multi");
                        mainCamera.animation["Start-To-Multi"].speed = 1;
                        mainCamera.animation.Play("Start-To-Multi");

                }
    }
    /// <summary>
    /// Polls once a second, with no end, until it is stopped by name. The Wi-Fi button counts as
    /// enabled when it has a target script. The button is recoloured and its target changed only
    /// when that state differs from the current Wi-Fi availability.
    /// </summary>
    public IEnumerator UpdateLoginPanelButtonStatus()
    {
        for(;;)
        {
            bool isWifiAvailable = NetConnectionUnityNetwork.IsLocalWifiAvailable();
            bool isBluetoothAvailable = false;
            
            bool isWifiButtonEnabled = (mpLoginWifiButton.scriptWithMethodToInvoke != null); 
            bool isBluetoothButtonEnabled = false; 

            // The grey shown for an unavailable button also has alpha 0.333, so the button appears
            // faded as well as grey.
            Color disabledColor = new Color(0.333f, 0.333f, 0.333f, 0.333f);
            if(isWifiButtonEnabled != isWifiAvailable)
            {
                if(isWifiAvailable)
                {
                    mpLoginWifiButton.SetColor(new Color(1, 1, 1, 1));
                    mpLoginWifiButton.scriptWithMethodToInvoke = this;
                }
                else
                {
                    mpLoginWifiButton.SetColor(disabledColor);
                    mpLoginWifiButton.scriptWithMethodToInvoke = null;
                }
            }

            // Bluetooth availability and button state are both fixed at false here, so this branch
            // changes nothing as written.
            if(isBluetoothButtonEnabled != isBluetoothAvailable)
            {
                if(isBluetoothAvailable)
                {
                    mpLoginBluetoothButton.SetColor(new Color(1, 1, 1, 1));
                    mpLoginBluetoothButton.scriptWithMethodToInvoke = this;
                }
                else
                {
                    mpLoginBluetoothButton.SetColor(disabledColor);
                    mpLoginBluetoothButton.scriptWithMethodToInvoke = null;
                }
            }
                
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Builds the version message from the Android live version and the installed version. With
    /// live "1.2" and installed "1.1" it reads "Online Play requires v1.2, you currently have
    /// v1.1."
    /// </summary>
    public virtual void MissmatchNotification()
    {
        string liveVersion = GameManager.currentLiveVersionAndroid;
        ShowMPError( "Online Play requires v" + liveVersion + ", you currently have v" + GameManager.gameVersion + ".");
    }

    /// <summary>
    /// Ends at once here. Being virtual, it can be overridden; ChooseOnlinePanel starts it by name
    /// and the online handlers stop it by name.
    /// </summary>
    public virtual IEnumerator UpdateCarrierConnectivity(){ yield break; }

    /// <summary>
    /// Goes back from the search or join view to the login. It dismisses the multiplayer panel,
    /// ends the search through multiplayerGUILogic and brings the login panel in after 0.2 s.
    /// </summary>
    public virtual void leaveJoinPanel()
    {
        if(isBusy){return;}
        print("leaveHostOrJoin()");
        beep();
        multiplayerPanel.Invoke("Dismiss",0.1f);
        hideSearchingPanel();
        multiplayerGUILogic.QuitSearchingAndReturnToLogin();
        loginPanel.Invoke ("BringIn", 0.2f);
        droidTrack = 4;
    }

    /// <summary>
    /// Moves from searching to hosting: it tells multiplayerGUILogic first, then opens the host
    /// panel.
    /// </summary>
    public virtual void SwitchToHostMode()
    {
        if(isBusy) return;

        print("MenuLogic.SwitchToHostMode()");
        beep();
        droidTrack = 6;
        multiplayerGUILogic.SwitchFromSearchingToHosting();
        openHostPanel();
    }

    /// <summary>
    /// Has no isBusy check of its own; after dismissing the three panels it hands off to
    /// leaveJoinPanel, which does check isBusy.
    /// </summary>
    public virtual void LeaveHostMode()
    {
        multiplayerPanel.Invoke("Dismiss",0);
        hostPanel.Invoke("Dismiss",0);
        joinPanel.Invoke("Dismiss",0);
        leaveJoinPanel();
    }

    /// <summary>
    /// Leaves the multiplayer screen from a panel deeper than the login. The player name is saved
    /// before the reverse camera clip plays.
    /// </summary>
    public virtual void leaveMultiplayer()
    {
        if(isBusy){return;}
        beep();
        StartCoroutine( lockGui( mainCamera.animation["Start-To-Multi"].length + 0f ) );
        multiplayerGUILogic.Deactivate();
        saveName();
        StartCoroutine( animMainMenu(0,0));
        multiplayerPanel.Invoke("Dismiss",0);
        StopCoroutine("UpdateLoginPanelButtonStatus");
        hideSearchingPanel();
        mainCamera.animation["Start-To-Multi"].time = mainCamera.animation["Start-To-Multi"].length;
        mainCamera.animation["Start-To-Multi"].speed = -1;
        mainCamera.animation.Play("Start-To-Multi");
    }

/// <summary>
/// Does nothing on Android, where gotoMultiplayer never turns the collider off.
/// </summary>
public void EnableGiftCollider()
{
    if(!GameManager.isDroid){
        // enable collider on button to show gift again
        giftCollider.enabled = true;
    }
}

    /// <summary>
    /// Reads the name typed into the login textbox, replaces each semicolon with a colon and stores
    /// the result under playerName. An empty name becomes "Player" and is written back into the
    /// textbox.
    /// </summary>
    public virtual void saveName()
    {
        string name = ((SpriteText)loginPanel.transform.Find("Textbox/control_text").GetComponent(typeof(SpriteText))).Text;
        name = name.Replace(";",":");
        if(name.Length == 0)
        {
            name = "Player";
            ((SpriteText)loginPanel.transform.Find("Textbox/control_text").GetComponent(typeof(SpriteText))).Text = name;
        }

        PlayerPrefs.SetString("playerName", name );

    }

    /// <summary>
    /// Both network choices save the name, set the mode in multiplayerGUILogic, lock the menu for
    /// 0.4 s, swap the login panel for the multiplayer panel and show the searching panel after 0.2
    /// s. Only the Wi-Fi choice updates droidTrack.
    /// </summary>
    public virtual void ChooseWiFi(){
        if(isBusy){return;}
        print("ChoseWiFi()");
        beep();
        droidTrack = 5;
        saveName();
        multiplayerGUILogic.SetWifiMode();
        StartCoroutine(lockGui(0.4f));
        loginPanel.Invoke("Dismiss",0);
        multiplayerPanel.Invoke ("BringIn", 0.2f);
        Invoke("showSearchingPanel",0.2f);
    }
    public virtual void ChooseBluetooth(){
        if(isBusy){return;}
        print("ChoseBluetooth()");
        beep();
        saveName();
        multiplayerGUILogic.SetBluetoothMode();
        StartCoroutine(lockGui(0.4f));
        loginPanel.Invoke("Dismiss",0);
        multiplayerPanel.Invoke ("BringIn", 0.2f);
        Invoke("showSearchingPanel",0.2f);
    }

    /// <summary>
    /// Swaps the login panel for the online panel and starts the carrier connectivity coroutine,
    /// which LeaveOnlinePanel and the online choices stop.
    /// </summary>
    public virtual void ChooseOnlinePanel()
    {
        if(isBusy){ return; }
        StartCoroutine("UpdateCarrierConnectivity");
        print("ChooseOnlinePanel()");
        beep();
        saveName();
        StartCoroutine(lockGui(0.4f));
        loginPanel.Invoke("Dismiss",0);
        onlinePanel.Invoke ("BringIn", 0.2f);
        onlineHeadingOnlineMultiplayer.SetActiveRecursively( true );
        isBusy = false;
    }
    public virtual void LeaveOnlinePanel()
    {
        if(isBusy){ return; }
        print("LeaveOnlinePanel()");
        beep();
        StartCoroutine(lockGui(0.4f));
        StopCoroutine("UpdateCarrierConnectivity");
        onlinePanel.Invoke("Dismiss",0);
        onlineHeadingOnlineMultiplayer.SetActiveRecursively( false );
        loginPanel.Invoke ("BringIn", 0.2f);
        mmrGameCenterFacilitator.OnMultiplayerMenu = true;
    }

    /// <summary>
    /// Closes any open session, switches to invite mode and then blocks all UI input for four
    /// seconds while a notification is shown, through both lockGui and LockGUIBeforeConnection.
    /// </summary>
    public virtual void ChooseOnlineInvite(){
        if(isBusy){return;}
        NetService.CloseSession();
        print("ChooseOnlineInvite()");
        beep();
        saveName();
        StopCoroutine("UpdateCarrierConnectivity");
        multiplayerGUILogic.SetOnlineInviteMode();
        float duration = 4.0f;
        StartCoroutine(lockGui(duration));
        StartCoroutine(LockGUIBeforeConnection(duration));
    }

    /// <summary>
    /// Auto-match dismisses the online, login and multiplayer panels, shows the searching panel
    /// after 0.2 s and enables the cancel button that CancelOnlineConnection hides again.
    /// </summary>
    public virtual void ChooseOnlineAutoMatch(){
        if(isBusy){return;}
        print("ChooseOnlineAutoMatch()");
        beep();
        saveName();
        multiplayerGUILogic.SetOnlineAutoMatchMode();
        StartCoroutine(lockGui(0.4f));
        StopCoroutine("UpdateCarrierConnectivity");
        onlinePanel.Invoke("Dismiss",0);
        loginPanel.Invoke("Dismiss",0);
        onlineHeadingOnlineMultiplayer.SetActiveRecursively( true );
        multiplayerPanel.Invoke ("Dismiss", 0f);
        Invoke("showSearchingPanel",0.2f);
        onlineCancelButton.active = true;
        mmrGameCenterFacilitator.OnMultiplayerMenu = true;
    }
 
    /// <summary>
    /// Shows the connection feedback panel. While the menu is busy it retries every second through
    /// retryChooseMultiplayerFeedback until it can run, so repeated calls can queue several
    /// retries.
    /// </summary>
    public virtual void ChooseMultiplayerFeedback()
    {
        if (!isBusy) 
        {
            print("ChooseMultiplayerFeedback()");
            beep();
            StartCoroutine(lockGui(0.4f));
            Invoke("hideSearchingPanel",0);
            onlinePanel.Invoke("Dismiss",0);
            onlineHeadingOnlineMultiplayer.SetActiveRecursively( false );
            loginPanel.Invoke("Dismiss",0);
            multiplayerPanel.Invoke("Dismiss",0);
            onlineFeedbackPanel.Invoke ("BringIn", 0.2f);
            // The facilitator's two flags are switched so that it is on the feedback menu instead
            // of the multiplayer menu.
            mmrGameCenterFacilitator.OnMultiplayerMenu = false;
            mmrGameCenterFacilitator.OnFeedbackMenu = true;
            UpdateFeedbackMenuText();
        }else{
            Debug.Log("Menu Busy, trying again, TODO:Dana recursion PROBABLY not the best solution");
            StartCoroutine(retryChooseMultiplayerFeedback());
        }
    }

    public virtual IEnumerator retryChooseMultiplayerFeedback(){
        yield return new WaitForSeconds(1);
        ChooseMultiplayerFeedback();
    }

    /// <summary>
    /// Takes a pair made of an index string and a text. For ["1", "Found match"] the step label
    /// shows "2" and feedbackTexts[1] is replaced. A non-numeric index makes int.Parse throw, and
    /// an index outside feedbackTexts throws as well.
    /// </summary>
    public virtual void SetFeedbackMenuItem(string[] @params)
    {

        int index         = int.Parse(@params[0]);
        string feedbackText = @params[1];
        feedbackTextSteps.Text =  (index + 1).ToString();
        feedbackTexts[index] = feedbackText;
        UpdateFeedbackMenuText();
    }

    /// <summary>
    /// Copies feedbackTexts into the menu text items one for one, so feedbackTexts must have at
    /// least as many entries as there are items.
    /// </summary>
    public virtual void UpdateFeedbackMenuText()
    {
        for(int i = 0; i < feedbackMenuTextItems.Length; i++)
        {
            feedbackMenuTextItems[i].Text = feedbackTexts[i];
        }
    }
    public virtual void ResetFeedbackMenuText()
    {
        // Resets the feedback to three lines: a "...connecting." line followed by two empty ones.
        feedbackTexts = new string[]{"...connecting.", string.Empty, string.Empty};
        UpdateFeedbackMenuText();
    }

    /// <summary>
    /// Errors use the panel's BringIn and keep the OK button, whereas ShowMPNotification activates
    /// the panel directly and hides the OK button.
    /// </summary>
    public virtual void ShowMPError(string errorMessage)
    {
        beep();
        mpErrorPanel.Invoke("BringIn",0);
        mpErrorText.Text = errorMessage;
    }

    public virtual void CloseMPErrorPanel()
    {
        mpErrorPanel.Invoke("Dismiss",0);
    }

    public virtual void ShowMPNotification(string message)
    {
        mpErrorPanel.gameObject.SetActiveRecursively(true);
        mpErrorText.Text = message;
        mpErrorOkButton.active = false;
    }

    public virtual void CloseMPNotification()
    {
        mpErrorPanel.gameObject.SetActiveRecursively(false);
    }

   /// <summary>
   /// Blocks input on the UI-Manager directly, shows the lobby notification for timeToWait seconds,
   /// then removes both and redraws the feedback text.
   /// </summary>
   public virtual IEnumerator LockGUIBeforeConnection(float timeToWait)
   {
        ((UIManager)GameObject.Find("UI-Manager").GetComponent(typeof(UIManager))).blockInput = true;
        ShowMPNotification("Returning to Multiplayer Lobby.");
        yield return new WaitForSeconds(timeToWait);
        CloseMPNotification();
        ((UIManager)GameObject.Find("UI-Manager").GetComponent(typeof(UIManager))).blockInput = false;
        UpdateFeedbackMenuText();
   }


    /// <summary>
    /// Cancels the online search or feedback. It returns to the online panel, resets both
    /// facilitator flags to the multiplayer menu, clears the feedback text and closes the network
    /// session last.
    /// </summary>
    public virtual void CancelOnlineConnection()
    {
        if(isBusy){ return; }
        print("CancelOnlineConnection()");
        beep();
        StartCoroutine(lockGui(0.4f));
        onlineCancelButton.active = false;
        Invoke("hideSearchingPanel",0);
        onlineFeedbackPanel.Invoke("Dismiss",0);
        onlinePanel.Invoke ("BringIn", 0.2f);
        onlineHeadingOnlineMultiplayer.SetActiveRecursively( true );
        mmrGameCenterFacilitator.OnMultiplayerMenu = true;
        mmrGameCenterFacilitator.OnFeedbackMenu = false;
        ResetFeedbackMenuText();
        NetService.CloseSession();
    }

    public virtual void SignInGameCenter()
    {
      // Asks Game Center to authenticate only when the player is not signed in yet;
      // LoginToGameCenter calls it without that check.
      if (!GameCenterBinding.isPlayerAuthenticated())
      {
        GameCenterBinding.authenticateLocalPlayer();    
      }  
    }

    /// <summary>
    /// Only the Lobby state has any effect; the other listed states are accepted and do nothing.
    /// </summary>
    public virtual void MPMenuNewState(MultiplayerGUIState newMenuState)
    {
        print("menuLogic recieved new MPGUIState: " + newMenuState);
        switch(newMenuState)
        {
            case MultiplayerGUIState.EnterPlayerNameAndChooseNetworkMode:
                break;

            case MultiplayerGUIState.ChooseServerOrClientMode:
                break;

            case MultiplayerGUIState.SearchingForGame:
                break;

            case MultiplayerGUIState.ShowNetworkNotAvailable:
                break;

            case MultiplayerGUIState.Lobby:
            {
                // GameObject.Find does not return inactive objects, so a missing host panel is
                // activated and the same state is retried one second later.
                GameObject panelMultiplayerHost = GameObject.Find("/UI-Container/Panel-Multiplayer-Host");
                if(panelMultiplayerHost == null) 
                {
                    hostPanel.transform.gameObject.active = true;
                    Debug.Log("MPMenuNewState Could not access Panel-Multiplayer-Host GameObject not avbailable, retrying.");
                    StartCoroutine(RetryMenuChange(newMenuState));
                }
                else if(panelMultiplayerHost.active)
                {
                    // If the panel's first child is already active, the host view is taken as open
                    // and is not opened again. If the panel was found but is inactive, nothing
                    // happens.
                    if(panelMultiplayerHost.transform.GetChild( 0 ).gameObject.active)
                    {
                        Debug.Log( "Panel-Multiplayer-Host already active, dont worry about it." );
                    }
                    else
                    {
                        Debug.Log("MPMenuNewState openHostPanel()");
                        openHostPanel();
                    }
                }
                break;
            }
        }
    }
        public virtual IEnumerator RetryMenuChange(MultiplayerGUIState menuToChangeTo)
        {
            yield return new WaitForSeconds(1);
            MPMenuNewState(menuToChangeTo);
        }

    /// <summary>
    /// Empty here and virtual; leaveQuickRace calls it with a delay 0.15 s past the clip length.
    /// </summary>
    public virtual void ResourceCleanup(float delay){}

    /// <summary>
    /// Leaves quick race. It turns rotation off, hides the pips, the panel, the camera and the
    /// current car, restores the paint and plays Start-To-Quick backwards. The main menu animation
    /// is scheduled 0.2 s before that clip ends.
    /// </summary>
    public virtual void leaveQuickRace()
    {
        if(isBusy){return;}
        Rotation.toggleStateOff();
                beep();
                droidTrack = 0;
	        StartCoroutine( lockGui( mainCamera.animation["Start-To-Quick"].length + 0f ) );
	        ResourceCleanup(mainCamera.animation["Start-To-Quick"].length + 0.15f);
		hideQRPips();
	        StartCoroutine( animMainMenu(0 , mainCamera.animation["Start-To-Quick"].length - 0.2f));
        	quickRacePanel.Invoke("Dismiss",0); 
        	quickRaceText.active = false;
        	quickRaceCamera.active = false;
        	quickRaceCars[currentQuickCar].SetActiveRecursively(false);
        	restorePaint();
		quickRacePaintButton.SetActiveRecursively(false);
		mainCamera.animation["Start-To-Quick"].time = mainCamera.animation["Start-To-Quick"].length;
		mainCamera.animation["Start-To-Quick"].speed = -1;
		mainCamera.animation.Play("Start-To-Quick");
    }
    public virtual void gotoQuickRace()
    {
        if (Time.timeSinceLevelLoad >= 1.0)
        {
            if(isBusy){return;}
        // When the stored Unlock_Quickrace value is 1, every quick-race track is marked unlocked
        // before the screen opens.
        if(CryptoManager.GetInt("Unlock_Quickrace") == 1)
        {
        for(int j = 0; j < GameManager.quickraceTrackLocked.Length; j++)
        {
            GameManager.quickraceTrackLocked[j] = false;
        }
        }
                beep();
	        StartCoroutine( animMainMenu(1 , 0));
                droidTrack = 1;
                Rotation.toggleStateOn();
                // The car pips are synced on a fixed 2.45 s delay, not on the clip length.
                this.Invoke("syncQRCarPips",2.45f);
                
                // If the quick-race tutorial flag has been set, the menu is locked for the clip
                // and the panels open without the tutorial. If the flag is unset or 0,
                // openQRPanels runs with the tutorial and no lock is started here.
                if( P31Prefs.GetInt( "tutorialQuickrace" , 0 ) != 0 )
                {
                    StartCoroutine( lockGui( mainCamera.animation["Start-To-Quick"].length + 0f ) );
                    StartCoroutine(openQRPanels(false));
                }
                else
                {
                    StartCoroutine(openQRPanels(true));
                }
           
        }
    }

    /// <summary>
    /// Exposes syncQRCarPips under this name; it adds nothing to the call.
    /// </summary>
    public virtual void updateQRCarPips()
    {
        syncQRCarPips();
    }
}
