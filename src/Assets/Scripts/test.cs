/*
 * At start, turns its own object and children off, waits one second, logs "ran", then turns them
 * back on.
 */
using UnityEngine;

[System.Serializable]
public class test : MonoBehaviour
{

    public test()
    {
    }

    public System.Collections.IEnumerator Start()
    {
        gameObject.SetActiveRecursively(false);
        yield return new WaitForSeconds(1.0f);
        Debug.Log("ran");
        gameObject.SetActiveRecursively(true);
    }
}
