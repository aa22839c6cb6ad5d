// Stand-in for the game's Amazon GameCircle sign-in hook (not Amazon's code): there is no sign-in service
// here, so instance stays null and the game logs "No Instance of GameCircleManager".
using UnityEngine;

public class GameCircle : MonoBehaviour
{
    public static GameCircle instance;

    public void ShowProfile() { }
}
