/*
 * Holds public fields for a touch position, axis inversion flags, and axis and on/off outputs,
 * with no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class UIUserInputBase : MonoBehaviour 
{
	public float touchX;
	public float touchY;
	public bool touchStartedInside;
	
	public bool AxisX_inverted;
	public bool AxisY_inverted;
	
	public float output_AxisX;
	public float output_AxisY;
	public bool output_On;
}
