using UnityEngine;

// Achievements, leaderboards and the player's name, through Game Center when signed in.
// Unlocked achievements are remembered as P31Prefs "achievmentUnlocked_<id>" = 1 (the spelling the game reads).
public class SocialKit {
	static public bool isGameCenterActive {
		get { return GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated(); }
	}

	static public string playerAlias {
		get { return isGameCenterActive ? ( GameCenterBinding.playerAlias() ?? "" ) : ""; }
	}

	static public void UnlockAchievement( string id ) {
		UpdateAchievement( 100f, id );
	}

	static public void UpdateAchievement( float percent, string id ) {
		if( percent >= 100f ) {
			P31Prefs.SetInt( "achievmentUnlocked_" + id, 1 );
			P31Prefs.synchronize();
		}
		if( isGameCenterActive ) GameCenterBinding.reportAchievement( id, percent );
	}

	static public void SubmitHighScore( long score, string leaderboardId ) {
		if( isGameCenterActive ) GameCenterBinding.reportScore( score, leaderboardId );
	}
}
