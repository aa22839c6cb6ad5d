/*
 * Handles Escape, which Unity also raises for the Android back button, on the menu screens. The
 * key is routed through MenuLogic.droidTrack, an integer code for the current screen, to the
 * matching MenuLogic close or leave call. Start picks the starting code from which track objects
 * are active and enables input about 1.5 seconds in. allowControl debounces the exit dialog and
 * two of the codes, and an active store panel swallows every press.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class AndroidBack : MonoBehaviour
{
	public GameObject menuLogicPrefab;

	public MenuLogic script;

	public bool allowControl;

	public GameObject ObjectTrack;

	public GameObject ObjectTrackCareer;

	private GameObject UIManager;

	public UIBistateInteractivePanel confirmExit;

	/// <summary>
	/// While true, Update returns before any input handling; AllowButton clears it one second after
	/// Start's half-second wait.
	/// </summary>
	private bool disableStart;

	public GameObject storeActive;

	public AndroidBack()
	{
		disableStart = true;
	}

	public virtual void Awake()
	{
		menuLogicPrefab = GameObject.Find("MenuLogic");
		allowControl = true;
		disableStart = true;
		// Code 0 is the state in which Escape toggles the exit confirmation.
		script.droidTrack = 0;
	}

	public virtual System.Collections.IEnumerator Start()
	{
		bool isTrueMainMenu = true;
		UIManager = GameObject.Find("/UI-Manager");
		yield return null;
		// Checked one frame after Start begins: an active ObjectTrack selects code 2, and after
		// 0.5 s an active ObjectTrackCareer selects 9, overriding 2 if both are active.
		if (ObjectTrack.active == isTrueMainMenu)
		{
			script.droidTrack = 2;
		}
		yield return new WaitForSeconds(0.5f);
		if (ObjectTrackCareer.active == isTrueMainMenu)
		{
			script.droidTrack = 9;
		}
		Invoke("AllowButton", 1);
	}

	public virtual void AllowButton()
	{
		disableStart = false;
		Debug.Log("I changed");
	}

	public virtual void Update()
	{
		bool flag = true;
		float triggerLeft = Input.GetAxis("triggerleft");
		float triggerRight = Input.GetAxis("triggerright");
		if (disableStart)
		{
			return;
		}
		// Handles the press only when UI-Manager is active, no secret unlock is in progress,
		// Escape was released this frame and MenuLogic is not busy.
		if (UIManager.active && !script.inSecretUnlock && Input.GetKeyUp(KeyCode.Escape) && MenuLogic.isBusy != flag)
		{
			if (storeActive.active == flag)
			{
				return;
			}
			int droidTrack = script.droidTrack;
			// Codes 0 through 11 each map to one MenuLogic action; any other value does nothing.
			if (droidTrack == 0)
			{
				// The repeated droidTrack test is always true here, so allowControl alone decides:
				// one press brings the dialog in after 0.2 s and the next dismisses it.
				if (script.droidTrack == 0 && allowControl)
				{
					confirmExit.Invoke("BringIn", 0.2f);
					allowControl = false;
				}
				else
				{
					confirmExit.Invoke("Dismiss", 0);
					allowControl = true;
				}
			}
			else if (droidTrack == 1)
			{
				if (allowControl)
				{
					// Locks input for 0.7 s through allowControlStart, so repeated presses inside
					// that window are ignored.
					script.leaveQuickRace();
					allowControl = false;
					Invoke("allowControlStart", 0.7f);
				}
			}
			else if (droidTrack == 2)
			{
				if (allowControl)
				{
					script.GoToQuickRaceCarSelect();
					allowControl = false;
					Invoke("allowControlStart", 0.7f);
				}
			}
			else if (droidTrack == 3)
			{
				script.leaveOptions();
			}
			else if (droidTrack == 4)
			{
				script.leaveMPLogin();
			}
			else if (droidTrack == 5)
			{
				script.leaveJoinPanel();
			}
			else if (droidTrack == 6)
			{
				script.closeHostPanel();
			}
			else if (droidTrack == 7)
			{
				// Code 7 first closes an open sponsorship when there is a return target, then
				// leaves career either way.
				if (script.sponsorReturn != string.Empty)
				{
					script.CloseSponsorship();
				}
				script.leaveCareer();
			}
			else if (droidTrack == 8)
			{
				// Code 8 closes the sponsorship when it returns to garage or cupselect; only
				// otherwise does it leave the garage.
				if (script.sponsorReturn == "garage")
				{
					script.CloseSponsorship();
				}
				else if (script.sponsorReturn == "cupselect")
				{
					script.CloseSponsorship();
				}
				else
				{
					script.leaveGarage();
				}
			}
			else if (droidTrack == 9)
			{
				if (script.sponsorReturn == "cup")
				{
					script.CloseSponsorship();
				}
				script.leaveCups();
			}
			else if (droidTrack == 10)
			{
				script.cancelCareerPurchase();
			}
			else if (droidTrack == 11)
			{
				script.closeCarSuggestion();
			}
		}
		else
		{
			if (storeActive.active == flag)
			{
				return;
			}
			// Reached when the main guard fails, for example when UI-Manager is inactive; code 10
			// then closes the sponsorship on Escape instead of cancelling the purchase.
			if (script.droidTrack == 10 && Input.GetKeyUp(KeyCode.Escape) && !MenuLogic.isBusy)
			{
				script.CloseSponsorship();
			}
		}
	}

	public virtual void allowControlStart()
	{
		allowControl = true;
	}

	public virtual void Main()
	{
		// Fetches MenuLogic from the object that Awake found by name.
		script = menuLogicPrefab.GetComponent(typeof(MenuLogic)) as MenuLogic;
	}
}
