using UnityEngine;

// The car's rigidbody over Unity networking, for sessions whose minimum client version is 1.5 or less.
// The view's owner writes the car's position and rotation in OnSerializeNetworkView; the other devices keep the
// last states they got and show the car where it was kInterpolationBackTime ago, between the two states around
// that time (or at the latest one when nothing newer came). The player's name label follows the car on screen.
// Whichever of NetworkRigidbody15/16 the car enables is the one its NetworkView observes.
[System.Serializable]
public class NetworkRigidbody15 : MonoBehaviour {
	public double kInterpolationBackTime = 0.1;

	struct State {
		public double timestamp;
		public Vector3 position;
		public Quaternion rotation;
	}

	State[] _states = new State[ 20 ];
	int _stateCount = 0;
	Transform _playerName = null;

	public virtual void SetTransformMPPlayerName( Transform playerName ) {
		_playerName = playerName;
	}

	public virtual void OnEnable() {
		if( networkView != null ) {
			networkView.observed = this;
		}
	}

	public virtual void OnSerializeNetworkView( BitStream stream, NetworkMessageInfo info ) {
		Vector3 position = transform.position;
		Quaternion rotation = transform.rotation;
		stream.Serialize( ref position );
		stream.Serialize( ref rotation );
		if( stream.isReading ) {
			if( _stateCount > 0 && info.timestamp < _states[ 0 ].timestamp ) {
				return; // older than what we have
			}
			for( int i = _states.Length - 1; i > 0; i-- ) {
				_states[ i ] = _states[ i - 1 ];
			}
			_states[ 0 ].timestamp = info.timestamp;
			_states[ 0 ].position = position;
			_states[ 0 ].rotation = rotation;
			_stateCount = Mathf.Min( _stateCount + 1, _states.Length );
		}
	}

	public virtual void Update() {
		if( networkView != null && !networkView.isMine && _stateCount > 0 ) {
			double renderTime = Network.time - kInterpolationBackTime;
			if( _states[ 0 ].timestamp > renderTime ) {
				for( int i = 0; i < _stateCount; i++ ) {
					if( _states[ i ].timestamp <= renderTime || i == _stateCount - 1 ) {
						State older = _states[ i ];
						State newer = _states[ Mathf.Max( i - 1, 0 ) ];
						double length = newer.timestamp - older.timestamp;
						float t = ( length > 0.0001 ) ? Mathf.Clamp01( (float)( ( renderTime - older.timestamp ) / length ) ) : 0f;
						transform.position = Vector3.Lerp( older.position, newer.position, t );
						transform.rotation = Quaternion.Slerp( older.rotation, newer.rotation, t );
						break;
					}
				}
			} else {
				transform.position = _states[ 0 ].position;
				transform.rotation = _states[ 0 ].rotation;
			}
		}
		PlaceNameLabel();
	}

	void PlaceNameLabel() {
		if( _playerName == null || Camera.main == null || Screen.width <= 0 || Screen.height <= 0 ) {
			return;
		}
		Vector3 screen = Camera.main.WorldToScreenPoint( transform.position + Vector3.up * 1.5f );
		_playerName.position = ( screen.z > 0f ) ? new Vector3( screen.x / Screen.width, screen.y / Screen.height, 0f ) : new Vector3( -1f, -1f, 0f );
	}
}
