/*
 * Draws a column of test buttons that drive the GameKit binding. The buttons open the peer picker,
 * choose the server or client session mode, count the connected peers, send the current level time
 * to every peer or to the first one, end the session, log the first peer's display name and turn
 * on voice chat. Time messages target gameKitTestMethod, which GameKitTestObjectJS implements by
 * showing the text it receives.
 */
using UnityEngine;
using System;

[Serializable]
public class GameKitGUIManagerJS : MonoBehaviour {
	
	public virtual void OnGUI() {
		var top = 5f;
		var buttonLeft = 10f;
		
		var height = 30f;
		var topOffset = 35f;
		var width = 160f;
		// On screens 960 pixels wide or more, size and spacing double, so a 160 by 30 button
		// becomes 320 by 60 with rows 70 apart.
		if( Screen.width >= 960 ) {
			height *= 2;
			topOffset *= 2;
			width *= 2;
		}
		
		if( GUI.Button( new Rect( buttonLeft, top, width, height ), "Show Peer Picker" ) )
			GameKitBinding.showPeerPicker( true );

		// Each row moves down by topOffset, which puts button n at 5 + 35n, or at 5 + 70n when
		// sizes are doubled.
		top += topOffset;
		if( GUI.Button( new Rect( buttonLeft, top, width, height ), "Set Session Mode Server" ) )
			GameKitBinding.setSessionMode( GameKitSessionMode.Server );
		
		top += topOffset;
		if( GUI.Button( new Rect( buttonLeft, top, width, height ), "Set Session Mode Client" ) )
			GameKitBinding.setSessionMode( GameKitSessionMode.Client );
		
		top += topOffset;
		if( GUI.Button( new Rect( buttonLeft, top, width, height ), "Get Connected Peers" ) ) {
			string[] peers = GameKitBinding.getConnectedPeers();
			Debug.Log( "Total connected peers: " + peers.Length );
		}
		
		top += topOffset;	
		if( GUI.Button( new Rect( buttonLeft, top, width, height ), "Send Time to Peers" ) ) {
			string error = GameKitBinding.sendData( "GameKitTestObject", "gameKitTestMethod", Time.timeSinceLevelLoad.ToString(), false );
			// Only a non-empty error string from the binding is logged.
			if( error.Length > 0 )
				Debug.Log( "failed to send: " + error );
		}
		
		top += topOffset;
		if( GUI.Button( new Rect( buttonLeft, top, width, height ), "Send Time to 1st Peer" ) ) {
			var sessionMode = (int)GameKitBinding.currentSessionMode();
			Debug.Log( "current sessionMode: " + sessionMode );
			// Only the server sends here, and only when the manager lists at least one connected
			// peer.
			if( sessionMode == (int)GameKitSessionMode.Server && GameKitManager.connectedPeers.Count > 0 ) {
				Debug.Log( "We are server.  Sending to first peer: " + GameKitManager.connectedPeers[0] );
				var peers = new string[]{ GameKitManager.connectedPeers[0] };
				string error = GameKitBinding.sendMessageToPeers( peers, "GameKitTestObject", "gameKitTestMethod", Time.timeSinceLevelLoad.ToString(), false );
				if( error.Length > 0 )
					Debug.Log( "failed to send: " + error );
			}
		}

		top += topOffset;
		if( GUI.Button( new Rect( buttonLeft, top, width, height ), "Invalidate Session" ) )
			GameKitBinding.invalidateSession();

		top += topOffset;
		if( GUI.Button( new Rect( buttonLeft, top, width, height ), "Get Peer Display Name" ) ) {
			// Returning here also skips drawing the voice chat button for this GUI pass.
			if( GameKitManager.connectedPeers.Count == 0 )
				return;

			var peerId = GameKitManager.connectedPeers[0];
			var displayName = GameKitBinding.displayNameForPeer( peerId );
			Debug.Log( "Display name for first peer is: " + displayName );
		}
		
		top += topOffset;
		if( GUI.Button( new Rect( buttonLeft, top, width, height ), "Enable Voice Chat" ) )
			GameKitBinding.setVoiceChatEnabled( true );
	}

}
