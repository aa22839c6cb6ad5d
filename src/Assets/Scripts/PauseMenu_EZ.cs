/*
 * Runs the in-game pause menu. Start looks up the panels, buttons and sliders by scene name, loads
 * the stored volumes, pauses the game and hides every sub-panel, so Start must run before any
 * button handler. The handlers switch between the pause, options, controls and audio panels. They
 * write settings into GameManager and P31Prefs or PlayerPrefs. The parameterless showControlPanel
 * redraws the control preview from GameManager's settings and saves the scheme. Resume, restart
 * and exit set isBusy, which blocks repeat presses and the panel-opening handlers.
 */
using UnityEngine;



[System.Serializable]
public class PauseMenu_EZ : MonoBehaviour
{
    private GameUIHandler Script__GameUIHandler;
    private Base_GameLogic_NEW GameLogic;
    private GameObject panel_pauseMenu;
    private GameObject panel_options;
    private GameObject panel_controls;
    private GameObject panel_audio;
    /// <summary>
    /// These two arrays are indexed by the control scheme number. The left array has four entries,
    /// and index 3 is the tank panel with no right-hand match. The right array has three entries.
    /// </summary>
    private GameObject[] controlPanelsLeft;
    private GameObject[] controlPanelsRight;
    private UIStateToggleBtn button_controlFlip;
    private UIStateToggleBtn button_autoAccel;
    private UISlider slider_music;
    private UISlider slider_sound;
    /// <summary>
    /// allLinked and volumeSet both become true only at the end of Start, and the volume handlers
    /// ignore slider changes until then.
    /// </summary>
    private bool allLinked;
    private bool volumeSet;
    public UIStateToggleBtn optionsShakeToggle;
    public UIStateToggleBtn optionsAudioToggle;
    /// <summary>
    /// Resume, restart and exit set this flag, and no method here clears it. After one of those
    /// actions, the guarded handlers return at once.
    /// </summary>
    private bool isBusy;

    public PauseMenu_EZ()
    {
    }

    public void Start()
    {
        Script__GameUIHandler = (GameUIHandler)GameObject.Find("/UI_InGame(Clone)").GetComponent(typeof(GameUIHandler));
        GameLogic = GameObject.Find("/GameLogic").GetComponent(typeof(Base_GameLogic_NEW)) as Base_GameLogic_NEW;
        panel_pauseMenu = GameObject.Find("PauseMenu");
        panel_options = GameObject.Find("Panel-Options");
        panel_controls = GameObject.Find("SubPanel-Controls");
        panel_audio = GameObject.Find("SubPanel-ControlAudio");
        // The left array has four slots and the right has three, matching the lookups below. A
        // right-hand index of 3 would be out of range.
        controlPanelsLeft = new GameObject[4];
        controlPanelsRight = new GameObject[3];
        controlPanelsLeft[0] = GameObject.Find("SubPanel-Controls-Slider-Left");
        controlPanelsRight[0] = GameObject.Find("SubPanel-Controls-Slider-Right");
        controlPanelsLeft[1] = GameObject.Find("SubPanel-Controls-Wheel-Left");
        controlPanelsRight[1] = GameObject.Find("SubPanel-Controls-Wheel-Right");
        controlPanelsLeft[2] = GameObject.Find("SubPanel-Controls-Toggle-Left");
        controlPanelsRight[2] = GameObject.Find("SubPanel-Controls-Toggle-Right");
        controlPanelsLeft[3] = GameObject.Find("SubPanel-Controls-Tank");
        button_controlFlip = (UIStateToggleBtn)GameObject.Find("SubPanel-Controls/Button_FlipControls").GetComponent(typeof(UIStateToggleBtn));
        button_autoAccel = (UIStateToggleBtn)GameObject.Find("SubPanel-Controls/Button_AutoAccel").GetComponent(typeof(UIStateToggleBtn));
        slider_music = (UISlider)GameObject.Find("SubPanel-ControlAudio/MusicSlider").GetComponent(typeof(UISlider));
        slider_sound = (UISlider)GameObject.Find("SubPanel-ControlAudio/SoundSlider").GetComponent(typeof(UISlider));
        // Music defaults to 0.5 and sound to 1.0 when no stored value exists. The sliders get both
        // a default and a current value.
        slider_music.defaultValue = P31Prefs.GetFloat("musicVolume", 0.5f);
        slider_sound.defaultValue = P31Prefs.GetFloat("soundVolume", 1.0f);
        slider_music.Value = P31Prefs.GetFloat("musicVolume", 0.5f);
        slider_sound.Value = P31Prefs.GetFloat("soundVolume", 1.0f);
        volumeSet = true;
        allLinked = true;
        // Only the pause panel stays visible. The options, controls and audio panels start hidden.
        panel_options.SetActiveRecursively(false);
        panel_controls.SetActiveRecursively(false);
        panel_audio.SetActiveRecursively(false);
        GlobalEventController.PauseGame(true);
        // The bool overload with false hides all seven control preview panels.
        showControlPanel(false);
        // The shake setting is read from PlayerPrefs, while the volumes and control settings go
        // through P31Prefs.
        optionsShakeToggle.SetState(PlayerPrefs.GetInt("user_settings_ShakeOn"));
    }

    public void touchResume()
    {
        if (isBusy)
        {
            return;
        }
        // While blockOptions is set, resume does nothing and isBusy stays clear, so the button can
        // be pressed again later.
        if (!GlobalEventController.blockOptions)
        {
            isBusy = true;
            (GameObject.Find("UI_InGame(Clone)").GetComponent(typeof(GameUIHandler)) as GameUIHandler).setControlScheme(GameManager.user_settings_ControlScheme, GameManager.user_settings_ControlFlip, GameManager.user_settings_ControlAutoAccelerate, GameManager.MPplayer[0].upgradeLevel_Nitro);
            GlobalEventController.PauseGame(false);
            // Destroying the parent removes the whole pause menu object, not just this component.
            Destroy(transform.parent.gameObject);
        }
    }

    public void returnToPause()
    {
        panel_pauseMenu.SetActiveRecursively(true);
        panel_options.SetActiveRecursively(false);
        panel_controls.SetActiveRecursively(false);
        panel_audio.SetActiveRecursively(false);
        // In multiplayer, disable_Resume is called each time this panel or the options panel
        // opens.
        if (GameManager.game_Mode == gameMode.multiplayer)
        {
            GlobalEventController.disable_Resume();
        }
        showControlPanel(false);
    }

    public void openOptions()
    {
        if (isBusy)
        {
            return;
        }
        panel_pauseMenu.SetActiveRecursively(false);
        panel_options.SetActiveRecursively(true);
        panel_controls.SetActiveRecursively(true);
        print("Starting control panel - Control state : " + GameManager.user_settings_ControlScheme);
        showControlPanel();
        if (GameManager.game_Mode == gameMode.multiplayer)
        {
            GlobalEventController.disable_Resume();
        }
        optionsShakeToggle.SetState(PlayerPrefs.GetInt("user_settings_ShakeOn"));
    }

    public void controlToggleAccel()
    {
        // Toggle state 0 means auto-accelerate is off. The value is stored as 0 or 1 under
        // controlAutoAccel, and then the preview is redrawn so the accelerator label matches.
        if (button_autoAccel.StateNum == 0)
        {
            GameManager.user_settings_ControlAutoAccelerate = false;
            P31Prefs.SetInt("controlAutoAccel", 0);
        }
        else
        {
            GameManager.user_settings_ControlAutoAccelerate = true;
            P31Prefs.SetInt("controlAutoAccel", 1);
        }
        showControlPanel();
    }

    public void controlToggleShake()
    {
        if (optionsShakeToggle.StateNum == 1)
        {
            GameManager.SetShake(1);
        }
        else
        {
            GameManager.SetShake(0);
        }
    }

    public void controlToggleFlip()
    {
        if (button_controlFlip.StateNum == 0)
        {
            GameManager.user_settings_ControlFlip = false;
        }
        else
        {
            GameManager.user_settings_ControlFlip = true;
        }
        // Flip is stored under controlRight as 0 for false and 1 for true.
        if (!GameManager.user_settings_ControlFlip)
        {
            P31Prefs.SetInt("controlRight", 0);
        }
        else
        {
            P31Prefs.SetInt("controlRight", 1);
        }
        showControlPanel();
    }

    public void controlsLeftArrow()
    {
        // The scheme cycles through 0 to 3. Stepping left from 0 gives -1, which wraps to 3.
        GameManager.user_settings_ControlScheme--;
        if (GameManager.user_settings_ControlScheme < 0)
        {
            GameManager.user_settings_ControlScheme = 3;
        }
        showControlPanel();
    }

    public void controlsRightArrow()
    {
        // Stepping right from 3 gives 4, which wraps to 0.
        GameManager.user_settings_ControlScheme++;
        if (GameManager.user_settings_ControlScheme > 3)
        {
            GameManager.user_settings_ControlScheme = 0;
        }
        showControlPanel();
    }

    public void gotoAudioOptions()
    {
        if (isBusy)
        {
            return;
        }
        showControlPanel(false);
        panel_controls.SetActiveRecursively(false);
        panel_audio.SetActiveRecursively(true);
        // When user_settings_AudioOn is 0, the sliders are reloaded from the stored volumes before
        // the audio panel shows.
        if (PlayerPrefs.GetInt("user_settings_AudioOn") == 0)
        {
            slider_music.Value = P31Prefs.GetFloat("musicVolume", 0.5f);
            slider_sound.Value = P31Prefs.GetFloat("soundVolume", 1.0f);
        }
        optionsAudioToggle.SetState(PlayerPrefs.GetInt("user_settings_AudioOn"));
    }

    public void changeSoundVolume()
    {
        if (allLinked && volumeSet)
        {
            P31Prefs.SetFloat("soundVolume", slider_sound.Value);
            GameManager.user_settings_SoundVolume = slider_sound.Value;
            // Broadcasts changeVolume to Audio_Ambience and its children. DontRequireReceiver
            // avoids an error where no child handles it.
            GameObject.Find("Audio_Ambience").BroadcastMessage("changeVolume", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void gotoControlOptions()
    {
        // Passing true to the bool overload does nothing, because that overload acts only on
        // false. The parameterless call below does the redraw.
        showControlPanel(true);
        panel_controls.SetActiveRecursively(true);
        panel_audio.SetActiveRecursively(false);
        showControlPanel();
    }

    public void changeMusicVolume()
    {
        if (allLinked && volumeSet)
        {
            // The music volume is stored in both branches. It is sent live to the main camera's
            // changeMusicVolume only when user_settings_AudioOn is 0.
            if (PlayerPrefs.GetInt("user_settings_AudioOn") == 0)
            {
                P31Prefs.SetFloat("musicVolume", slider_music.Value);
                Camera.main.gameObject.SendMessage("changeMusicVolume", slider_music.Value);
            }
            else
            {
                P31Prefs.SetFloat("musicVolume", slider_music.Value);
            }
        }
    }

    public void showControlPanel(bool toggleState)
    {
        // With true this method has no effect. With false it hides every left and right control
        // panel.
        if (!toggleState)
        {
            int num = 0;
            while (num < controlPanelsLeft.Length)
            {
                controlPanelsLeft[num].SetActiveRecursively(false);
                num++;
            }
            num = 0;
            while (num < controlPanelsRight.Length)
            {
                controlPanelsRight[num].SetActiveRecursively(false);
                num++;
            }
        }
    }

    public void restartLevel()
    {
        if (isBusy)
        {
            return;
        }
        isBusy = true;
        // Multiplayer restarts through RestartMPRace without reloading the scene. Single-player
        // unpauses and reloads the current level by index.
        if (GameManager.game_Mode == gameMode.multiplayer)
        {
            GlobalEventController.RestartMPRace();
            GlobalEventController.PauseGame(false);
            StartCoroutine_Auto(fadeAudio());
        }
        else
        {
            GlobalEventController.PauseGame(false);
            StartCoroutine_Auto(fadeAudio());
            Application.LoadLevel(Application.loadedLevel);
        }
    }

    public void showControlPanel()
    {
        if (GameManager.user_settings_ControlFlip)
        {
            button_controlFlip.SetState(1);
        }
        else
        {
            button_controlFlip.SetState(0);
        }
        // Scheme 3 greys out the flip and auto-accelerate buttons but still sets their states.
        if (GameManager.user_settings_ControlScheme == 3)
        {
            button_controlFlip.SetColor(Color.grey);
            button_autoAccel.SetColor(Color.grey);
        }
        else
        {
            button_controlFlip.SetColor(Color.white);
            button_autoAccel.SetColor(Color.white);
        }
        if (GameManager.user_settings_ControlAutoAccelerate)
        {
            button_autoAccel.SetState(1);
        }
        else
        {
            button_autoAccel.SetState(0);
        }
        // Every preview is hidden first, so exactly one panel is visible after the branch below.
        int num = 0;
        while (num < controlPanelsLeft.Length)
        {
            controlPanelsLeft[num].SetActiveRecursively(false);
            num++;
        }
        num = 0;
        while (num < controlPanelsRight.Length)
        {
            controlPanelsRight[num].SetActiveRecursively(false);
            num++;
        }
        print("Show control panel - Control state : " + GameManager.user_settings_ControlScheme);
        // Scheme 3 always shows the tank panel, whatever the flip setting. Otherwise flip picks
        // the right array at the scheme index, so scheme 1 with flip on shows
        // SubPanel-Controls-Wheel-Right.
        if (GameManager.user_settings_ControlScheme == 3)
        {
            controlPanelsLeft[3].SetActiveRecursively(true);
        }
        else if (GameManager.user_settings_ControlFlip)
        {
            controlPanelsRight[GameManager.user_settings_ControlScheme].SetActiveRecursively(true);
            // With auto-accelerate on, the panel's Label_Accellerator child is hidden if the name
            // lookup finds it. The path is the panel's name plus "/Label_Accellerator".
            if (GameManager.user_settings_ControlAutoAccelerate && GameObject.Find(controlPanelsRight[GameManager.user_settings_ControlScheme].name + "/Label_Accellerator"))
            {
                GameObject.Find(controlPanelsRight[GameManager.user_settings_ControlScheme].name + "/Label_Accellerator").active = false;
            }
        }
        else
        {
            controlPanelsLeft[GameManager.user_settings_ControlScheme].SetActiveRecursively(true);
            if (GameManager.user_settings_ControlAutoAccelerate && GameObject.Find(controlPanelsLeft[GameManager.user_settings_ControlScheme].name + "/Label_Accellerator"))
            {
                GameObject.Find(controlPanelsLeft[GameManager.user_settings_ControlScheme].name + "/Label_Accellerator").active = false;
            }
        }
        // The scheme is saved on every redraw, including from the arrow buttons and the toggles.
        P31Prefs.SetInt("controlScheme", GameManager.user_settings_ControlScheme);
    }

    public void touchExit()
    {
        if (isBusy)
        {
            return;
        }
        isBusy = true;
        // pauseReady is cleared before leaving. Any open network session is closed before the
        // scene changes.
        Base_GameLogic_NEW.pauseReady = false;
        print("User touched EZ Gui Button - Triggered Exit");
        if (NetService.isConnected)
        {
            NetService.CloseSession();
        }
        // These flags make the main menu open at cup select after career mode, or at track select
        // after quick race.
        if (GameManager.game_Mode == gameMode.career)
        {
            GameManager.mainMenu_LaunchAtCareerCupSelect = true;
        }
        else if (GameManager.game_Mode == gameMode.quickRace)
        {
            GameManager.mainMenu_LaunchAtQuickRaceTrackSelect = true;
        }
        // The fade is started before QuitToMain is called.
        StartCoroutine_Auto(fadeAudio());
        GameLogic.QuitToMain();
    }

    public System.Collections.IEnumerator fadeAudio()
    {
        // Lowers the listener volume by 0.15 every 0.1 seconds. From 1.0 this takes seven steps,
        // about 0.7 seconds, since the seventh step goes below zero.
        while (AudioListener.volume > 0)
        {
            AudioListener.volume -= 0.15f;
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void controlToggleAudio()
    {
        // Toggle state 1 calls SetAudio(1). Any other state calls SetAudio(0) and pushes the music
        // slider's value to the main camera.
        if (optionsAudioToggle.StateNum == 1)
        {
            GameManager.SetAudio(1);
        }
        else
        {
            GameManager.SetAudio(0);
            Camera.main.gameObject.SendMessage("changeMusicVolume", slider_music.Value);
        }
    }
}
