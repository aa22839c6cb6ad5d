/*
 * Shows a one-time reward sequence the first time a car is unlocked from a cup, and sets up the
 * multiplayer lobby controls from incoming race settings. The unlock coroutine marks the car as
 * unlocked, swaps the menu GUI for an unlock camera and a driving preview car, and then waits. It
 * restores the menu only after something outside this file sets inSecretUnlock back to false. The
 * multiplayer coroutine turns a lap count into a toggle index and updates either the host's
 * buttons or a guest's read-only labels.
 */
using UnityEngine;
using System.Collections;

public partial class MenuLogic : MonoBehaviour {
	
	IEnumerator cupUnlockPopup (int carNumber) {
		
		// Any later call for the same car does nothing. The key is written as 1 before the first
		// yield, so a second start of this coroutine during the wait also skips the body.
		if (CryptoManager.GetInt(GameManager.carDisplayName[carNumber] + "_unlocked") != 1) {
			// Interrupts
			inSecretUnlock = true;
			cupSelectGUI.gameObject.active = false;
			CryptoManager.SetInt(GameManager.carDisplayName[carNumber] + "_unlocked", 1);
			// Mirrors the stored value in cachedCarUnlocks under the same key, so both sources
			// agree straight away.
			cachedCarUnlocks[GameManager.carDisplayName[carNumber] + "_unlocked"] = 1;
			
			// Set up the camera and center the view
			float previousFOV;
			// The field of view is saved here and put back after the wait, so the close-up value
			// does not stay in the menu.
			previousFOV = Camera.main.fieldOfView;
			Camera.main.fieldOfView = 37.9018f;
			
			// Car 12 also shows the end-of-game text, which is hidden again in the restore steps.
			if (carNumber == 12) endOfGameText.SetActiveRecursively(true);
			
			guiCam.active = false;
			unlockCam.SetActiveRecursively(true);
			int i = 0;
			// Each cup panel is hidden on its own, but the restore re-enables their shared parent
			// recursively instead.
			for (i=0; i<cupGUIPanels.Length; i++) cupGUIPanels[i].active = false;
			cupPrizeOverlay.SetActiveRecursively(false);
			
			// Car 11 gets a fixed message. Every other index builds one from its display name, so
			// a name "X" gives "You have unlocked the X Car!".
			if (carNumber != 11) unlockSecretText.Text = "You have unlocked the " + GameManager.carDisplayName[carNumber] + " Car!";
			else unlockSecretText.Text = "You have unlocked Santa's Sleigh!";
			
			print("Attempting to unlock GameCenter achievement 'Juicy'...");
			// Cars 4 and 12 first check a P31Prefs flag so they do not repeat the unlock call. Car
			// 11 calls UnlockAchievement without that check.
			if (carNumber == 4 && P31Prefs.GetInt("achievmentUnlocked_Juicy") != 1) SocialKit.UnlockAchievement("Juicy");
			if (carNumber == 11) SocialKit.UnlockAchievement("HoHoHo");
			if (carNumber == 12 && P31Prefs.GetInt("achievmentUnlocked_MiniMotorChampion") != 1) SocialKit.UnlockAchievement("MiniMotorChampion");
			
			// The one-second pause lets the camera and GUI switch show before the paint is
			// restored and the sting plays.
			yield return new WaitForSeconds(1.0f);
			
			restorePaint();

			// AND PLAY THE STING!
			if(carNumber == 4)beep(soundFruitNinjaUnlock);
			else beep(soundFirstPlace);
			
			// Launch quick Race Car
			quickRaceCars[carNumber].SetActiveRecursively(true);
			quickRaceCamera.active = true;

			// Yields one frame at a time until inSecretUnlock is false.
			while (inSecretUnlock) {
				yield return null;
			}

			// Deactivates every preview car, not just the one shown, so no preview stays active
			// afterwards.
			for (i=0; i<quickRaceCars.Length; i++) quickRaceCars[i].SetActiveRecursively(false);

			cupGUIPanels[0].transform.parent.gameObject.SetActiveRecursively(true);
			guiCam.active = true;
			unlockCam.SetActiveRecursively(false);
			cupPrizeOverlay.SetActiveRecursively(true);
			quickRaceCamera.active = false;
			cupSelectGUI.gameObject.active = true;
			
			Camera.main.fieldOfView = previousFOV;
			endOfGameText.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Sets the multiplayer track from the race settings and syncs the lap and upgrade toggles with
	/// them. raceSettingsDifficulty is used directly as a toggle index.
	/// </summary>
	private IEnumerator EnableMpGui (int raceSettingsTrack, int raceSettingsNumLaps, int raceSettingsDifficulty) {
		currentMpTrack = raceSettingsTrack;
		UpdateMPTrackNameLabel();
		
		int numLapsState = 0;
		
		// Lap counts 1, 3, 5 and 10000 map to states 0 to 3. Any other count falls through and
		// keeps state 0, the same as one lap.
		switch (raceSettingsNumLaps) {
			case 1:
				numLapsState = 0;
				break;
			case 3:
				numLapsState = 1;
				break;
			case 5:
				numLapsState = 2;
				break;
			case 10000:
				numLapsState = 3;
				break;
		}
		
		// This client counts as host when its net ID equals the server's net ID.
		bool isHost = (NetService.netID == NetService.serverNetID) ;
		
		// A zero-second wait still defers the toggle updates to a later frame.
		yield return new WaitForSeconds(0.0f);
		
		if (isHost) {
			// The host's buttons and a guest's labels are set only when their state differs from
			// the target.
			if (mpHostLapsButton.StateNum != numLapsState) mpHostLapsButton.SetToggleState(numLapsState, false);
			if (mpUpgradesButton.StateNum != raceSettingsDifficulty) mpUpgradesButton.SetToggleState(raceSettingsDifficulty, false);			
		} else {
			if (mpHostLapsLabel.StateNum != numLapsState) mpHostLapsLabel.SetToggleState(numLapsState, false);
			if (mpHostUpgradesLabel.StateNum != raceSettingsDifficulty) mpHostUpgradesLabel.SetToggleState(raceSettingsDifficulty, false);
		}
	}
}
