// Stand-in for EZ GUI's UIManager (not its code): only the input-blocking flag, kept.
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public bool blockInput;
}
