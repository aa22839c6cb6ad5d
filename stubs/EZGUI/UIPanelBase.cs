// Stand-in for EZ GUI's UIPanelBase (not its code): a panel that is brought in and dismissed by name
// (Invoke("BringIn"/"Dismiss")); it only tracks whether it is showing: its GameObject stays as it is.
using UnityEngine;

public class UIPanelBase : MonoBehaviour
{
    // Settable so a scene builder can start a panel shown.
    public bool IsShowing;

    public virtual void BringIn() { IsShowing = true; }

    public virtual void Dismiss() { IsShowing = false; }
}
