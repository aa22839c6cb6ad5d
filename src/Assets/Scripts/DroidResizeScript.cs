/*
 * Adjusts this object's transform once at Start to suit the screen, then usually removes the
 * component. HD devices get a fixed scale; otherwise, depending on mode, the x scale is set from
 * the screen aspect ratio, or the object is moved to objectForComparison's position plus an
 * offset.
 */
using System;
using UnityEngine;

[Serializable]
public class DroidResizeScript : MonoBehaviour
{
    public mode mode;
    public Transform objectForComparison;
    public Vector3 objectForComparisonOffset;
    public bool destroyOnComplete = true;
    public virtual void Start()
    {
        if (GameManager.isHD)
        {
            transform.localScale = new Vector3(1.033274f, 1.164142f, 1.164142f);
            Destroy(this);
        }
        else
        {
            if (this.mode == mode.cupOverlayScaling)
                ScaleProportions();
            if (this.mode == mode.objectRelativePosition)
                MoveProportionally();
            // When destroyOnComplete is false the component stays, but Start still runs only once.
            if (destroyOnComplete)
                Destroy(this);
        }
    }
    public virtual void ScaleProportions()
    {
        float sourceAspect = 1.779167f;
        float androidFloor = 1.3333f;
        float xGuideline = 0.8875624f;
        float resetScale = 1.17234f;
        if (GameManager.debugVerbose)
            print("Android Scaler script from " + gameObject.name + " executed ScaleProportions");
        Vector2 myScreen = new Vector2(Screen.width, Screen.height);
        float detectedAspect = myScreen.x / myScreen.y;
        if (GameManager.debugVerbose)
            print("Detected aspect = " + detectedAspect + " from size of " + myScreen);
        if (Mathf.Approximately(sourceAspect, detectedAspect))
        {
            if (GameManager.debugVerbose)
                print("Most common aspect ratio detected and set");
            SetScale(resetScale, 1);
        }
        else if (detectedAspect > sourceAspect)
            SetScale(resetScale, 1);
        else
        {
            if (GameManager.debugVerbose)
                print("Lower ratio aspect detected!");
            // The Lerp factor is how far the aspect sits below 1.779167 toward the 1.3333 floor:
            // at 1.3333 x becomes 0.8875624, halfway (about 1.556) x is about 1.03, and lower
            // aspects clamp to the guideline.
            SetScale(
                Mathf.Lerp(resetScale, xGuideline,
                    (sourceAspect - detectedAspect) * (1 / (sourceAspect - androidFloor))), 1);
        }
    }
    /// <summary>
    /// Only x and y are replaced; z keeps its current value.
    /// </summary>
    public virtual void SetScale(float x, float y)
    {
        Vector3 newScale = transform.localScale;
        newScale.x = x;
        transform.localScale = newScale;
        newScale = transform.localScale;
        newScale.y = y;
        transform.localScale = newScale;
    }
    public virtual void MoveProportionally()
    {
        transform.position = objectForComparison.position;
        transform.position = transform.position + objectForComparisonOffset;
    }
    public virtual void Main()
    {
    }
}
