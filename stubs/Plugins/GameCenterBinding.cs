// Stand-in for Prime31's GameCenterBinding (not its code): Game Center is not available, no one is signed in;
// the calls do nothing.
public enum GameCenterLeaderboardTimeScope
{
    Today = 0,
    Week = 1,
    AllTime = 2
}

public static class GameCenterBinding
{
    public static bool isGameCenterAvailable() { return false; }

    public static bool isPlayerAuthenticated() { return false; }

    public static string playerAlias() { return ""; }

    public static void authenticateLocalPlayer() { }

    public static void showAchievements() { }

    public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope) { }

    public static void showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope timeScope, string leaderboardId) { }

    public static void reportAchievement(string identifier, float percentComplete) { }

    public static void reportScore(long score, string leaderboardId) { }
}
