/*
 * Holds one car's race progress and sorts cars for standings, with more markers passed first and
 * ties broken by ascending index. Laps count whole marker sets only.
 */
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
		
		var otherInfo = other as CarLapInfo;
		if( otherInfo.markersPassed == markersPassed) return index.CompareTo( otherInfo.index );

		return otherInfo.markersPassed.CompareTo( markersPassed );

	}
}
