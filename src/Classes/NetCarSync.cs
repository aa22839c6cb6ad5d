using System.Globalization;
using UnityEngine;

// Keeps a car the same on every device of an online (Live) session, through NetService messages.
// The local player's car sends its state kSendRate times a second to the others ("RecieveCarState": netIDHash,
// position, rotation, velocity); the car whose netIDHash matches takes it and closes in on where that state,
// carried on by its velocity, says the car is now. The player's name label follows the car on screen.
[System.Serializable]
public class NetCarSync : MonoBehaviour {
	public int netIDHash = 0;
	public float kSendRate = 10.0f;
	public float kCatchUpSpeed = 10.0f;

	bool _isLocalPlayer = false;
	Transform _playerName = null;
	float _sendTimer = 0f;

	bool _hasState = false;
	float _stateTime = 0f;
	Vector3 _statePosition = Vector3.zero;
	Quaternion _stateRotation = Quaternion.identity;
	Vector3 _stateVelocity = Vector3.zero;

	public virtual void SetLocalPlayerFlag( bool isLocalPlayer ) {
		_isLocalPlayer = isLocalPlayer;
	}

	public virtual void SetTransformMPPlayerName( Transform playerName ) {
		_playerName = playerName;
	}

	public virtual void FixedUpdate() {
		if( _isLocalPlayer ) {
			// _sendTimer starts at 0, so the first step sends at once, then every 1/kSendRate s
			// (10 gives 0.1 s). A kSendRate of 0 makes the interval infinite, so only that first
			// state goes out.
			_sendTimer -= Time.fixedDeltaTime;
			if( _sendTimer <= 0f ) {
				_sendTimer = 1.0f / kSendRate;
				SendState();
			}
		} else if( _hasState ) {
			// The state is carried on from when it arrived, not from when it was sent.
			Vector3 predicted = _statePosition + _stateVelocity * ( Time.time - _stateTime );
			// Fraction of the gap closed each step: 10 × 0.02 s gives 0.2. It is clamped to 1, at
			// which the car jumps onto the prediction.
			float t = Mathf.Clamp01( kCatchUpSpeed * Time.fixedDeltaTime );
			transform.position = Vector3.Lerp( transform.position, predicted, t );
			transform.rotation = Quaternion.Slerp( transform.rotation, _stateRotation, t );
			if( rigidbody != null ) {
				rigidbody.velocity = _stateVelocity;
			}
		}
	}

	public virtual void LateUpdate() {
		PlaceNameLabel();
	}

	void SendState() {
		Vector3 p = transform.position;
		Quaternion r = transform.rotation;
		Vector3 v = ( rigidbody != null ) ? rigidbody.velocity : Vector3.zero;
		// Eleven fields in this order, which RecieveCarState splits on ';'. Invariant culture
		// keeps '.' as the decimal mark on every device, and "R" lets the floats read back
		// unchanged.
		string data = string.Join( ";", new string[] {
			netIDHash.ToString( CultureInfo.InvariantCulture ),
			Format( p.x ), Format( p.y ), Format( p.z ),
			Format( r.x ), Format( r.y ), Format( r.z ), Format( r.w ),
			Format( v.x ), Format( v.y ), Format( v.z ) } );
		NetService.SendMessageToOthers( this, "RecieveCarState", data, false );
	}

	[RPC]
	public virtual void RecieveCarState( string data ) {
		string[] fields = data.Split( ';' );
		if( fields.Length != 11 ) {
			Debug.Log( "ERROR: NetCarSync wrong car state format: " + data );
			return;
		}
		// Every car gets each message; only the one with the matching netIDHash takes it. A
		// non-numeric field makes Parse throw.
		if( int.Parse( fields[ 0 ], CultureInfo.InvariantCulture ) != netIDHash ) {
			return;
		}
		_statePosition = new Vector3( Parse( fields[ 1 ] ), Parse( fields[ 2 ] ), Parse( fields[ 3 ] ) );
		_stateRotation = new Quaternion( Parse( fields[ 4 ] ), Parse( fields[ 5 ] ), Parse( fields[ 6 ] ), Parse( fields[ 7 ] ) );
		_stateVelocity = new Vector3( Parse( fields[ 8 ] ), Parse( fields[ 9 ] ), Parse( fields[ 10 ] ) );
		_stateTime = Time.time;
		_hasState = true;
	}

	void PlaceNameLabel() {
		if( _playerName == null || Camera.main == null || Screen.width <= 0 || Screen.height <= 0 ) {
			return;
		}
		Vector3 screen = Camera.main.WorldToScreenPoint( transform.position + Vector3.up * 1.5f );
		// The label's position is a 0..1 fraction of the screen, 1.5 units above the car. Behind
		// the camera it goes to (-1, -1), off screen.
		_playerName.position = ( screen.z > 0f ) ? new Vector3( screen.x / Screen.width, screen.y / Screen.height, 0f ) : new Vector3( -1f, -1f, 0f );
	}

	static string Format( float value ) {
		return value.ToString( "R", CultureInfo.InvariantCulture );
	}

	static float Parse( string text ) {
		return float.Parse( text, CultureInfo.InvariantCulture );
	}
}
