/*
 * Handles Game Center sign-in and shows its leaderboard and achievement screens. Start asks for
 * authentication once per run, using a static flag that every instance shares. Both show methods
 * first request sign-in if the player isn't authenticated. They then open the Game Center screen
 * only when SocialKit reports Game Center as active. The achievements method also opens a
 * GameCircle profile when an instance exists.
 */
using UnityEngine;

[System.Serializable]
public class GameCenterHandlers : MonoBehaviour
{
    [System.NonSerialized]
    public static bool isStartupCheckCompleted;

    public void Start()
    {
        if ((!isStartupCheckCompleted && GameCenterBinding.isGameCenterAvailable()))
        {
        GameCenterBinding.authenticateLocalPlayer();
        isStartupCheckCompleted = true;
        }
    }

    public virtual void LoginToGameCenterIfNecessary()
    {
        if (GameCenterBinding.isGameCenterAvailable())
        {
            if ((!GameCenterBinding.isPlayerAuthenticated()))
            {
                Debug.Log("authenticateLocalPlayer");
                GameCenterBinding.authenticateLocalPlayer();
            }
        }
    }

    public virtual void ShowGameCenterLeaderboards()
    {
        LoginToGameCenterIfNecessary();
        Debug.Log("ShowGameCenterLeaderboards");
        var  isGameCenterAvailable = GameCenterBinding.isGameCenterAvailable();
        var  isGameCenterPlayerAuthenticated = GameCenterBinding.isPlayerAuthenticated();
        var  isSocialCheckPassed = SocialKit.isGameCenterActive;
        Debug.Log(("isGameCenterAvailable = " + isGameCenterAvailable));
        Debug.Log(("isGameCenterPlayerAuthenticated = " + isGameCenterPlayerAuthenticated));
        Debug.Log(("isSocialCheckPassed = " + isSocialCheckPassed));
        if (SocialKit.isGameCenterActive)
        {
            Debug.Log("showLeaderboardWithTimeScope");
            // The leaderboard id is the loaded scene name, with "_pad" added on HD; for example,
            // scene "Level3" on HD gives "Level3_pad".
            var  levelToDisplay = (string.Empty + Application.loadedLevelName);
            if (GameManager.isHD)
            {
            levelToDisplay = (levelToDisplay + "_pad");
            }
            Debug.Log(((("Attempt to display a leaderboard <" + levelToDisplay) + ">")));
            // If the id matches levelFileNameString(0), the default leaderboard opens instead of a
            // named one.
            if ((levelToDisplay == GameManager.levelFileNameString(0)))
            {
            GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
            }
            else
            {
            GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime, levelToDisplay);
            }
        }
    }

    public virtual void ShowGameCenterAchievements()
    {
        // Calls made in the first second after a level loads do nothing.
        if ((!((Time.timeSinceLevelLoad >= 1))))
        {
        return;
        }
        LoginToGameCenterIfNecessary();
        Debug.Log("ShowGameCenterAchievements");
        if (SocialKit.isGameCenterActive)
        {
            Debug.Log("showAchievements");
            GameCenterBinding.showAchievements();
        }
        // The profile step runs whatever the Game Center state.
        Debug.Log("Showing Profile");
        if (GameCircle.instance)
        {
            GameCircle.instance.ShowProfile();
        }
        else
        {
            Debug.Log("No Instance of GameCircleManager");
        }
    }
}
