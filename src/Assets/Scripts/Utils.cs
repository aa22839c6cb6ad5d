/*
 * Static helpers that give a signed angle between two vectors and format a time in seconds as
 * minutes, seconds and hundredths.
 */
using UnityEngine;

[System.Serializable]
public class Utils : MonoBehaviour {

	public static float GetSignedXZAngle(Vector3 vec0, Vector3 vec1) {
		float angle = Vector3.Angle(vec0, vec1);
		// A positive y in the cross product makes the angle negative, so the sign shows which way
		// the turn goes about the up axis.
		if (Vector3.Cross(vec0, vec1).y > 0) {
			angle = -angle;
		}
		return angle;
	}

	//5 Digit == hundreds of second
	public static string ReturnTimeFloatAsFormattedString(float timeAsFloat) {
		// Example: 75.256 gives hundredths 25, seconds 15 and minutes 1, formatted as " 1:15.25".
		// Single-digit minutes are padded with a space, not a zero.
		var msec= Mathf.FloorToInt(timeAsFloat * 100) % 100;
		var sec= Mathf.FloorToInt(timeAsFloat) % 60;
		var min= (int)(timeAsFloat * (1 / 60f));
		string msecString = string.Empty;
		string secString = string.Empty;
		string minString= string.Empty;
			if (msec < 10)	msecString= "0" + msec;	else msecString= string.Empty + msec;
			if (sec < 10)	secString= "0" + sec;	else secString= string.Empty + sec;
			if (min < 10)	minString= " " + min;	else minString= string.Empty + min;	
			return(string.Empty + "" + minString + ":" + secString + "." + msecString);
		}
}
