/*
 * Reacts to GameKit peer events by logging them and updating two GUI texts, and it swaps touch
 * positions with connected peers. Start subscribes the handlers to the manager's static events,
 * and OnDestroy removes the same set, so the manager keeps no handler after the object is gone.
 * When a peer connects, a coroutine samples the first touch every 0.1 seconds and sends it as
 * world coordinates. On the receiving side, touchMovedToLocation parses that text and moves
 * someTransform. The coroutine ends when the manager reports no connection or when a disconnect
 * stops all coroutines.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

[Serializable]
public class GameKitTestObjectJS : MonoBehaviour {
	public GUIText guiTextField;
	public GUIText guiTextFieldTime;
	public Transform someTransform;
	
	
	// Use this for initialization
	public virtual void Start() {
		GameKitManager.peerConnected += onPeerConnected;
		GameKitManager.peerDisconnected += onPeerDisconnect;
		GameKitManager.peerPickerCancelled += onPeerPickerCanceled;
		GameKitManager.peerBecameAvailable += peerBecameAvailable;
		GameKitManager.peerBecameUnavailable += peerBecameUnavailable;
		GameKitManager.receivedConnectionRequestFromPeer += receivedConnectionRequestFromPeer;
		GameKitManager.peerConnectedForVoiceChat += onPeerConnectedForVoiceChat;
		GameKitManager.peerDisconnectedFromVoiceChat += onPeerDisconnectedFromVoiceChat;
	}
	
	
	public virtual void OnDestroy() {
		GameKitManager.peerConnected -= onPeerConnected;
		GameKitManager.peerDisconnected -= onPeerDisconnect;
		GameKitManager.peerPickerCancelled -= onPeerPickerCanceled;
		GameKitManager.peerBecameAvailable -= peerBecameAvailable;
		GameKitManager.peerBecameUnavailable -= peerBecameUnavailable;
		GameKitManager.receivedConnectionRequestFromPeer -= receivedConnectionRequestFromPeer;
		GameKitManager.peerConnectedForVoiceChat -= onPeerConnectedForVoiceChat;
		GameKitManager.peerDisconnectedFromVoiceChat -= onPeerDisconnectedFromVoiceChat;
	}
	
	
	/// <summary>
	/// Receives the level time text sent by the GUI manager's send buttons and shows it unchanged.
	/// </summary>
	public virtual void gameKitTestMethod( String param ) {
		guiTextFieldTime.text = param;
	}
	
	
	public virtual void receivedConnectionRequestFromPeer( String peerId ) {
		Debug.Log( "receivedConnectionRequestFromPeer: " + peerId );
	}
	
	
	public virtual void peerBecameAvailable( String peerId ) {
		Debug.Log( "peerBecameAvailable: " + peerId );
	}
	
	
	public virtual void peerBecameUnavailable( String peerId ) {
		Debug.Log( "peerBecameUnavailable: " + peerId );
	}
	
	
	public virtual void onPeerConnected( String peerId ) {
		guiTextField.text = "Peer connected: " + peerId;
		Debug.Log( "PeerConnected event fired with peerId: " + peerId );
		// Every connect event starts another sender, so two peers connecting run two coroutines
		// until a disconnect stops them all.
		StartCoroutine( sendTouchesToPeer() );
	}
	
	
	public virtual void onPeerDisconnect( String peerId ) {
		guiTextField.text = "Peer disconnected: " + peerId;
		Debug.Log( "PeerDisconnected event fired with peerId: " + peerId );

		// if we are disconnected, stop the coroutine that sends our touches
		StopAllCoroutines();
	}
	
	
	public virtual void onPeerPickerCanceled() {
		guiTextField.text = "PeerPicker cancelled";
		Debug.Log( "PeerPickerCancelled event fired " );
	}
	
	
	public virtual void onPeerConnectedForVoiceChat( String peerId ) {
		Debug.Log( "Peer connected for voice chat: " + peerId );
	}
	
	
	public virtual void onPeerDisconnectedFromVoiceChat( String peerId ) {
		Debug.Log( "Peer disconnected from voice chat: " + peerId );
	}
	
	
	public virtual IEnumerator sendTouchesToPeer() {
		Debug.Log( "starting to send touches" );
		
		// send touches until we are not connected to a peer any longer
		while( GameKitManager.isConnected() ) {
			if( Input.touchCount > 0 ) {
				var touch = Input.GetTouch( 0 );
				if( touch.phase == TouchPhase.Moved ) {
					// no touches in the GUI
					if( touch.position.x > 185 ) {
						// The depth of 10 puts the point ten units in front of the main camera
						// before it is turned into world space.
						var touchPoint = new Vector3( touch.position.x, touch.position.y, 10 );
						var fixedTouch = Camera.main.ScreenToWorldPoint( touchPoint );

						// build a string to send out
						string touchData = fixedTouch.x.ToString( CultureInfo.InvariantCulture ) + "," + fixedTouch.y.ToString( CultureInfo.InvariantCulture );
					
						// send our data
						GameKitBinding.sendData( "GameKitTestObject", "touchMovedToLocation", touchData, false );
					}
				}
			}
			
			yield return new WaitForSeconds( 0.1f );
		}

		Debug.Log( "done sending touches due to lack of peers" );
	}
	
	
	public virtual void touchMovedToLocation( String param ) {
		var tokens = param.Split( new char[]{','} );
		// Text without exactly two comma-separated parts is ignored, and a part that is not a
		// number makes float.Parse throw.
		if( tokens.Length == 2 ) {
			var xPoint = float.Parse( tokens[0], CultureInfo.InvariantCulture );
			var yPoint = float.Parse( tokens[1], CultureInfo.InvariantCulture );
			
			// The z value is reset to 0, so the transform sits on the world plane z = 0 rather
			// than at the sender's depth.
			var fixedPoint = new Vector3( xPoint, yPoint, 0 );
			someTransform.position = fixedPoint;
		}
	}
}
