/*
 * On startup, shows the game version on a debug text object, frees unused assets and memory, then
 * loads the level GameManager names for index 0.
 */
using UnityEngine;

[System.Serializable]
public class JumpToMenu : MonoBehaviour
{
    public void Awake()
    {
        // The scene must contain an object with this exact name and a GUIText component.
        var  version = GameObject.Find("DEBUG_VersionDisplay");
        version.guiText.text = ("v" + GameManager.gameVersion);
    }

    public void Start()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        if (GameManager.isHD)
        {
        Application.LoadLevel(GameManager.levelFileNameString(0));
        }
        else
        {
        Application.LoadLevel(GameManager.levelFileNameString(0));
        }
    }
}
