// Stand-in for the store's billing service (in-app purchases): written from the game's own PurchaseHandler,
// which initialises it with the store key, asks it to buy a product and to restore what was bought.
// It answers at once. It ANSWERS UNPAID: every purchase fails. Only a test's own call to
// BillingService.TestAnswerPaid(true) makes it answer paid; nothing in the game, the example or a setting does.
// Paid products are remembered (for this process) so that Restore() returns them.
using System.Collections.Generic;

public enum BillingAnswer { Paid, Failed, Cancelled }

public static class BillingService
{
	static string storeKey;
	static bool answerPaid;
	static readonly List<string> bought = new List<string>();

	public static bool IsInitialised { get { return storeKey != null; } }

	public static void Init(string storePublicKey)
	{
		storeKey = storePublicKey ?? "";
	}

	// Asks the store to charge for productId. Unpaid unless a test said otherwise.
	public static BillingAnswer Purchase(string productId)
	{
		if (!IsInitialised || string.IsNullOrEmpty(productId) || !answerPaid)
			return BillingAnswer.Failed;
		lock (bought)
			if (!bought.Contains(productId)) bought.Add(productId);
		return BillingAnswer.Paid;
	}

	// The products this store has been paid for, in the order they were bought.
	public static string[] Restore()
	{
		if (!IsInitialised) return new string[0];
		lock (bought) return bought.ToArray();
	}

	// FOR TESTS ONLY: makes the store answer paid (true) or unpaid again (false).
	public static void TestAnswerPaid(bool paid)
	{
		answerPaid = paid;
	}

	// FOR TESTS ONLY: forgets every product paid for, so a test starts with an empty restore.
	public static void TestForgetPurchases()
	{
		lock (bought) bought.Clear();
	}
}
