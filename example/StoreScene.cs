// The store's part of the main menu: the sponsorship panel with its purchase triggers (one a product, at
// "/UI-Container/Panel-Sponsorship/Scroll Menu/Mover/<item>" with its "toggle_buy" and "Price"), the header
// text they show the store's answer in, the "PurchaseHandler" restorer, "/UI-Manager" and the "Mid-Panel" with
// "Text_Winnings".
using System;
using UnityEngine;

public static partial class Scenes
{
	const string Sponsorship = "UI-Container/Panel-Sponsorship/";

	static void Store()
	{
		Blank.Path("UI-Manager", typeof(UIManager));
		GameObject mid = Blank.Path(Sponsorship + "Mid-Panel", typeof(StoreToggle));   // its store button, moved aside in builds without a store
		foreach (string n in new[] { "Text_WinningLabel", "PurchaseSponsor", "MoneyFocus" }) Blank.Object(n, mid.transform);
		Blank.Object("Text_Winnings", mid.transform, typeof(SpriteText));
		Blank.Path(Sponsorship + "LooseItems/header_text", typeof(SpriteText));
		int[] tiers = { 30000, 60000, 100000, 200000, 500000, 1000000 };
		for (int i = 0; i < tiers.Length; i++) Product("Item" + (i + 1), productType.tier1 + i, tiers[i]);
		Product("Item7", productType.doubleWinnings, 0);
		Product("Item8", productType.unlockCars, 0);
		Product("Item9", productType.unlockTracks, 0);
		Product("Item10", productType.allTheThings, 100000);
		Product("Item11", productType.restore, 0);
		Blank.Fill(Blank.Object("PurchaseHandler", null, typeof(PurchasingTriggers)).GetComponent<PurchasingTriggers>()).purchaseAmount = 100000;
	}

	static void Product(string name, productType product, int amount)
	{
		GameObject item = Blank.Path(Sponsorship + "Scroll Menu/Mover/" + name);
		Blank.Object("toggle_buy", item.transform, typeof(UIStateToggleBtn));
		Blank.Object("Price", item.transform, typeof(SpriteText));
		PurchasingTriggers trigger = Blank.Fill(item.AddComponent<PurchasingTriggers>());
		trigger.currentProduct = product;
		trigger.purchaseAmount = amount;
	}
}
