// What every test starts from: a fresh stand-in engine, preferences in a folder of the test's own, the
// game's log collected, and the example's host to boot the game and press its buttons.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly List<string> log = new List<string>();

	protected GameTest()
	{
		Engine.Reset();
		Engine.PrefsFolder = prefs;
		Engine.Log = log.Add;
		BillingService.TestAnswerPaid(false); // the store answers unpaid and has sold nothing, unless a test says so
		BillingService.TestForgetPurchases();
	}

	// The game as a player starts it: boot scene, then the main menu.
	protected void Boot()
	{
		Engine.Reset();
		Host.Boot();
	}

	protected void Press(string command)
	{
		Host.Command(command);
	}

	protected bool Logged(string text)
	{
		return log.Exists(line => line.Contains(text));
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(prefs)) Directory.Delete(prefs, true);
	}
}
