/*
 * Holds the shared maximum car count as a static value.
 */
using UnityEngine;

[System.Serializable]
public class Consts : MonoBehaviour {
	//Consts
	[System.NonSerialized]
	public static int MAX_NUM_CARS= 8;
}
