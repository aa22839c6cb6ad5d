/*
 * Drives a race-results screen: Start hides the leaderboards button, caches the UI handler and
 * game logic, and bumps a per-level counter in P31Prefs. The display methods (setTrophy, setTrack,
 * showResults, showResult, showRecords) fill the screen by finding scene objects by name on every
 * call. The three navigation methods share the isBusy flag, so only the first one clicked starts
 * its coroutine. Each coroutine shows a loading screen, starts fadeAudio, waits one second and
 * then loads a level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RaceResults_EZ : MonoBehaviour
{
    private GameUIHandler Script__GameUIHandler;

    private Base_GameLogic_NEW GameLogic;

    private bool isBusy = false;

    private GameObject hidePanel;

    public virtual void Start()
    {
        hidePanel = GameObject.Find("Button_Leaderboards");
        hidePanel.active = false;
        Script__GameUIHandler = GameObject.Find("/UI_InGame(Clone)").GetComponent(typeof(GameUIHandler)) as GameUIHandler;
        GameLogic = GameObject.Find("/GameLogic").GetComponent(typeof(Base_GameLogic_NEW)) as Base_GameLogic_NEW;
        // The key is the loaded level name plus "_quickraceResults", defaulting to 0. A level that
        // has shown results twice reads 2 and stores 3.
        int racesWatched = P31Prefs.GetInt(string.Empty + Application.loadedLevelName + "_quickraceResults", 0);
        P31Prefs.SetInt(string.Empty + Application.loadedLevelName + "_quickraceResults", racesWatched + 1);
    }

    public virtual void setTrophy(int pos)
    {
        (GameObject.Find("Position").GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn).SetState(pos);
        // Position shows the exact place, but every place above 3 shares trophy state 3. For
        // example, 5th place sets Position to 5 and Trophy to 3.
        if (pos > 3)
        {
            pos = 3;
        }
        (GameObject.Find("Trophy").GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn).SetState(pos);
    }

    public virtual void setTrack(string trackName, bool dayTime, bool reverse)
    {
        (GameObject.Find("Text_Trackname").GetComponent(typeof(SpriteText)) as SpriteText).Text = trackName;
        // With no reverse label, the track name moves down to the Text_LowerPosition marker.
        if (!reverse)
        {
            GameObject.Find("Reverse").active = false;
            GameObject.Find("Text_Trackname").transform.position = GameObject.Find("Text_LowerPosition").transform.position;
        }
        // Only night sets state 1. Daytime leaves TimeOfDay as it is.
        if (!dayTime)
        {
            (GameObject.Find("TimeOfDay").GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn).SetState(1);
        }
    }

    public virtual void showResults(int maxCars)
    {
        // Rows 1 through 8 are covered. Rows past maxCars have every child deactivated and then
        // only the row root reactivated, so the empty frame stays but its texts hide. For example,
        // maxCars 6 blanks rows 7 and 8.
        for (int i = 1; i < 9; i++)
        {
            GameObject textfield = GameObject.Find("Textfield_" + i);
            if (i > maxCars)
            {
                textfield.SetActiveRecursively(false);
                textfield.active = true;
            }
            else
            {
                textfield.SetActiveRecursively(true);
            }
        }
    }

    public virtual void showResult(int placeNum, string driverName, string carName, string fastestLap, string totalTime, bool isYellow)
    {
        // Reactivates the whole row, including the children showResults may have hidden.
        GameObject.Find("Textfield_" + placeNum).SetActiveRecursively(true);
        (GameObject.Find("Textfield_" + placeNum + "/Text_Name").GetComponent(typeof(SpriteText)) as SpriteText).Text = driverName;
        (GameObject.Find("Textfield_" + placeNum + "/Text_Car").GetComponent(typeof(SpriteText)) as SpriteText).Text = carName;
        (GameObject.Find("Textfield_" + placeNum + "/Text_FastestLap").GetComponent(typeof(SpriteText)) as SpriteText).Text = fastestLap;
        (GameObject.Find("Textfield_" + placeNum + "/Text_TotalTime").GetComponent(typeof(SpriteText)) as SpriteText).Text = totalTime;
        // Colours are only ever set to yellow, never back, so a row once highlighted stays yellow
        // on later calls.
        if (isYellow)
        {
            // RGBA highlight colour, the same value used in showRecords.
            Vector4 yellowColor = new Vector4(1.0f, 0.8f, 0.4f, 1.0f);
            (GameObject.Find("Textfield_" + placeNum + "/Text_Name").GetComponent(typeof(SpriteText)) as SpriteText).Color = yellowColor;
            (GameObject.Find("Textfield_" + placeNum + "/Text_Car").GetComponent(typeof(SpriteText)) as SpriteText).Color = yellowColor;
            (GameObject.Find("Textfield_" + placeNum + "/Text_FastestLap").GetComponent(typeof(SpriteText)) as SpriteText).Color = yellowColor;
            (GameObject.Find("Textfield_" + placeNum + "/Text_TotalTime").GetComponent(typeof(SpriteText)) as SpriteText).Color = yellowColor;
            (GameObject.Find("Textfield_" + placeNum + "/PlayerNotch").GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn).SetState(1);
        }
    }

    public virtual void showRecords(string lapRecord, bool lapRecordYellow, string trackRecord, bool trackRecordYellow)
    {
        (GameObject.Find("Text_LapRecord").GetComponent(typeof(SpriteText)) as SpriteText).Text = lapRecord;
        (GameObject.Find("Text_TrackRecord").GetComponent(typeof(SpriteText)) as SpriteText).Text = trackRecord;
        Vector4 yellowColor = new Vector4(1.0f, 0.8f, 0.4f, 1.0f);
        if (lapRecordYellow)
        {
            (GameObject.Find("Text_LapRecord").GetComponent(typeof(SpriteText)) as SpriteText).Color = yellowColor;
        }
        if (trackRecordYellow)
        {
            (GameObject.Find("Text_TrackRecord").GetComponent(typeof(SpriteText)) as SpriteText).Color = yellowColor;
        }
    }

    public virtual void gotoMenu()
    {
        // This guard is shared with gotoRaceAgain and gotoNewRace and is never cleared here, so
        // the first chosen action wins and later clicks are ignored.
        if (!isBusy)
        {
            isBusy = true;
            print("Menu");
            StartCoroutine(QuitToMenu());
        }
    }

    public virtual IEnumerator QuitToMenu()
    {
        GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(0));
        StartCoroutine(fadeAudio());
        // The one-second wait covers fadeAudio, which needs about 7 steps of 0.1 s (0.7 s) to
        // bring volume from 1.0 to zero.
        yield return new WaitForSeconds(1f);
        Application.LoadLevel("Track_Empty");
    }

    public virtual void gotoRaceAgain()
    {
        if (!isBusy)
        {
            isBusy = true;
            print("Race Again");
            StartCoroutine(RestartRace());
        }
    }

    public virtual IEnumerator RestartRace()
    {
        // Reloads the same track, looked up by GameManager.race_Track.
        GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(GameManager.race_Track));
        StartCoroutine(fadeAudio());
        yield return new WaitForSeconds(1f);
        Application.LoadLevel(GameManager.levelFileNameString(GameManager.race_Track));
    }

    public virtual void gotoNewRace()
    {
        if (!isBusy)
        {
            isBusy = true;
            print("New Race");
            StartCoroutine(QuitToRaceSelect());
        }
    }

    public virtual IEnumerator QuitToRaceSelect()
    {
        // The flag is set before the level load starts.
        GameManager.mainMenu_LaunchAtQuickRaceTrackSelect = true;
        GameManager.showLoadingScreen(GameManager.loadingScreenName[0]);
        StartCoroutine(fadeAudio());
        yield return new WaitForSeconds(1f);
        Application.LoadLevel("Track_Empty");
    }

    public virtual IEnumerator fadeAudio()
    {
        // Lowers volume by 0.15 every 0.1 s until it is no longer above 0. From 1.0 that is 0.85,
        // 0.70 and so on, ending after 7 steps.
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
