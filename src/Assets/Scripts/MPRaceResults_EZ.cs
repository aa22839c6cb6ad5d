/*
 * Fills in a multiplayer race results screen made of named scene objects and handles its
 * navigation buttons. Start finds the in-game UI and game logic objects and increments a per-level
 * counter stored through P31Prefs. Callers set the trophy, track label and up to eight result
 * rows, and the lap and track records are written into rows 7 and 8; every object is looked up by
 * name with GameObject.Find on each call. The navigation methods fade global audio, then either
 * hand off to GlobalEventController in multiplayer mode or load Track_Empty after a one-second
 * wait.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections;

[Serializable]
public class MPRaceResults_EZ : MonoBehaviour
{
    private GameUIHandler Script__GameUIHandler;
    private Base_GameLogic_NEW GameLogic;
    public virtual void Start()
    {
        Script__GameUIHandler =
            (GameUIHandler) (GameObject.Find("/UI_InGame(Clone)").GetComponent(typeof(GameUIHandler)));
        GameLogic =
            GameObject.Find("/GameLogic").GetComponent(typeof(Base_GameLogic_NEW)) as Base_GameLogic_NEW;
        // The key is the loaded level name plus _mpResults, e.g. Track_X_mpResults; a missing key
        // reads as 0, so the first visit stores 1.
        int resultsShown = P31Prefs.GetInt(
            RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, Application.loadedLevelName),
                "_mpResults"), 0);
        P31Prefs.SetInt(
            RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, Application.loadedLevelName),
                "_mpResults"), resultsShown + 1);
    }
    public virtual void setTrophy(int pos)
    {
        (GameObject.Find("Position").GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn).SetState(
            pos);
        // Positions above 3 share the last trophy state, e.g. 5th place sets Position to state 5
        // but Trophy to state 3.
        if (pos > 3)
            pos = 3;
        (GameObject.Find("Trophy").GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn).SetState(pos);
    }
    public virtual void setTrack(string trackName, bool dayTime, bool reverse)
    {
        (GameObject.Find("Text_Trackname").GetComponent(typeof(SpriteText)) as SpriteText).Text =
            trackName;
        // Without reverse, the Reverse label is deactivated and the track name moves to the
        // Text_LowerPosition marker's position.
        if (!reverse)
        {
            GameObject.Find("Reverse").active = false;
            GameObject.Find("Text_Trackname").transform.position =
                GameObject.Find("Text_LowerPosition").transform.position;
        }
        // Night races switch TimeOfDay to state 1; day races leave its state unchanged.
        if (!dayTime)
            (GameObject.Find("TimeOfDay").GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn).SetState(
                1);
    }
    public virtual void showResults(int maxCars)
    {
        // Rows are numbered 1 to 8. Rows past maxCars have all their children deactivated but the
        // row object itself switched back on, e.g. maxCars 4 empties rows 5 to 8.
        for (int i = 1; i < 9; i++)
        {
            GameObject textfield = GameObject.Find(RuntimeServices.op_Addition("Textfield_", i));
            // Rows missing from the scene are skipped.
            if (textfield)
            {
                if (i > maxCars)
                {
                    textfield.SetActiveRecursively(false);
                    textfield.active = true;
                }
                else
                    textfield.SetActiveRecursively(true);
            }
        }
    }
    public virtual void showResult(int placeNum, string driverName, string carName, string fastestLap,
        string totalTime, bool isYellow)
    {
        // The row and all its children are reactivated before filling, undoing any hiding done by
        // showResults.
        GameObject.Find(RuntimeServices.op_Addition("Textfield_", placeNum)).SetActiveRecursively(true);
        (GameObject.Find(
            RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_Name"))
            .GetComponent(typeof(SpriteText)) as SpriteText).Text = driverName;
        (GameObject.Find(
            RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_Car"))
            .GetComponent(typeof(SpriteText)) as SpriteText).Text = carName;
        (GameObject.Find(
            RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_FastestLap"))
            .GetComponent(typeof(SpriteText)) as SpriteText).Text = fastestLap;
        (GameObject.Find(
            RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_TotalTime"))
            .GetComponent(typeof(SpriteText)) as SpriteText).Text = totalTime;
        // Highlighted rows get RGBA (1, 0.8, 0.4, 1) on all four texts and PlayerNotch set to
        // state 1; other rows keep whatever colour they already had.
        if (isYellow)
        {
            Vector4 color;
            color = new Vector4(1.0f, 0.8f, 0.4f, 1.0f);
            (GameObject.Find(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_Name"))
                .GetComponent(typeof(SpriteText)) as SpriteText).Color = color;
            (GameObject.Find(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_Car"))
                .GetComponent(typeof(SpriteText)) as SpriteText).Color = color;
            (GameObject.Find(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_FastestLap"))
                .GetComponent(typeof(SpriteText)) as SpriteText).Color = color;
            (GameObject.Find(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_TotalTime"))
                .GetComponent(typeof(SpriteText)) as SpriteText).Color = color;
            (GameObject.Find(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/PlayerNotch"))
                .GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn).SetState(1);
        }
    }
    public virtual void showLapRecord(string name, string carName, string lapRecord, bool isOwnScore)
    {
        (GameObject.Find("Textfield_7/Text_Name").GetComponent(typeof(SpriteText)) as SpriteText).Text =
            name;
        (GameObject.Find("Textfield_7/Text_FastestLap").GetComponent(typeof(SpriteText)) as SpriteText)
            .Text = lapRecord;
        (GameObject.Find("Textfield_7/Text_Car").GetComponent(typeof(SpriteText)) as SpriteText).Text =
            carName;
        print("Fffu!");
        Vector4 color;
        color = new Vector4(1.0f, 0.8f, 0.4f, 1.0f);
        // The row's texts are set either way; only the player's own record also gets the highlight
        // colour.
        if (isOwnScore)
        {
            (GameObject.Find("Textfield_7/Text_Name").GetComponent(typeof(SpriteText)) as SpriteText).Color =
                color;
            (GameObject.Find("Textfield_7/Text_FastestLap").GetComponent(typeof(SpriteText)) as SpriteText)
                .Color = color;
            (GameObject.Find("Textfield_7/Text_Car").GetComponent(typeof(SpriteText)) as SpriteText).Color =
                color;
        }
    }
    public virtual void showTrackRecord(string name, string carName, string lapRecord, bool isOwnScore)
    {
        (GameObject.Find("Textfield_8/Text_Name").GetComponent(typeof(SpriteText)) as SpriteText).Text =
            name;
        (GameObject.Find("Textfield_8/Text_TotalTime").GetComponent(typeof(SpriteText)) as SpriteText).Text
            = lapRecord;
        (GameObject.Find("Textfield_8/Text_Car").GetComponent(typeof(SpriteText)) as SpriteText).Text =
            carName;
        Vector4 color;
        color = new Vector4(1.0f, 0.8f, 0.4f, 1.0f);
        if (isOwnScore)
        {
            (GameObject.Find("Textfield_8/Text_Name").GetComponent(typeof(SpriteText)) as SpriteText).Color =
                color;
            (GameObject.Find("Textfield_8/Text_TotalTime").GetComponent(typeof(SpriteText)) as SpriteText).Color
                = color;
            (GameObject.Find("Textfield_8/Text_Car").GetComponent(typeof(SpriteText)) as SpriteText).Color =
                color;
        }
    }
    public virtual void gotoMenu()
    {
        // In multiplayer the level 0 loading screen is shown and the return is left to
        // GlobalEventController; otherwise QuitToMenu closes the network session and changes the
        // scene locally.
        if (GameManager.game_Mode == gameMode.multiplayer)
        {
            GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(0));
            GlobalEventController.MPBackToMenu();
        }
        else
        {
            print("Menu");
            StartCoroutine_Auto(QuitToMenu());
        }
    }
    public virtual IEnumerator QuitToMenu() { 
		NetService.CloseSession();
		GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(0));
		 StartCoroutine_Auto(fadeAudio());
		 // fadeAudio lowers volume from full to zero in about 0.7 s, so it finishes before
		 // Track_Empty loads.
		 yield return new WaitForSeconds(1.0f);
		 Application.LoadLevel("Track_Empty");
	}
    public virtual void gotoRaceAgain()
    {
        Debug.Log("Race Again_MP send");
        // Audio fades while the restart request goes to GlobalEventController; this method loads
        // no scene itself.
        StartCoroutine_Auto(fadeAudio());
        GlobalEventController.RestartMPRace();
    }
    public virtual void gotoNewRace()
    {
        print("New Race");
        StartCoroutine_Auto(QuitToRaceSelect());
    }
    public virtual IEnumerator QuitToRaceSelect() { 
		// Unlike QuitToMenu, this leaves the network session open and shows the loading screen for
		// GameManager.race_Track instead of level 0.
		GameManager.mainMenu_LaunchAtQuickRaceTrackSelect = true;
		GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(GameManager.race_Track));
		 StartCoroutine_Auto(fadeAudio());
		 yield return new WaitForSeconds(1.0f);
		 Application.LoadLevel("Track_Empty");
	}
    public virtual IEnumerator fadeAudio()
    {
        // Each step lowers global volume by 0.15 every 0.1 s, so from full volume it takes seven
        // steps; this method never raises it again.
        while (AudioListener.volume > 0)
        {
            AudioListener.volume -= 0.15f;
            yield return new WaitForSeconds(0.1f);
        }
    }
    public virtual void Main()
    {
    }
}
