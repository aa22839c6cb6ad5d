using UnityEngine;

// Between the store's buttons (PurchasingTriggers) and the platform's billing service.
// The answer goes back to productToUpdate as SuccessProcess / FailProcess / CancelProcess;
// what the store says was bought goes to the "PurchaseHandler" object (the restorer) as RestoreProcess(productId).
public class PurchaseHandler {
	static public GameObject productToUpdate;

	// MenuLogic.Awake: start billing and restore what this account already owns
	static public void Init( string storePublicKey ) {
		BillingService.Init( storePublicKey );
		Restore();
	}

	static public void PurchaseProduct( string productId ) {
		GameObject product = productToUpdate;

		// the restore button has no store product: restore instead of buying
		if( string.IsNullOrEmpty( productId ) && IsRestoreButton( product ) ) {
			int restored = Restore();
			if( product ) product.SendMessage( restored > 0 ? "CloseLoading" : "FailProcess", SendMessageOptions.DontRequireReceiver );
			return;
		}

		BillingAnswer answer = BillingService.Purchase( productId );
		Debug.Log( "PurchaseHandler: " + productId + " -> " + answer );
		if( ! product ) return;
		switch( answer ) {
			case BillingAnswer.Paid:		product.SendMessage( "SuccessProcess", SendMessageOptions.DontRequireReceiver ); break;
			case BillingAnswer.Cancelled:	product.SendMessage( "CancelProcess", SendMessageOptions.DontRequireReceiver ); break;
			default:						product.SendMessage( "FailProcess", SendMessageOptions.DontRequireReceiver ); break;
		}
	}

	static bool IsRestoreButton( GameObject product ) {
		if( ! product ) return false;
		PurchasingTriggers trigger = (PurchasingTriggers) product.GetComponent( typeof(PurchasingTriggers) );
		return trigger && trigger.currentProduct == productType.restore;
	}

	// each owned product to the restorer (or to the pressed button when the scene has no restorer)
	static int Restore() {
		string[] owned = BillingService.Restore();
		if( owned.Length == 0 ) return 0;
		GameObject restorer = GameObject.Find( "PurchaseHandler" );
		if( ! restorer ) restorer = productToUpdate;
		if( ! restorer ) return 0;
		foreach( string productId in owned )
			restorer.SendMessage( "RestoreProcess", productId, SendMessageOptions.DontRequireReceiver );
		return owned.Length;
	}
}
