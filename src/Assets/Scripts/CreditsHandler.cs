/*
 * Scrolls a camera downward after a one-second delay until it reaches camMaxY, and outside the
 * Track_Credits level lets the player drag it by raycasting against a hit box. The first hit of a
 * press records the hit height and camera height, and later hits move the camera relative to
 * those, clamped between camMaxY and the start height. Automatic scrolling resumes restartTime
 * seconds after release.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class CreditsHandler : MonoBehaviour
{
    public Transform scrollCam;
    private float camMaxY = -90;
    private float camResetY;
    private bool isScrolling;
    private float maxSpeed = 1f;
    private float hitBoxResetY;
    public Transform hitBox;
    public Camera rayCam;
    private float hitOffset;
    private bool offset;
    private float camOffset;
    private float touchSpeed = 2f;
    private int restartTime = 3;
    private float lastTime;
    public float eh;
    private bool isInteractive = true;
    public virtual void Awake()
    {
        // The credits level gets no dragging, double speed and twice the scroll distance.
        if (Application.loadedLevelName == "Track_Credits")
        {
            isInteractive = false;
            maxSpeed *= 2;
            camMaxY = -180;
        }
        hitBoxResetY = hitBox.localScale.y;
        camResetY = scrollCam.position.y;
    }
    public virtual void OnEnable()
    {
        StartCoroutine_Auto(delayScroll());
    }
    public virtual void reset()
    {
        Vector3 camPos = scrollCam.position;
        camPos.y = camResetY;
        scrollCam.position = camPos;
        camOffset = scrollCam.position.y;
    }
    public virtual IEnumerator delayScroll()
    {
        isScrolling = false;
        yield return new WaitForSeconds((float) 1);
        isScrolling = true;
    }
    public virtual void Update()
    {
        if (isScrolling)
            if (!(scrollCam.position.y <= camMaxY)) 
            {
				scrollDown();
			}
        
        if (isInteractive)
            if (Input.GetMouseButton(0))
            {
                // Every frame of a press pushes the resume time restartTime seconds past now, so
                // the countdown only starts at release.
                lastTime = Time.time + restartTime;
                Ray ray = rayCam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (isScrolling)
                    isScrolling = false;
                if (Physics.Raycast(ray, out hit, 10))
                {
                    if (!offset)
                    {
                        Vector3 boxScale = hitBox.localScale;
                        // The hit box is stretched to a height of 24 for the drag; release
                        // restores the height saved in Awake.
                        boxScale.y = 24f;
                        hitBox.localScale = boxScale;
                        hitOffset = hit.point.y;
                        offset = true;
                        camOffset = scrollCam.position.y;
                    }
                    // Dragging up moves the camera down. Example: camOffset -10, hit 2 above
                    // hitOffset, touchSpeed 2 gives -10 - 4 = -14, then clamped to the
                    // camMaxY..camResetY range.
                    float camY = Mathf.Clamp(
                        camOffset + ((hit.point.y - hitOffset) * -1 * touchSpeed), camMaxY, camResetY);
                    Vector3 camPos = scrollCam.position;
                    camPos.y = camY;
                    scrollCam.position = camPos;
                }
            }
            else
            {
                if (offset)
                {
                    Vector3 boxScale = hitBox.localScale;
                    boxScale.y = hitBoxResetY;
                    hitBox.localScale = boxScale;
                }
                if (!isScrolling)
                    if (!(lastTime >= Time.time)) 
                    {
						isScrolling = true;
					}
                
                offset = false;
            }
        
    }
    public virtual void scrollDown()
    {
        scrollCam.Translate(Vector3.down * Time.deltaTime * maxSpeed);
    }
    public virtual void Main()
    {
    }
}
