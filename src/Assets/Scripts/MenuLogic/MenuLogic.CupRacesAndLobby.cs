/*
 * Drives the career cup-select screen and the multiplayer host/join lobby. Cup races sit four to a
 * page, and a race's index is page * 4 + slot. That index is looked up in GameManager's
 * per-championship arrays for progress, track, laps and prize. Input handlers refuse to act while
 * isBusy (and, on the cup screen, updatingCupScreen) is set: UpdateCupDisplay and AddCupWinnings
 * hold isBusy and release it when done, while LaunchCupRace sets it and leaves it set as the race
 * level loads. In the lobby, SetRaceSettings turns incoming laps and difficulty into button
 * states, and SendRaceSettingsToLogic turns those states back into values for multiplayerGUILogic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityScript.Lang;
using Hashtable = System.Collections.Hashtable;

public partial class MenuLogic : MonoBehaviour
{
	/// <summary>
	/// Resets the Controls_Right object's scale to 1 if one exists and beeps. When not busy, it
	/// moves one page right unless already on the last page. It then redraws the page with arrows
	/// and new preview textures, so pressing on the last page just redraws it, e.g. with
	/// totalCupPages 3 the page stays at index 2.
	/// </summary>
	public void CupSelectRightArrow()
	{
		GameObject rightControlSymbol = GameObject.Find("Controls_Right");
		if ((!rightControlSymbol))
		{
			
		}
		else
		{
			rightControlSymbol.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		beep();
		if (((!isBusy) && (!updatingCupScreen)))
		{
			// Pages are zero-based, so the last valid page index is totalCupPages - 1.
			if (GameManager.currentlySelectedCupPage < (GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1))
			{
				GameManager.currentlySelectedCupPage = (GameManager.currentlySelectedCupPage + 1);
			}
			else
			{
				
			}
			UpdateCupDisplay(true, true);
		}
		else
		{
			
		}
	}

	/// <summary>
	/// Coroutine that waits the given delay, then swaps the cup-select background for a texture
	/// loaded from the CareerCupSelectScreens resource folder by name.
	/// </summary>
	public IEnumerator LoadCupSelectScreen(string textureName, float delay)
	{
		yield return new WaitForSeconds(delay);
		cupSelectGUI.texture = (Texture2D) Resources.Load(new StringBuilder().Append("CareerCupSelectScreens/").Append(textureName).ToString(), typeof(Texture2D));
	}

	/// <summary>
	/// Handler for slot 1 (top left), which reads race index page * 4 + 0; for example page 2 reads
	/// index 8.
	/// </summary>
	public void TopLeftCupRace()
	{
		if (((!isBusy) && (!updatingCupScreen)))
		{
			int raceChosen = 1;
			// A progress value above zero means the race is unlocked; locked races (0) ignore the
			// press silently.
			if ((((GameManager.cupRaceProgress[GameManager.cupCurrentChampionship])[0 + ((GameManager.currentlySelectedCupPage * 4) + (raceChosen - 1))] > 0)))
			{
				beep(soundStartRace);
				MonoBehaviour.print(new StringBuilder().Append(new StringBuilder().Append("chose page ").Append((GameManager.currentlySelectedCupPage + 1)).Append(" race ").Append(raceChosen).ToString()).Append(string.Empty).ToString());
				// LaunchCupRace takes the 1-based slot number, not the race index.
				LaunchCupRace(1);
			}
			else
			{
				return;
			}
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Same pattern as TopLeftCupRace for slot 2, race index page * 4 + 1.
	/// </summary>
	public void TopRightCupRace()
	{
		if (((!isBusy) && (!updatingCupScreen)))
		{
			int raceChosen = 2;
			if ((((GameManager.cupRaceProgress[GameManager.cupCurrentChampionship])[1 + (GameManager.currentlySelectedCupPage * 4)] > 0)))
			{
				beep(soundStartRace);
				MonoBehaviour.print(new StringBuilder().Append(new StringBuilder().Append("chose page ").Append((GameManager.currentlySelectedCupPage + 1)).Append(" race ").Append(raceChosen).ToString()).Append(string.Empty).ToString());
				LaunchCupRace(2);
			}
			else
			{
				return;
			}
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Same pattern for slot 3, race index page * 4 + 2.
	/// </summary>
	public void BottomLeftCupRace()
	{
		if (((!isBusy) && (!updatingCupScreen)))
		{
			int raceChosen = 3;
			if ((((GameManager.cupRaceProgress[GameManager.cupCurrentChampionship])[2 + (GameManager.currentlySelectedCupPage * 4)] > 0)))
			{
				beep(soundStartRace);
				MonoBehaviour.print(new StringBuilder().Append(new StringBuilder().Append("chose page ").Append((GameManager.currentlySelectedCupPage + 1)).Append(" race ").Append(raceChosen).ToString()).Append(string.Empty).ToString());
				LaunchCupRace(3);
			}
			else
			{
				return;
			}
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Same pattern for slot 4, race index page * 4 + 3.
	/// </summary>
	public void BottomRightCupRace()
	{
		if (((!isBusy) && (!updatingCupScreen)))
		{
			int raceChosen = 4;
			if ((((GameManager.cupRaceProgress[GameManager.cupCurrentChampionship])[3 + (GameManager.currentlySelectedCupPage * 4)] > 0)))
			{
				beep(soundStartRace);
				MonoBehaviour.print(new StringBuilder().Append(new StringBuilder().Append("chose page ").Append((GameManager.currentlySelectedCupPage + 1)).Append(" race ").Append(raceChosen).ToString()).Append(string.Empty).ToString());
				LaunchCupRace(4);
			}
			else
			{
				return;
			}
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Records the chosen race, reads its track and laps, loads the career car and skin, sets up
	/// the game, saves two prefs and starts loading the track level. isBusy is set here and not
	/// cleared, which blocks menu input during the load.
	/// </summary>
	public void LaunchCupRace(int raceChosen)
	{
		MonoBehaviour.print("LaunchCupRace()");
		isBusy = true;
		// Converts page and 1-based slot into the race index, e.g. page 1, slot 3 gives (3 - 1) +
		// 1 * 4 = 6.
		GameManager.cupCurrentRace[GameManager.cupCurrentChampionship] = ((raceChosen - 1) + (GameManager.currentlySelectedCupPage * 4));
		// The track number keeps its sign here; UpdateCupDisplay treats negative values as
		// reversed tracks. It is passed to initGame and loadLevel unchanged.
		int trackNumToLaunchScene = (GameManager.cupTrack[GameManager.cupCurrentChampionship])[GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]];
		MonoBehaviour.print(new StringBuilder().Append(new StringBuilder().Append(new StringBuilder().Append(new StringBuilder().Append("chosen page ").Append((GameManager.currentlySelectedCupPage + 1)).Append(", race ").ToString()).Append(raceChosen).ToString()).Append(string.Empty).ToString()).ToString());
		MonoBehaviour.print(new StringBuilder().Append(new StringBuilder().Append(new StringBuilder().Append(new StringBuilder().Append("       track num: ").Append(trackNumToLaunchScene).ToString()).Append(" (").ToString()).Append(GameManager.levelDisplayNameString(trackNumToLaunchScene)).ToString()).Append(")").ToString());
		int laps = (GameManager.cupRaceLaps[GameManager.cupCurrentChampionship])[GameManager.cupCurrentRace[GameManager.cupCurrentChampionship]];
		// The car type comes from P31Prefs, but its skin comes from PlayerPrefs under a key built
		// from the type, e.g. careerCar3Skin for type 3.
		GameManager.localPlayer.carType = P31Prefs.GetInt("careerCar");
		GameManager.localPlayer.carSkin = PlayerPrefs.GetInt(new StringBuilder().Append("careerCar").Append(GameManager.localPlayer.carType).Append("Skin").ToString());
		GameManager.initGame(gameMode.career, trackNumToLaunchScene, laps, 1, 6, true);
		// Saves the zero-based page so the same cup page can be found again later.
		P31Prefs.SetInt("inQuickRace", 1);
		P31Prefs.SetInt("careerCup", GameManager.currentlySelectedCupPage);
		StartCoroutine_Auto(loadLevel(trackNumToLaunchScene));
	}

	/// <summary>
	/// Delayed wrapper around the parameterless UpdateCupDisplayArrows.
	/// </summary>
	public IEnumerator UpdateCupDisplayArrows(float delay)
	{
		yield return new WaitForSeconds(delay);
		UpdateCupDisplayArrows();
	}

	/// <summary>
	/// Hides the right arrow on the last page and the left arrow on page 0, each after a 0.11 s
	/// timedActive delay; a championship with one page hides both.
	/// </summary>
	public void UpdateCupDisplayArrows()
	{
		if (GameManager.currentlySelectedCupPage == (GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1))
		{
			StartCoroutine_Auto(timedActive(cupSelectRightArrow.gameObject, false, 0.11f));
		}
		else
		{
			StartCoroutine_Auto(timedActive(cupSelectRightArrow.gameObject, true, 0.11f));
		}
		if (GameManager.currentlySelectedCupPage == 0)
		{
			StartCoroutine_Auto(timedActive(cupSelectLeftArrow.gameObject, false, 0.11f));
		}
		else
		{
			StartCoroutine_Auto(timedActive(cupSelectLeftArrow.gameObject, true, 0.11f));
		}
	}

	/// <summary>
	/// Redraws the four race slots of the current page: trophy, lock cover, track name, time of
	/// day, laps and prize. needsButtons sets the arrows at once, with no delay. newPage also
	/// reloads each slot's preview texture. isBusy is held during the redraw and ends false
	/// whatever its earlier value.
	/// </summary>
	public void UpdateCupDisplay(bool needsButtons, bool newPage)
	{
		isBusy = true;
		if (needsButtons)
		{
			if (GameManager.currentlySelectedCupPage == (GameManager.totalCupPages[GameManager.cupCurrentChampionship] - 1))
			{
				cupSelectRightArrow.gameObject.active = false;
			}
			else
			{
				cupSelectRightArrow.gameObject.active = true;
			}
			if (GameManager.currentlySelectedCupPage == 0)
			{
				cupSelectLeftArrow.gameObject.active = false;
			}
			else
			{
				cupSelectLeftArrow.gameObject.active = true;
			}
		}
		// The page title comes from the championship's page-name list, indexed by the zero-based
		// page.
		cupNameSpriteText.Text = (GameManager.cupSelectionPageNames[GameManager.cupCurrentChampionship])[GameManager.currentlySelectedCupPage];
		int i = 0;
		while (i < 4)
		{
			// Progress 0 means locked, 1 to 8 pick a trophy and 9 is written by UnlockCupRace.
			// Values 1 to 4 map to toggle states 0 to 3, and 5 to 8 are clamped to state 3; 9
			// falls to the else branch and shows state 4. For example progress 6 shows state 3.
			int cupProgress = (GameManager.cupRaceProgress[GameManager.cupCurrentChampionship])[i + (GameManager.currentlySelectedCupPage * 4)];
			if (((cupProgress > 0) && (cupProgress < 9)))
			{
				if ((cupProgress > 4))
				{
					cupProgress = 4;
				}
				((UIStateToggleBtn) GameObject.Find(new StringBuilder().Append("Trophy_").Append(i).ToString()).GetComponent(typeof(UIStateToggleBtn))).SetToggleState(cupProgress - 1);
			}
			else
			{
				((UIStateToggleBtn) GameObject.Find(new StringBuilder().Append("Trophy_").Append(i).ToString()).GetComponent(typeof(UIStateToggleBtn))).SetToggleState(4);
			}
			long cupRace;
			float col2BlackTransparency;
			// Any nonzero progress counts as unlocked: the cover goes fully transparent and the
			// lock icon is hidden.
			if ((cupProgress != 0))
			{
				Color coverColor = ((UIButton) GameObject.Find(new StringBuilder().Append("LockedCupCover_").Append(i).ToString()).GetComponent(typeof(UIButton))).Color;
				coverColor.a = 0;
				((UIButton) GameObject.Find(new StringBuilder().Append("LockedCupCover_").Append(i).ToString()).GetComponent(typeof(UIButton))).Color = coverColor;
				cupLocks[i].active = false;
			}
			else
			{
				cupLocks[i].active = true;
				// Locked covers darken by 35/255 for each page past the highest unlocked page. For
				// example, page index 3 with highestUnlockedCupPage 2 gives (180 + 2 * 35) / 255 =
				// 250/255, and pages at or below it stay at 180/255.
				col2BlackTransparency = ((180f + (Mathf.Max((GameManager.currentlySelectedCupPage + 1 - GameManager.highestUnlockedCupPage[GameManager.cupCurrentChampionship]), 0) * 35f)) / 255f);
				Color lockedCoverColor = ((UIButton) GameObject.Find(new StringBuilder().Append("LockedCupCover_").Append(i).ToString()).GetComponent(typeof(UIButton))).Color;
				lockedCoverColor.a = col2BlackTransparency;
				((UIButton) GameObject.Find(new StringBuilder().Append("LockedCupCover_").Append(i).ToString()).GetComponent(typeof(UIButton))).Color = lockedCoverColor;
			}
			// Race index for this slot, page * 4 + i.
			cupRace = (GameManager.currentlySelectedCupPage * 4) + i;
			// The track number's absolute value picks the display name. Each name must contain '('
			// with one character, such as a space, before it. Only the text before the first '('
			// is kept, minus that last character: "Name (Day)" becomes "Name", and "Day)" is kept
			// for the time-of-day test.
			string name = new StringBuilder().Append(string.Empty).Append(GameManager.levelDisplayName[(Mathf.Abs((GameManager.cupTrack[GameManager.cupCurrentChampionship])[(int) cupRace]))]).ToString();
			string[] nameStrSplit = name.Split(new char[]{'('});
			name = nameStrSplit[0].Substring(0, nameStrSplit[0].Length - 1);
			// Negative track numbers are reversed layouts; names of 8 or more characters get the
			// short " (rev)" suffix, shorter ones get " (reverse)".
			if (((GameManager.cupTrack[GameManager.cupCurrentChampionship])[(int) cupRace] < 0))
			{
				if (name.Length >= 8)
				{
					name = new StringBuilder().Append(name).Append(" (rev)").ToString();
				}
				else
				{
					name = new StringBuilder().Append(name).Append(" (reverse)").ToString();
				}
			}
			// Time-of-day state is 0 when the text after '(' contains "Day", otherwise 1.
			int timeOfDay = 1;
			if ((nameStrSplit[1].IndexOf("Day") != (-1)))
			{
				timeOfDay = 0;
			}
			((SpriteText) GameObject.Find(new StringBuilder().Append("Text_TrackName_").Append(i).ToString()).GetComponent(typeof(SpriteText))).Text = name;
			((UIStateToggleBtn) GameObject.Find(new StringBuilder().Append("TimeOfDay_").Append(i).ToString()).GetComponent(typeof(UIStateToggleBtn))).SetState(timeOfDay);
			((SpriteText) GameObject.Find(new StringBuilder().Append("Text_RaceLaps_").Append(i).ToString()).GetComponent(typeof(SpriteText))).Text = new StringBuilder().Append(new StringBuilder().Append(string.Empty).Append((GameManager.cupRaceLaps[GameManager.cupCurrentChampionship])[(int) cupRace]).ToString()).Append(" Laps").ToString();
			// Prizes are shown only for unlocked races, as the prize times
			// cupRaceWinningsMultiplier rounded, e.g. 1500 * 1.2 gives "$1800"; locked slots show
			// an empty string.
			if ((cupProgress != 0))
			{
				((SpriteText) GameObject.Find(new StringBuilder().Append("Text_Prize").Append(i).ToString()).GetComponent(typeof(SpriteText))).Text = new StringBuilder().Append("$").Append(Mathf.RoundToInt((GameManager.cupRacePrize[GameManager.cupCurrentChampionship])[(int) cupRace] * GameManager.cupRaceWinningsMultiplier)).ToString();
			}
			else
			{
				((SpriteText) GameObject.Find(new StringBuilder().Append("Text_Prize").Append(i).ToString()).GetComponent(typeof(SpriteText))).Text = string.Empty;
			}
			// Preview textures are loaded from the packed menu bundle only on a new page, picked
			// through cupTrackArt by absolute track number, so redraws of the same page skip the
			// loads.
			if (newPage)
			{
				(cupGUIPanels[i]).gameObject.active = true;
				(cupGUIPanels[i]).guiTexture.texture = PackedManager.LoadTexture(PackedManager.bundleGroups.MP_MENU_TRACK_PRELOADS, (GameManager.cupTrackArt[Mathf.Abs((GameManager.cupTrack[GameManager.cupCurrentChampionship])[(int) cupRace])]));
			}
			i++;
		}
		// The prize overlay and the panels' shared parent are switched on after all four slots are
		// filled.
		cupPrizeOverlay.SetActiveRecursively(true);
		Debug.Log(new StringBuilder().Append("Set Prizes to true: ").Append(cupPrizeOverlay.name).ToString());
		cupGUIPanels[0].transform.parent.gameObject.active = true;
		// Forces a garbage collection after the texture loads and string building, before input is
		// released.
		GC.Collect();
		isBusy = false;
	}

	/// <summary>
	/// Delayed wrapper that calls UpdateCupDisplay after the given number of seconds.
	/// </summary>
	public IEnumerator UpdateCupDisplay(float delay, bool needsButtons, bool newPage)
	{
		yield return new WaitForSeconds(delay);
		UpdateCupDisplay(needsButtons, newPage);
	}

	/// <summary>
	/// Coroutine that shows the old cash and waits a second before adding the winnings. The new
	/// amount is shown and saved, then it waits another second before releasing isBusy. The amount
	/// added is the winnings times the multiplier, rounded: cash 5000 with winnings 1200 and
	/// multiplier 1.5 ends at 6800.
	/// </summary>
	public IEnumerator AddCupWinnings()
	{
		isBusy = true;
		winningsTextContainer.SetActiveRecursively(true);
		SpriteText cashDisplay = (SpriteText) GameObject.Find("Text_Winnings").GetComponent(typeof(SpriteText));
		cashDisplay.Text = new StringBuilder().Append("$").Append(GameManager.careerCash).ToString();
		yield return new WaitForSeconds(1f);
		beep(soundMoney);
		MonoBehaviour.print(new StringBuilder().Append(new StringBuilder().Append(new StringBuilder().Append("current cash: $").Append(GameManager.careerCash).ToString()).Append("   winnings: $").ToString()).Append(Mathf.RoundToInt(GameManager.cupRaceWinnings * GameManager.cupRaceWinningsMultiplier)).ToString());
		GameManager.careerCash = GameManager.careerCash + Mathf.RoundToInt(GameManager.cupRaceWinnings * GameManager.cupRaceWinningsMultiplier);
		// Winnings and pickup cash are zeroed after being added, so a second run of this coroutine
		// adds nothing.
		GameManager.cupRaceWinnings = 0;
		GameManager.cupPickupCash = 0;
		cashDisplay.Text = new StringBuilder().Append("$").Append(GameManager.careerCash).ToString();
		MonoBehaviour.print(new StringBuilder().Append(new StringBuilder().Append(new StringBuilder().Append("current cash now: $").Append(GameManager.careerCash).ToString()).Append("   winnings now: $").ToString()).Append(GameManager.cupRaceWinnings).ToString());
		// The new total is stored under "careerCash" through CryptoManager's SetInt delegate
		// rather than through plain prefs.
		CryptoManager.SetInt.Invoke("careerCash", GameManager.careerCash);
		yield return new WaitForSeconds(1f);
		isBusy = false;
	}

	/// <summary>
	/// Plays the unlock effect for one race index and marks it unlocked. Races whose progress is
	/// already above zero return at once.
	/// </summary>
	public IEnumerator UnlockCupRace(int cupRace)
	{
		MonoBehaviour.print(new StringBuilder().Append(new StringBuilder().Append("UnlockCupRace(").Append(cupRace).Append(")").ToString()).ToString());
		if ((((GameManager.cupRaceProgress[GameManager.cupCurrentChampionship])[cupRace] > 0)))
		{
			yield break;
		}
		// Slot position within the page: race 6 gives slot 2, column 0 and row 1, so the bursts go
		// to x 6.72 and y -3.22.
		int pageSlot = cupRace % 4;
		int column = pageSlot % 2;
		int row = pageSlot / 2;
		float xpos = 0;
		float ypos = 0;
		float zpos = 0;
		if ((column == 0))
		{
			xpos = 6.72f;
		}
		else
		{
			xpos = -6.724f;
		}
		if ((row == 0))
		{
			ypos = 3.62f;
		}
		else
		{
			ypos = -3.22f;
		}
		zpos = 2;
		particleEmitter_LockShatterBurst.transform.localPosition = new Vector3(xpos, ypos, zpos);
		particleEmitter_TrackRevealBurst.transform.localPosition = new Vector3(xpos, ypos, zpos);
		// The screen jumps to the page holding the race; preview textures reload only if that page
		// differs from the one shown.
		int prevCupPage = GameManager.currentlySelectedCupPage;
		GameManager.currentlySelectedCupPage = cupRace / 4;
		(GameManager.cupRaceProgress[GameManager.cupCurrentChampionship])[cupRace] = 9;
		if ((GameManager.currentlySelectedCupPage != prevCupPage))
		{
			UpdateCupDisplay(false, true);
		}
		else
		{
			UpdateCupDisplay(false, false);
		}
		// Waits one frame after the redraw before emitting the particle bursts.
		yield return null;
		particleEmitter_LockShatterBurst.Emit();
		particleEmitter_TrackRevealBurst.Emit();
		beep(soundBrokenGlass);
		// The quick-race lock table is indexed by absolute track number minus one, so track 1 maps
		// to entry 0.
		GameManager.quickraceTrackLocked[Mathf.Abs((GameManager.cupTrack[GameManager.cupCurrentChampionship])[cupRace]) - 1] = false;
	}

	/// <summary>
	/// Clears the secret-unlock flag and beeps.
	/// </summary>
	public void endUnlockSecretCar()
	{
		inSecretUnlock = false;
		beep();
	}

	public void ShowCareerCompleteMessage(int lol)
	{
	}

	/// <summary>
	/// Starts loading a fixed level number through loadLevel and stores Credits = 1 in PlayerPrefs.
	/// </summary>
	public void ShowCredits()
	{
		StartCoroutine_Auto(loadLevel(-1337));
		PlayerPrefs.SetInt("Credits", 1);
	}

	/// <summary>
	/// Ignored while busy. The check reads as (!active) == true, so the multiplayer menu object is
	/// switched on only if it is off. The method then hides the other panels, dismisses the
	/// multiplayer panel, brings in the join panel after 0.1 s, and shows paint, ready and car
	/// buttons with edit hidden.
	/// </summary>
	public void openJoinPanel()
	{
		bool active = true;
		if (isBusy)
		{
			return;
		}
		else
		{
			if ((!multiplayerMenuObject.active == active))
			{
				multiplayerMenuObject.active = true;
			}
			else
			{
				
			}
			beep();
			hideSearchingPanel();
			hideHostedGamePanel();
			hideOnlineFeedbackPanel();
			multiplayerPanel.Invoke("Dismiss", (float) 0);
			joinPanel.Invoke("BringIn", 0.1f);
			(mpJoinPaintButton).gameObject.active = true;
			(mpJoinReadyButton).gameObject.active = true;
			(mpJoinEditButton).gameObject.active = false;
			(mpJoinCarButton).gameObject.active = true;
		}
	}

	/// <summary>
	/// Has no isBusy guard. It shows the MultiplayerMenu object if found, resets paint, and starts
	/// on track 1 with car 0 shown. It then enters edit mode through setHostEdit, which has its own
	/// isBusy check, and applies the race settings currently held by multiplayerGUILogic.
	/// </summary>
	public void openHostPanel()
	{
		GameObject multiplayerMenu = GameObject.Find("MultiplayerMenu");
		if ((multiplayerMenu != null))
		{
			multiplayerMenu.active = true;
		}
		else
		{
			Debug.Log("WARNING: The MultiplayerMenu was nto accenot accessable");
		}
		resetPaint();

		MonoBehaviour.print("openHostPanel()");
		hideSearchingPanel();
		hideHostedGamePanel();
		hideOnlineFeedbackPanel();
		hideOnlinePanel();
		// Track 1 is the start value; the track arrows also never select index 0.
		currentMpTrack = 1;
		UpdateMPTrackNameLabel();
		StartCoroutine_Auto(timedActive(mpHostReadyButton.gameObject, true, 0.2f));
		hideHostedGamePanel();
		StartCoroutine_Auto(timedActive(mpHostWaitingButton.gameObject, true, 0.2f));
		multiplayerPanel.Invoke("Dismiss", (float) 0);
		hostPanel.Invoke("BringIn", (float) 0);
		inLobby = true;
		mpCamera.active = true;
		currentQuickCar = 0;
		StartCoroutine_Auto(timedActiveRecursively(quickRaceCars[currentQuickCar], true, (float) 0));
		setHostEdit();
		StartCoroutine_Auto(SetRaceSettings(multiplayerGUILogic._raceSettingsTrack, multiplayerGUILogic._raceSettingsNumLaps, multiplayerGUILogic._raceSettingsDifficulty));
	}

	/// <summary>
	/// When not busy, hides all lobby cars and buttons, leaves the lobby and resets the car to 0.
	/// It then closes the network session and swaps the multiplayer and host panels for the login
	/// panel.
	/// </summary>
	public void closeHostPanel()
	{
		if ((!isBusy))
		{
			beep();
			int i = 0;
			while (i < quickRaceCars.Length)
			{
				(quickRaceCars[i]).SetActiveRecursively(false);
				i++;
			}
			mpCamera.active = false;
			(mpHostWaitingButton).gameObject.active = false;
			(mpHostStartButton).gameObject.active = false;
			(mpHostUpgradesLabel).gameObject.active = false;
			(mpHostLapsLabel).gameObject.active = false;
			(mpHostReadyButton).gameObject.active = false;
			hideMPText();
			(mpHostPaintLabel).gameObject.active = false;
			(mpHostEditButton).gameObject.active = false;
			inLobby = false;
			currentQuickCar = 0;
			NetService.CloseSession();
			multiplayerPanel.Invoke("Dismiss", (float) 0);
			hostPanel.Invoke("Dismiss", (float) 0);
			loginPanel.Invoke("BringIn", 0.1f);
			droidTrack = 4;
		}
		else
		{
			
		}
	}

	/// <summary>
	/// When not busy, locks the GUI for 0.4 s, closes the session and returns from the join panel
	/// to the searching and multiplayer panels, hiding the join buttons.
	/// </summary>
	public void closeJoinPanel()
	{
		if ((!isBusy))
		{
			StartCoroutine_Auto(lockGui(0.4f));
			beep();
			NetService.CloseSession();
			showSearchingPanel();
			multiplayerPanel.Invoke("BringIn", 0.1f);
			joinPanel.Invoke("Dismiss", (float) 0);
			(mpJoinPaintButton).gameObject.active = false;
			(mpJoinReadyButton).gameObject.active = false;
			(mpJoinEditButton).gameObject.active = false;
			(mpJoinCarButton).gameObject.active = false;
		}
		else
		{
			
		};
	}

	/// <summary>
	/// Fills one lobby row with name, car display name, "Skin N" and READY or Waiting.... Calls
	/// made outside the lobby are dropped.
	/// </summary>
	public void SetMPEntry(int entryNum, string playerName, int playerCarType, int playerCarSkin, bool playerIsReady, bool playerIsLocal)
	{
		string readyText = "Waiting...";
		if (playerIsReady)
		{
			readyText = "READY";
		}
		else
		{
			
		}
		if (inLobby)
		{
			setMPText(entryNum, playerName, GameManager.carDisplayName[playerCarType], new StringBuilder().Append("Skin ").Append(playerCarSkin).ToString(), readyText, false);
		}
		else
		{
			
		};
	}

	public void ClearMPEntry(int entryNum)
	{
		hideMPText(entryNum);
	}

	/// <summary>
	/// Outside the lobby both host buttons are hidden; inside, exactly one shows: Start when
	/// everyone is ready, Waiting otherwise.
	/// </summary>
	public void ChangeAllReadyStatus(bool isEveryoneReady)
	{
		if (!inLobby)
		{
			(mpHostWaitingButton).gameObject.active = false;
			(mpHostStartButton).gameObject.active = false;
		}
		else
		{
			(mpHostWaitingButton).gameObject.active = (!isEveryoneReady);
			(mpHostStartButton).gameObject.active = isEveryoneReady;
		}
	}

	/// <summary>
	/// Maps laps to button states: 1 to 0, 3 to 1, 5 to 2 and 10000 to 3; any other count leaves
	/// state 0. Difficulty is used directly as the upgrades state. The server updates its editable
	/// buttons, clients update their read-only labels, and a state is set only when it differs.
	/// </summary>
	public IEnumerator SetRaceSettings(int raceSettingsTrack, int raceSettingsNumLaps, int raceSettingsDifficulty)
	{
		currentMpTrack = raceSettingsTrack;
		UpdateMPTrackNameLabel();
		int lapsButtonState = 0;
		int numLaps = raceSettingsNumLaps;
		if ((numLaps == 1))
		{
			lapsButtonState = 0;
		}
		else
		{
			if ((numLaps == 3))
			{
				lapsButtonState = 1;
			}
			else
			{
				if ((numLaps == 5))
				{
					lapsButtonState = 2;
				}
				else
				{
					if ((numLaps == 10000))
					{
						lapsButtonState = 3;
					}
					else
					{
						
					}
				}
			}
		}
		// Server status is read before the zero-second wait; the button updates run after it
		// resumes.
		bool isServer = (NetService.netID == NetService.serverNetID);
		yield return new WaitForSeconds((float) 0);
		if (isServer)
		{
			if ((mpHostLapsButton.StateNum != lapsButtonState))
			{
				mpHostLapsButton.SetToggleState(lapsButtonState, false);
			}
			else
			{
				
			}
			if ((mpUpgradesButton.StateNum != raceSettingsDifficulty))
			{
				mpUpgradesButton.SetToggleState(raceSettingsDifficulty, false);
			}
			else
			{
				
			}
		}
		else
		{
			if ((mpHostLapsLabel.StateNum != lapsButtonState))
			{
				mpHostLapsLabel.SetToggleState(lapsButtonState, false);
			}
			else
			{
				
			}
			if ((mpHostUpgradesLabel.StateNum != raceSettingsDifficulty))
			{
				mpHostUpgradesLabel.SetToggleState(raceSettingsDifficulty, false);
			}
			else
			{
				
			}
		}
	}

	/// <summary>
	/// Inverse of the laps mapping in SetRaceSettings: state 2 sends 5 laps, and an unknown state
	/// sends 1. Track and the upgrades state go along unchanged.
	/// </summary>
	public void SendRaceSettingsToLogic()
	{
		int lapsVal = 1;
		int lapsState = mpHostLapsButton.StateNum;
		if ((lapsState == 0))
		{
			lapsVal = 1;
		}
		else
		{
			if ((lapsState == 1))
			{
				lapsVal = 3;
			}
			else
			{
				if ((lapsState == 2))
				{
					lapsVal = 5;
				}
				else
				{
					if ((lapsState == 3))
					{
						lapsVal = 10000;
					}
					else
					{
						
					}
				}
			}
		}
		multiplayerGUILogic.SetRaceSettings(currentMpTrack, lapsVal, mpUpgradesButton.StateNum);
	}

	public void UpdateMPTrackNameLabel()
	{
		mpTrackNameLabel.Text = (GameManager.levelDisplayName[currentMpTrack]);
	}

	/// <summary>
	/// Moves one track left, wrapping from 1 to the last index, e.g. with 10 names 1 becomes 9.
	/// Index 0 is skipped, then the new settings are sent.
	/// </summary>
	public void mpTrackChangeLeft()
	{
		if ((!isBusy))
		{
			beep();
			currentMpTrack--;
			if ((currentMpTrack < 1))
			{
				currentMpTrack = GameManager.levelDisplayName.Length - 1;
			}
			else
			{
				
			}
			UpdateMPTrackNameLabel();
			SendRaceSettingsToLogic();
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Moves one track right, wrapping past the last index back to 1, then sends the settings.
	/// </summary>
	public void mpTrackChangeRight()
	{
		if ((!isBusy))
		{
			beep();
			currentMpTrack++;
			if ((currentMpTrack >= GameManager.levelDisplayName.Length))
			{
				currentMpTrack = 1;
			}
			else
			{
				
			}
			UpdateMPTrackNameLabel();
			SendRaceSettingsToLogic();
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// When not busy, beeps and sends the current button states to the multiplayer logic.
	/// </summary>
	public void toggleMpUpgrades()
	{
		if ((!isBusy))
		{
			beep();
			SendRaceSettingsToLogic();
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// When not busy, beeps and sends the current laps and upgrades states to the multiplayer
	/// logic.
	/// </summary>
	public void toggleMpLaps()
	{
		if ((!isBusy))
		{
			beep();
			SendRaceSettingsToLogic();
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// When not busy, plays the paint sound and reapplies the material for the current car.
	/// </summary>
	public void toggleMpCarSkin()
	{
		if ((!isBusy))
		{
			beep(soundPaint);
			changeQuickCarMaterial(currentQuickCar);
		}
		else
		{
			
		}
	}

	/// <summary>
	/// Car indices above 17 are moved off by stepping to the next allowed car through
	/// toggleMpCarModel.
	/// </summary>
	public void switchFromSuperCar()
	{
		if ((currentQuickCar > 17))
		{
			toggleMpCarModel();
		}
		else
		{
			
		}
	}

	/// <summary>
	/// Steps to the next unlocked car. All cars are allowed when minClientVersion, parsed with
	/// invariant culture, is above 1.5; otherwise only 0 to 17 are.
	/// </summary>
	public void toggleMpCarModel()
	{
		if ((!isBusy))
		{
			beep();
			currentQuickCar++;
			int MAX_CAR_NUM;
			if ((float.Parse(GameManager.minClientVersion, System.Globalization.CultureInfo.InvariantCulture) > 1.5f))
			{
				MAX_CAR_NUM = (quickRaceCars.Length - 1);
			}
			else
			{
				MAX_CAR_NUM = 17;
			}
			if ((currentQuickCar > MAX_CAR_NUM))
			{
				currentQuickCar = 0;
			}
			else
			{
				
			}
			// Skips cars whose "<name>_unlocked" entry is not 1. Running past the cap wraps to 0
			// and stops, so car 0 is taken unchecked; for example, from car 2 with 3 and 4 locked
			// the result is 5.
			while ((!RuntimeServices.EqualityOperator(cachedCarUnlocks[new StringBuilder().Append(GameManager.carDisplayName[currentQuickCar]).Append("_unlocked").ToString()], 1)))
			{
				currentQuickCar++;
				if ((currentQuickCar > MAX_CAR_NUM))
				{
					currentQuickCar = 0;
					break;
				}
				else
				{
					
				}
			}
			// Every car model except the chosen one is deactivated; confirmCurrent runs 0.1 s
			// later.
			int i = 0;
			while (i < quickRaceCars.Length)
			{
				if ((i != currentQuickCar))
				{
					(quickRaceCars[i]).SetActiveRecursively(false);
				}
				else
				{
					
				}
				i++;
			}
			Invoke("confirmCurrent", 0.1f);
			multiplayerGUILogic.SetLocalCarType(currentQuickCar);
			// Switching cars resets the skin to 1 in the texture and prefs, while the multiplayer
			// logic is given the zero-based value 0.
			int carSkin = 1;
			(carMaterials[currentQuickCar]).mainTexture = (Texture2D) Resources.Load(new StringBuilder().Append(new StringBuilder().Append(new StringBuilder().Append(string.Empty).Append(carResourceName[currentQuickCar]).ToString()).Append("_Skin_").ToString()).Append(carSkin).ToString(), typeof(Texture2D));
			PlayerPrefs.SetInt(new StringBuilder().Append(new StringBuilder().Append("car_").Append(currentQuickCar).ToString()).Append("_presentSkin").ToString(), carSkin);
			multiplayerGUILogic.SetLocalCarSkin(carSkin - 1);
			changeQuickCarMaterial(currentQuickCar);
		}
	}

	/// <summary>
	/// When not busy, only beeps.
	/// </summary>
	public void beginHostedGame()
	{
		if ((!isBusy))
		{
			beep();
		}
		else
		{
			return;
		}
	}

	public void joinMPGame1()
	{
	}

	public void joinMPGame2()
	{
	}

	public void joinMPGame3()
	{
	}

	/// <summary>
	/// Edit mode. The server gets the track arrows and the laps and upgrades buttons, while clients
	/// get the read-only labels. Ready and paint are shown, edit is hidden, and the car button is
	/// switched on immediately. The player is marked not ready.
	/// </summary>
	public void setHostEdit()
	{
		if ((!isBusy))
		{
			beep();
			bool iAmServer = NetService.netID == NetService.serverNetID;
			StartCoroutine_Auto(timedActive(mpHostLeftButton.gameObject, iAmServer, (float) 0));
			StartCoroutine_Auto(timedActive(mpHostRightButton.gameObject, iAmServer, (float) 0));
			StartCoroutine_Auto(timedActive(mpHostReadyButton.gameObject, true, (float) 0));
			StartCoroutine_Auto(timedActive(mpHostEditButton.gameObject, false, (float) 0));
			StartCoroutine_Auto(timedActive(mpHostUpgradesButton.gameObject, iAmServer, (float) 0));
			StartCoroutine_Auto(timedActive(mpHostUpgradesLabel.gameObject, (!iAmServer), (float) 0));
			StartCoroutine_Auto(timedActive(mpHostLapsButton.gameObject, iAmServer, (float) 0));
			StartCoroutine_Auto(timedActive(mpHostLapsLabel.gameObject, (!iAmServer), (float) 0));
			StartCoroutine_Auto(timedActive(mpHostPaintButton.gameObject, true, (float) 0));
			StartCoroutine_Auto(timedActive(mpHostPaintLabel.gameObject, false, (float) 0));
			mpHostCarButton.gameObject.active = true;
			multiplayerGUILogic.SetReady(false);
		}
	}

	/// <summary>
	/// Ready mode, the inverse of setHostReady's edit layout. The server copies its button states
	/// onto the labels so its read-only view matches, then the player is marked ready.
	/// </summary>
	public void setHostReady()
	{
		if ((!isBusy))
		{
			beep();
			(mpHostLeftButton).gameObject.active = false;
			(mpHostRightButton).gameObject.active = false;
			(mpHostCarButton).gameObject.active = false;
			(mpHostReadyButton).gameObject.active = false;
			(mpHostEditButton).gameObject.active = true;
			(mpHostUpgradesButton).gameObject.active = false;
			(mpHostUpgradesLabel).gameObject.active = true;
			(mpHostLapsButton).gameObject.active = false;
			(mpHostLapsLabel).gameObject.active = true;
			(mpHostPaintButton).gameObject.active = false;
			(mpHostPaintLabel).gameObject.active = true;
			if ((NetService.netID == NetService.serverNetID))
			{
				mpHostUpgradesLabel.SetToggleState(mpHostUpgradesButton.StateNum, false);
				mpHostLapsLabel.SetToggleState(mpHostLapsButton.StateNum, false);
			}
			else
			{
				
			}
			multiplayerGUILogic.SetReady(true);
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// When not busy, only beeps.
	/// </summary>
	public void changeHostPaint()
	{
		if ((!isBusy))
		{
			beep();
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Beeps, unloads unused assets and clears isBusy without checking it first.
	/// </summary>
	public void killTutorial()
	{
		beep();
		Resources.UnloadUnusedAssets();
		isBusy = false;
	}
}
