/*
 * Removes, deactivates or hides its GameObject when Gimp is called and the desired level is above
 * the device level. With the constructor's values of 20 and 3, the check returns early, so nothing
 * changes unless those private fields are altered.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public enum GimpAction
{
    destroy,
    disable,
    deactivateRenderer,
}

[Serializable]
public class PerformanceGimper : MonoBehaviour
{
    public TargetHardware minimumHardwareRequired;

    public GimpAction actionToTake;

    private int deviceLevel;

    private int desiredLevel;

    public PerformanceGimper()
    {
        this.deviceLevel = 20;
        this.desiredLevel = 3;
    }

    public virtual void Awake()
    {
    }

    public virtual void Gimp()
    {
        if (this.desiredLevel <= this.deviceLevel)
        {
            return;
        }
        if (this.actionToTake == GimpAction.destroy)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
        if (this.actionToTake == GimpAction.disable)
        {
            this.gameObject.active = false;
        }
        // Without a renderer the whole object is deactivated instead, so it still stops showing.
        if (this.actionToTake == GimpAction.deactivateRenderer)
        {
            if (this.renderer)
            {
                this.renderer.enabled = false;
            }
            else
            {
                this.gameObject.active = false;
            }
        }
    }
}
