/*
 * Spawns a Resources prefab named spawnName under this object delay seconds after enabling,
 * matching its position (and rotation when isCar), and destroys that instance again on disable.
 */
using System;
using UnityEngine;

[Serializable]
public class AutoSpawn : MonoBehaviour
{
    public string spawnName = "prefab";
    private Transform spawned;
    public bool isCar;
    public float delay;
    public virtual void OnEnable()
    {
        Invoke("Spawn", delay);
    }
    public virtual void OnDisable()
    {
        if (spawned && spawned.gameObject)
            UnityEngine.Object.Destroy(spawned.gameObject);
    }
    public virtual void Spawn()
    {
        spawned =
            (Transform) UnityEngine.Object.Instantiate(Resources.Load(spawnName, typeof(Transform)));
        spawned.position = transform.position;
        // Non-car spawns keep the prefab's own rotation.
        if (isCar)
            spawned.rotation = transform.rotation;
        spawned.parent = transform;
    }
    public virtual void Main()
    {
    }
}
