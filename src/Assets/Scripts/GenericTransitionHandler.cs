/*
 * Slides an object along one axis (y when vertTrans, otherwise x) between its scene position and
 * startPos. Start records the scene position as the rest point and parks the object at startPos.
 * enter waits pauseTime, then eases the object back to rest while isOnTheWayIn is true; exit waits
 * pauseTime, snaps to rest, eases out to startPos and pins it there. exit's loop stops as soon as
 * isOnTheWayIn is set, so a running enter takes over.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class GenericTransitionHandler : MonoBehaviour
{
    /// <summary>
    /// Rest position captured in Start; enter moves toward it and exit starts from it.
    /// </summary>
    private float resetX;
    private float resetY;
    private Transform myTrans;
    public bool vertTrans;
    /// <summary>
    /// Scales the per-frame interpolation factor; larger values move faster.
    /// </summary>
    public float moveSpeed = 1.0f;
    /// <summary>
    /// Coordinate on the travel axis where the object waits away from its rest position.
    /// </summary>
    public float startPos = 1.22f;
    public float distanceTolerance = 0.01f;
    public float pauseTime;
    private int called;
    public bool isOnTheWayIn;
    public bool allowsDisabling = true;
    public virtual void Start()
    {
        myTrans = transform;
        resetX = myTrans.position.x;
        resetY = myTrans.position.y;
        if (myTrans == null)
            myTrans = transform;
        if (vertTrans)
        {
            Vector3 newPos = myTrans.position;
            newPos.y = startPos;
            myTrans.position = newPos;
        }
        else
        {
            Vector3 newPos = myTrans.position;
            newPos.x = startPos;
            myTrans.position = newPos;
        }
    }
    public virtual IEnumerator enter()
    {
        if (myTrans == null)
            myTrans = transform;
        if (vertTrans)
        {
            Vector3 newPos = myTrans.position;
            newPos.y = startPos;
            myTrans.position = newPos;
        }
        else
        {
            Vector3 newPos = myTrans.position;
            newPos.x = startPos;
            myTrans.position = newPos;
        }
        yield return new WaitForSeconds(pauseTime);
        Vector3 tempVector;
        if (vertTrans)
        {
            Vector3 newPos = myTrans.position;
            newPos.y = startPos;
            myTrans.position = newPos;
        }
        isOnTheWayIn = true;
        while (true)
        {
            if (vertTrans)
            {
                // Only the travel axis is copied from the Slerp result; the other axis and z keep
                // their current values.
                tempVector = Vector3.Slerp(myTrans.position, new Vector3(resetX, resetY, 0), Time.deltaTime * moveSpeed);
                Vector3 newPos = myTrans.position;
                newPos.y = tempVector.y;
                myTrans.position = newPos;
            }
            else
            {
                tempVector = Vector3.Slerp(myTrans.position, new Vector3(resetX, resetY, 0), Time.deltaTime * moveSpeed);
                Vector3 newPos = myTrans.position;
                newPos.x = tempVector.x;
                myTrans.position = newPos;
            }
            // Distance is measured in x and y against the rest point; the loop ends within
            // distanceTolerance without snapping exactly onto it.
            if (Vector3.Distance(new Vector3(resetX, resetY, 0), new Vector3(myTrans.position.x, myTrans.position.y, 0)) >= distanceTolerance) 
            {
				yield return null;
			} else {
				break;
			}
			
        }
        isOnTheWayIn = false;
    }
    public virtual IEnumerator exit()
    {
        called++;
        yield return new WaitForSeconds(pauseTime);
        if (vertTrans)
        {
            Vector3 newPos = myTrans.position;
            newPos.y = resetY;
            myTrans.position = newPos;
        }
        else
        {
            Vector3 newPos = myTrans.position;
            newPos.x = resetX;
            myTrans.position = newPos;
        }
        Vector3 tempVector;
        while (true) 
		{
			if (isOnTheWayIn)
			{
				break;
			}
			
			if (vertTrans)
			{
				// Lerp with t = deltaTime * moveSpeed closes that fraction of the remaining gap
				// each frame, e.g. 0.016 s at speed 1 closes 1.6%, so the motion slows near the
				// end and the tolerance check stops it.
				tempVector = Vector3.Lerp(myTrans.position, new Vector3(resetX, startPos, 0), Time.deltaTime *moveSpeed);
				Vector3 newPos = myTrans.position;
				newPos.y = tempVector.y;
				myTrans.position = newPos;
			}
			else
			{
				tempVector = Vector3.Lerp(myTrans.position, new Vector3(startPos, resetY, 0), Time.deltaTime * moveSpeed);
				Vector3 newPos = myTrans.position;
				newPos.x = tempVector.x;
				myTrans.position = newPos;
			}
			if (Vector3.Distance(vertTrans ? new Vector3(resetX, startPos, 0) : new Vector3(startPos, resetY, 0), new Vector3(myTrans.position.x, myTrans.position.y, 0)) >= distanceTolerance) 
            {
				yield return null;
            } else {
				break;
			}
		}
        // The final snap puts the travel axis exactly at startPos and the other axis at its rest
        // value, removing the gap the tolerance leaves.
        if (vertTrans)
        {
            Vector3 newPos = myTrans.position;
            newPos.y = startPos;
            myTrans.position = newPos;
            newPos = myTrans.position;
            newPos.x = resetX;
            myTrans.position = newPos;
        }
        else
        {
            Vector3 newPos = myTrans.position;
            newPos.x = startPos;
            myTrans.position = newPos;
            newPos = myTrans.position;
            newPos.y = resetY;
            myTrans.position = newPos;
        }
    }
    public virtual void Main()
    {
    }
}
