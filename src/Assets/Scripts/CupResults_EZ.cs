/*
 * Fills the cup results screen and handles leaving it. Start finds the in-game UI handler and game
 * logic, then adds one to a per-level counter stored through CryptoManager. Other scripts call the
 * setters for place, trophy, prize, track, result rows and records, each of which finds its target
 * UI object by name. gotoMenu and gotoRaceAgain share isBusy, so only the first request runs. Both
 * routes show a loading screen and fade audio before loading a level.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class CupResults_EZ : MonoBehaviour
{
	private GameUIHandler Script__GameUIHandler;

	private Base_GameLogic_NEW GameLogic;

	private bool isBusy;

	public virtual System.Collections.IEnumerator Start()
	{
		Script__GameUIHandler = (GameUIHandler)GameObject.Find("/UI_InGame(Clone)").GetComponent(typeof(GameUIHandler));
		GameLogic = GameObject.Find("/GameLogic").GetComponent(typeof(Base_GameLogic_NEW)) as Base_GameLogic_NEW;
		// The key is the loaded level name plus "_cupResults"; for a level named Track_A it is
		// "Track_A_cupResults", read and then stored back incremented by one.
		int timesPlayed = CryptoManager.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, Application.loadedLevelName), "_cupResults"));
		CryptoManager.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, Application.loadedLevelName), "_cupResults"), timesPlayed + 1);
		yield return new WaitForSeconds(1);
	}

	public virtual void setTrophy(int pos)
	{
		string text = string.Empty;
		// pos is zero-based: 0 gives "1st" through 7 giving "8th"; any other value leaves the text
		// empty.
		if (pos == 0)
		{
			text = "1st";
		}
		if (pos == 1)
		{
			text = "2nd";
		}
		if (pos == 2)
		{
			text = "3rd";
		}
		if (pos == 3)
		{
			text = "4th";
		}
		if (pos == 4)
		{
			text = "5th";
		}
		if (pos == 5)
		{
			text = "6th";
		}
		if (pos == 6)
		{
			text = "7th";
		}
		if (pos == 7)
		{
			text = "8th";
		}
		((GameObject.Find("Text_Position").GetComponent(typeof(SpriteText)) as SpriteText)).Text = text;
		// The trophy has states 0 to 3, so 4th place and below share state 3; for example, pos 6
		// becomes 3.
		if (pos > 3)
		{
			pos = 3;
		}
		(GameObject.Find("Trophy").GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn).SetState(pos);
	}

	public virtual void showPrize(string prize)
	{
		((GameObject.Find("Text_PrizeMoney").GetComponent(typeof(SpriteText)) as SpriteText)).Text = prize;
	}

	public virtual void setTrack(string trackName, bool dayTime, bool reverse)
	{
		((GameObject.Find("Text_Trackname").GetComponent(typeof(SpriteText)) as SpriteText)).Text = trackName;
		// Only the forward case hides the Reverse marker; the reverse case leaves it as it is.
		if (!reverse)
		{
			GameObject.Find("Reverse").active = false;
		}
	}

	public virtual void showResults(int maxCars)
	{
		// Rows are Textfield_1 to Textfield_8. With maxCars 6, rows 7 and 8 are emptied.
		// Re-activating the row itself keeps it findable by GameObject.Find, which skips inactive
		// objects.
		for (int i = 1; i < 9; i++)
		{
			GameObject textfield = GameObject.Find(RuntimeServices.op_Addition("Textfield_", i));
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
		// Re-enables the whole row, including the children showResults turned off.
		GameObject.Find(RuntimeServices.op_Addition("Textfield_", placeNum)).SetActiveRecursively(true);
		((GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_Name")).GetComponent(typeof(SpriteText)) as SpriteText)).Text = driverName;
		((GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_Car")).GetComponent(typeof(SpriteText)) as SpriteText)).Text = carName;
		((GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_FastestLap")).GetComponent(typeof(SpriteText)) as SpriteText)).Text = fastestLap;
		((GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_TotalTime")).GetComponent(typeof(SpriteText)) as SpriteText)).Text = totalTime;
		if (isYellow)
		{
			// The player's row is tinted (1, 0.8, 0.4) and its notch set to state 1; other rows
			// keep their existing colour.
			Vector4 yellowColor = new Vector4(1f, 0.8f, 0.4f, 1f);
			((GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_Name")).GetComponent(typeof(SpriteText)) as SpriteText)).Color = yellowColor;
			((GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_Car")).GetComponent(typeof(SpriteText)) as SpriteText)).Color = yellowColor;
			((GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_FastestLap")).GetComponent(typeof(SpriteText)) as SpriteText)).Color = yellowColor;
			((GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/Text_TotalTime")).GetComponent(typeof(SpriteText)) as SpriteText)).Color = yellowColor;
			((GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Textfield_", placeNum), "/PlayerNotch")).GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn)).SetState(1);
		}
	}

	public virtual void showRecords(string lapRecord, bool lapRecordYellow, string trackRecord, bool trackRecordYellow)
	{
		((GameObject.Find("Text_LapRecord").GetComponent(typeof(SpriteText)) as SpriteText)).Text = lapRecord;
		((GameObject.Find("Text_TrackRecord").GetComponent(typeof(SpriteText)) as SpriteText)).Text = trackRecord;
		// Uses the same highlight colour as the player's result row.
		Vector4 yellowColor = new Vector4(1f, 0.8f, 0.4f, 1f);
		if (lapRecordYellow)
		{
			((GameObject.Find("Text_LapRecord").GetComponent(typeof(SpriteText)) as SpriteText)).Color = yellowColor;
		}
		if (trackRecordYellow)
		{
			((GameObject.Find("Text_TrackRecord").GetComponent(typeof(SpriteText)) as SpriteText)).Color = yellowColor;
		}
	}

	public virtual void gotoMenu()
	{
		// isBusy is never cleared here, so after the first gotoMenu or gotoRaceAgain, later calls
		// on this instance do nothing.
		if (!isBusy)
		{
			isBusy = true;
			print("Menu");
			QuitToMenu();
		}
	}

	public virtual void QuitToMenu()
	{
		// Tells the main menu to open at career cup select once the empty track level has loaded.
		GameManager.mainMenu_LaunchAtCareerCupSelect = true;
		GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(0));
		StartCoroutine_Auto(fadeAudio());
		Application.LoadLevel("Track_Empty");
	}

	public virtual void gotoRaceAgain()
	{
		if (!isBusy)
		{
			isBusy = true;
			print("Race Again");
			StartCoroutine_Auto(RestartRace());
		}
	}

	public virtual System.Collections.IEnumerator RestartRace()
	{
		GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(GameManager.race_Track));
		StartCoroutine_Auto(fadeAudio());
		// The one-second wait gives fadeAudio time to work: from volume 1 it needs 7 steps of 0.1
		// s to reach zero or below.
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(GameManager.levelFileNameString(GameManager.race_Track));
	}

	public virtual void gotoNewRace()
	{
		print("New Race");
	}

	public virtual System.Collections.IEnumerator QuitToRaceSelect()
	{
		// Same path as QuitToMenu, but it opens quick race track select and loads level index 0 by
		// file name.
		GameManager.mainMenu_LaunchAtQuickRaceTrackSelect = true;
		GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(0));
		StartCoroutine_Auto(fadeAudio());
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(GameManager.levelFileNameString(0));
	}

	public virtual System.Collections.IEnumerator fadeAudio()
	{
		// Drops 0.15 every 0.1 s and stops once volume is zero or below; for example, 1.0 to 0.85
		// to 0.7, reaching -0.05 on the seventh step.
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
