/*
 * An empty MonoBehaviour with no fields and an empty Main method.
 */
using System;
using UnityEngine;

[Serializable]
public class MainMenu : MonoBehaviour
{
    public virtual void Main()
    {
    }
}
