/*
 * Each frame keeps three shadow objects next to three tumbleweeds, paired by index, so that each
 * shadow sits 0.4 along x, 0.35 along z and 0.45 below its weed.
 */
using UnityEngine;

[System.Serializable]
public class TumbleShadow : MonoBehaviour 
{
 
public GameObject[] tumbleWeed;
    public GameObject[] shadow;


public void Update() 
{
    // Only indices 0 to 2 are read, so both arrays need at least three entries or Update throws.
    Vector3 shadowPosition = shadow[0].transform.position;
    // For example, a weed at (10, 2, 5) puts its shadow at (10.4, 1.55, 5.35).
    shadowPosition.x = tumbleWeed[0].transform.position.x + 0.4f;
    shadow[0].transform.position = shadowPosition;
    shadowPosition.z = tumbleWeed[0].transform.position.z + 0.35f;
    shadow[0].transform.position = shadowPosition;
    shadowPosition.y = tumbleWeed[0].transform.position.y - 0.45f;
    shadow[0].transform.position = shadowPosition;
    // The vector is reloaded from the next shadow before its three axes are overwritten.
    shadowPosition = shadow[1].transform.position;
    shadowPosition.x = tumbleWeed[1].transform.position.x + 0.4f;
    shadow[1].transform.position = shadowPosition;
    shadowPosition.z = tumbleWeed[1].transform.position.z + 0.35f;
    shadow[1].transform.position = shadowPosition;
    shadowPosition.y = tumbleWeed[1].transform.position.y - 0.45f;
    shadow[1].transform.position = shadowPosition;
    shadowPosition = shadow[2].transform.position;
    shadowPosition.x = tumbleWeed[2].transform.position.x + 0.4f;
    shadow[2].transform.position = shadowPosition;
    shadowPosition.z = tumbleWeed[2].transform.position.z + 0.35f;
    shadow[2].transform.position = shadowPosition;
    shadowPosition.y = tumbleWeed[2].transform.position.y - 0.45f;
    shadow[2].transform.position = shadowPosition;
}
}
