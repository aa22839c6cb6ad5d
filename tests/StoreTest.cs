/*
 * Drives the store through menu buttons, with the billing service told to answer paid or not, and
 * checks the cash, unlocks and multipliers it stores.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTest : GameTest
{
	/// <summary>
	/// Reads the sponsorship panel's header text, where the store reports a failed transaction.
	/// </summary>
	static string Header { get { return GameObject.Find("/UI-Container/Panel-Sponsorship/LooseItems/header_text").GetComponent<SpriteText>().Text; } }

	[Fact]
	public void AnUnpaidPurchaseFailsAndTypedStoreAnswersChangeNothing()
	{
		Boot();
		// Snapshot of all prefs; after two failed buys none may have changed.
		var saved = PlayerPrefs.Entries();
		Press("Item1 SuccessProcess");   // the store's answers come from the billing service, never as typed buttons
		Press("Item8 UnlockCars");
		Press("Item3 Buy");
		Assert.Equal("Google Play Transaction Failed", Header);
		Press("wait 2");
		Assert.Equal("", Header);
		Assert.True(GameObject.Find("/UI-Manager").active);
		Press("Item10 Buy");
		Press("wait 2");
		// Each of the two unpaid purchases logs the failure once.
		Assert.Equal(2, log.Count(l => l == "Failed transaction process"));
		Assert.Equal(0, GameManager.careerCash);
		Assert.Equal(saved, PlayerPrefs.Entries());
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void ReviewAsksAndTheRatingRewardPays500()
	{
		Boot();
		// Counts rating requests before the press, so exactly one must be added.
		int asked = EtceteraBinding.reviewRequests.Count;
		Press("Review");
		Assert.Equal(asked + 1, EtceteraBinding.reviewRequests.Count);
		Press("RewardForRate");
		// The reward shows up in GameManager, in the stored value and on the winnings label as
		// "$500".
		Assert.Equal(500, GameManager.careerCash);
		Assert.Equal(500, CryptoManager.GetInt("careerCash"));
		Assert.Equal("$500", GameObject.Find("Text_Winnings").GetComponent<SpriteText>().Text);
	}

	[Fact]
	public void PaidProductsDoWhatSuccessProcessSays()
	{
		BillingService.TestAnswerPaid(true);
		Boot();
		int cash = 0;
		// Items 1 to 6 each add their amount to careerCash: after item 2 the total is 30000 +
		// 60000 = 90000.
		foreach (int i in Enumerable.Range(1, 6)) {
			Press("Item" + i + " Buy");
			cash += new[] { 30000, 60000, 100000, 200000, 500000, 1000000 }[i - 1];
			Assert.Equal(cash, CryptoManager.GetInt("careerCash"));
		}
		Press("Item7 Buy");
		Assert.Equal(2f, CryptoManager.GetFloat("cupRaceWinningsMultiplier"));
		Press("Item8 Buy");
		AssertCarsAndTracks(false);
		Press("Item9 Buy");
		AssertCarsAndTracks(true);

		// Wiping prefs and the billing service's remembered purchases starts a new player, whose
		// multiplier is back to 1.
		PlayerPrefs.DeleteAll(); // a new player buys all the things
		BillingService.TestForgetPurchases();
		Boot();
		Assert.Equal(1f, CryptoManager.GetFloat("cupRaceWinningsMultiplier"));
		Press("Item10 Buy");
		// Item 10 alone sets all three: the all-things flag, a multiplier of 2 and 100000 cash.
		Assert.Equal(1, CryptoManager.GetInt("ownsAllTheThings"));
		Assert.Equal(2f, CryptoManager.GetFloat("cupRaceWinningsMultiplier"));
		Assert.Equal(100000, CryptoManager.GetInt("careerCash"));
		AssertCarsAndTracks(true);
	}

	[Fact]
	public void ARestoreRestoresWhatWasBought()
	{
		BillingService.TestAnswerPaid(true);
		Boot();
		Press("Item8 Buy");
		Press("Item9 Buy");
		// Prefs are wiped while the billing service keeps the purchases, so the unlocks can only
		// come from a restore.
		PlayerPrefs.DeleteAll(); // the same player on a new device: the menu restores on start
		Boot();
		AssertCarsAndTracks(true);
		PlayerPrefs.DeleteAll(); // and the store's restore button restores again
		Press("Item11 Buy");
		AssertCarsAndTracks(true);
	}

	/// <summary>
	/// Every car with a price above zero must be unlocked, and when tracks is true the quick-race
	/// unlock is 1 and no quick-race track is still locked.
	/// </summary>
	static void AssertCarsAndTracks(bool tracks)
	{
		Assert.Equal(1, CryptoManager.GetInt("ownsCarUnlocks"));
		for (int i = 0; i < GameManager.carDisplayName.Length; i++)
			if (GameManager.carPurchasePrice[i] > 0) Assert.Equal(1, CryptoManager.GetInt(GameManager.carDisplayName[i] + "_unlocked"));
		Assert.Equal(tracks ? 1 : 0, CryptoManager.GetInt("Unlock_Quickrace"));
		if (tracks) Assert.DoesNotContain(true, GameManager.quickraceTrackLocked);
	}
}
