using System;
using UnityEngine;

[System.Serializable]
public class StoreToggle : MonoBehaviour
{
    /// <summary>
    /// Guards the child offsets below so they are applied once, since OnEnable runs on every
    /// re-enable and each run would shift the children by another offset.
    /// </summary>
    private bool moveComplete = false;

    public virtual void OnEnable()
    {
        if (!moveComplete)
        {
            // Without a store, any object except "Mid-Panel" hides itself and its children, while
            // "Mid-Panel" stays visible and moves its children instead. With a store, nothing
            // changes.
            if ((gameObject).name != "Mid-Panel" && !GameManager.hasStore)
                (gameObject).SetActiveRecursively(false);
            else if (!GameManager.hasStore)
            {
                (gameObject.transform.FindChild("PurchaseSponsor")).transform.localPosition = (gameObject.transform.FindChild("PurchaseSponsor")).transform.localPosition + new Vector3(0, -100, 0);
                (gameObject.transform.FindChild("Text_WinningLabel")).transform.localPosition = (gameObject.transform.FindChild("Text_WinningLabel")).transform.localPosition + new Vector3(-1.8f, 0, 0);
                (gameObject.transform.FindChild("Text_Winnings")).transform.localPosition = (gameObject.transform.FindChild("Text_Winnings")).transform.localPosition + new Vector3(-1.8f, 0, 0);
                (gameObject.transform.FindChild("MoneyFocus")).transform.localPosition = (gameObject.transform.FindChild("MoneyFocus")).transform.localPosition + new Vector3(4.4f, -0.5f, 0);
                // Only the "Mid-Panel" branch sets this, so the other objects repeat the check on
                // each enable.
                moveComplete = true;
            }
        }
    }

    public virtual void Main()
    {
    }
}
