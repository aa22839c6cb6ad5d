using UnityEngine;

// Online (Game Center) matchmaking helper of the multiplayer menu, on /NetworkManager/MMRGameCenterFacilitator.
// The menu tells it where the player is (OnMultiplayerMenu, OnFeedbackMenu); on the feedback menu it reports how
// the online connection goes through MenuLogic.SetFeedbackMenuItem( { step, text } ).
// WanNetID is this device's id in the online match: the Game Center session's net id, "" outside one.
[System.Serializable]
public class MMRGameCenterFacilitator : MonoBehaviour {
	public bool OnMultiplayerMenu = false;
	public bool OnFeedbackMenu = false;

	string _feedbackShown = null; // the status the feedback menu shows

	public string WanNetID {
		get {
			bool online = NetService.connectionMode == NetService.ConnectionMode.OnlineAutoMatch
				|| NetService.connectionMode == NetService.ConnectionMode.OnlineWithInvite
				|| NetService.connectionMode == NetService.ConnectionMode.Live;
			return ( online && NetService.isConnected ) ? NetService.netID : string.Empty;
		}
	}

	public virtual void Update() {
		if( !OnFeedbackMenu ) {
			// Forgetting the shown status on leaving makes it be sent again on the next visit to
			// the feedback menu.
			_feedbackShown = null;
			return;
		}

		// Looked up every frame. Without MenuLogic nothing is recorded as shown, so the status
		// goes out once MenuLogic appears.
		GameObject menuLogic = GameObject.Find( "MenuLogic" );
		if( menuLogic == null ) {
			return;
		}
		string status;
		// Checked in this order, so an unavailable Game Center wins over every other status.
		if( !GameCenterBinding.isGameCenterAvailable() ) {
			status = "Game Center is not available.";
		} else if( !GameCenterBinding.isPlayerAuthenticated() ) {
			status = "Sign in to Game Center to play online.";
		} else if( NetService.isConnected ) {
			status = "Connected.";
		} else {
			status = "Waiting for players...";
		}
		// Only a changed status is sent, not one each frame.
		if( status == _feedbackShown ) {
			return;
		}
		_feedbackShown = status;
		menuLogic.SendMessage( "SetFeedbackMenuItem", new string[] { "1", status }, SendMessageOptions.DontRequireReceiver );
	}
}
