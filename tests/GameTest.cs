// What every test starts from: a fresh stand-in engine, preferences in a folder of the test's own, the
// game's log collected, and the example's host to boot the game and press its buttons.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time, by the assembly attribute: the engine, the store and the network
/// session are static and shared by every test.
/// </summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A new folder name per test, 32 hex digits with no dashes, so preferences never carry over
	/// between tests; Dispose deletes it.
	/// </summary>
	protected readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly List<string> log = new List<string>();

	protected GameTest()
	{
		// Reset first, then point the engine at this test's folder and log.
		Engine.Reset();
		Engine.PrefsFolder = prefs;
		Engine.Log = log.Add;
		BillingService.TestAnswerPaid(false); // the store answers unpaid and has sold nothing, unless a test says so
		BillingService.TestForgetPurchases();
		// what a new run of the game starts from: Engine.Reset forgets objects without OnDisable, so the handlers
		// an earlier test's scripts attached to NetService's static events go; no session, no race left paused
		foreach (FieldInfo e in typeof(NetService).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
			e.SetValue(null, null);
		NetService.CloseSession();
		GlobalEventController.isGamePaused = GameManager.game_IsPaused = false;
	}

	// The game as a player starts it: boot scene, then the main menu.
	protected void Boot()
	{
		// Reset again, so the boot starts from an empty scene even if the test made objects before
		// it.
		Engine.Reset();
		Host.Boot();
	}

	protected void Press(string command)
	{
		Host.Command(command);
	}

	// The race's logic and the cars in it, as the track level holds them.
	protected static Base_GameLogic_NEW Game { get { return GameObject.Find("/GameLogic").GetComponent<Base_GameLogic_NEW>(); } }
	/// <summary>
	/// The index is the slot in GameManager.MPplayer, which must already have its carObject.
	/// </summary>
	protected static CarBaseLogic Car(int car) { return GameManager.MPplayer[car].carObject.GetComponent<CarBaseLogic>(); }

	protected bool Logged(string text)
	{
		return log.Exists(line => line.Contains(text));
	}

	public void Dispose()
	{
		NetService.CloseSession();
		Engine.Reset();
		// The folder exists only once something was saved, hence the check; recursive, since the
		// game may write below it.
		if (Directory.Exists(prefs)) Directory.Delete(prefs, true);
	}
}
