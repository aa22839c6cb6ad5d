using UnityEngine;

[System.Serializable]
public class CarLapInfo : System.IComparable {
	public int markersPassed			= 0;
	public int carNo					= 0;
	public int index					= 0;

	public virtual int NumLapsCompleted()		{ return markersPassed / Base_GameLogic_NEW.maxNoOfMarkers; }

	public virtual int CompareTo( object other )
	{					
		if(!(other is CarLapInfo) ){ return 0; }
		
		var tmp = other as CarLapInfo;
		if( tmp.markersPassed == markersPassed) return index.CompareTo( tmp.index );

		return tmp.markersPassed.CompareTo( markersPassed );

	}
}
