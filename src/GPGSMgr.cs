/*
 * Wraps the Google Play Games social platform in one persistent Unity component. Awake keeps a
 * single instance alive across scenes. InitializeGPGS activates the platform and must run before
 * LoginGPGS, whose asynchronous callback stores the result in bLogin. Achievement and leaderboard
 * reporting read game state from Info and BData and do nothing unless bLogin is true. The last
 * signed-in user name is cached in PlayerPrefs so it can still be shown while signed out.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class GPGSMgr : MonoBehaviour 
{
	/// <summary>
	/// Holds the last authentication result. It is cleared by InitializeGPGS and LogoutGPGS, set by
	/// LoginCallBackGPGS, and gates both reporting methods.
	/// </summary>
	public bool bLogin {set; get;}

    public static GPGSMgr single;
	void Awake() 
	{
		// A second copy, for example from reloading the scene that contains this object, destroys
		// its own GameObject and returns before touching single, so the first instance stays the
		// referenced one.
		if (GPGSMgr.single != null) 
		{
			Destroy(base.gameObject);
			return;
		}
		GPGSMgr.single =  this;
		DontDestroyOnLoad(base.gameObject);
	}

	public void InitializeGPGS()
	{
		bLogin = false;
		// Makes PlayGamesPlatform the active Social implementation, so every Social call below
		// goes to it; the cast of Social.Active in LogoutGPGS depends on this having run.
		PlayGamesPlatform.Activate ();
	}	

	public void LoginGPGS()
	{
		if (Social.localUser.authenticated == false) 
		{
			// Authenticate completes later through the callback, so bLogin is unchanged when this
			// returns. An already authenticated user skips the call, so bLogin is not refreshed
			// here.
			Social.localUser.Authenticate (LoginCallBackGPGS);
		}
	}

	public void LoginCallBackGPGS( bool result)
	{
		bLogin = result;
		if (bLogin) 
		{
			// Called only for its side effect of caching the user name in PlayerPrefs; the
			// returned string is discarded.
			GetNameGPGS ();			
		}
	}

	public void LogoutGPGS()
	{
		if (Social.localUser.authenticated == true) 
		{
			((PlayGamesPlatform)Social.Active).SignOut();
			// bLogin is cleared only when a signed-in user was present.
			bLogin = false;
		}
	}

	public Texture2D GetImageGPGS()
	{
		if (Social.localUser.authenticated) 
		{
			return Social.localUser.image;
		}

		// Callers get null whenever no user is signed in.
		return null;
	}

	public string GetNameGPGS()
	{
		if (Social.localUser.authenticated) 
		{
			PlayerPrefs.SetString ("UserName", Social.localUser.userName );
			return Social.localUser.userName;
		}

		// Falls back to the last cached name, or "You" if no name was ever saved.
		return PlayerPrefs.GetString("UserName", "You");
	}

	public void ShowAchievement()
	{
		Social.ShowAchievementsUI ();
	}

	public void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI ();
	}

	public void CheckAchievement()
	{
		if (bLogin == false) 
		{
			return;
		}

        // Level thresholds are cumulative: every threshold reached reports 100 percent on each
        // call. For example, level 25 reports the 5, 10 and 20 achievements every time, and the
        // success flag is ignored.
        if((int)Info.nLevel >= 5)          Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_5", 100.0f, (bool success) => {});
        if ((int)Info.nLevel >= 10)        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_10", 100.0f, (bool success) => {});
        if ((int)Info.nLevel >= 20)        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_20", 100.0f, (bool success) => { });
        if ((int)Info.nLevel >= 30)        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_30", 100.0f, (bool success) => { });
        if ((int)Info.nLevel >= 40)        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_40", 100.0f, (bool success) => { });
        if ((int)Info.nLevel >= 50)        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_50", 100.0f, (bool success) => { });
        if ((int)Info.nLevel >= 60)        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_60", 100.0f, (bool success) => { });
        if ((int)Info.nLevel >= 70)        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_70", 100.0f, (bool success) => { });
        if ((int)Info.nLevel >= 80)        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_80", 100.0f, (bool success) => { });
        if ((int)Info.nLevel >= 90)        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_90", 100.0f, (bool success) => { });
        if ((int)Info.nLevel >= 99)     Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_99", 100.0f, (bool success) => { });

        // Counts are compared with the number of keys in the matching BData dictionary. An empty
        // dictionary makes the condition true even with a count of zero.
        if (Info.nCountChar >= BData.dictUnit.Keys.Count)        Social.ReportProgress("ACHIEVEMENT_ID_ALL_CHAR", 100.0f, (bool success) => { });
        if (Info.nCountItem >= BData.dictEquip.Keys.Count)       Social.ReportProgress("ACHIEVEMENT_ID_ALL_ITEM", 100.0f, (bool success) => { });
        if (Info.nCountPet >= BData.dictPet.Keys.Count)         Social.ReportProgress("ACHIEVEMENT_ID_ALL_PET", 100.0f, (bool success) => { });
        // One fully upgraded entry is enough for each of these three achievements.
        if (Info.nCountMaxChar >= 1)                              Social.ReportProgress("ACHIEVEMENT_ID_MAX_CHAR", 100.0f, (bool success) => { });
        if (Info.nCountMaxItem >= 1)                             Social.ReportProgress("ACHIEVEMENT_ID_MAX_ITEM", 100.0f, (bool success) => { });
        if (Info.nCountMaxPet >= 1)                              Social.ReportProgress("ACHIEVEMENT_ID_MAX_PET", 100.0f, (bool success) => { });

        if (Info.nCountMaxChar >= BData.dictUnit.Keys.Count)     Social.ReportProgress("ACHIEVEMENT_ID_ALL_MAX_CHAR", 100.0f, (bool success) => { });
        if (Info.nCountMaxItem >= BData.dictEquip.Keys.Count)    Social.ReportProgress("ACHIEVEMENT_ID_ALL_MAX_ITEM", 100.0f, (bool success) => { });
        if (Info.nCountMaxPet >= BData.dictPet.Keys.Count)      Social.ReportProgress("ACHIEVEMENT_ID_ALL_MAX_PET", 100.0f, (bool success) => { });

        // Stage thresholds run from 1 to 11 and are also cumulative; nMaxStage 3 reports STAGE_1,
        // STAGE_2 and STAGE_3.
        if ((int)Info.save.stat.nMaxStage >= 1)             Social.ReportProgress("ACHIEVEMENT_ID_STAGE_1", 100.0f, (bool success) => { });
        if ((int)Info.save.stat.nMaxStage >= 2)             Social.ReportProgress("ACHIEVEMENT_ID_STAGE_2", 100.0f, (bool success) => { });
        if ((int)Info.save.stat.nMaxStage >= 3)             Social.ReportProgress("ACHIEVEMENT_ID_STAGE_3", 100.0f, (bool success) => { });
        if ((int)Info.save.stat.nMaxStage >= 4)             Social.ReportProgress("ACHIEVEMENT_ID_STAGE_4", 100.0f, (bool success) => { });
        if ((int)Info.save.stat.nMaxStage >= 5)             Social.ReportProgress("ACHIEVEMENT_ID_STAGE_5", 100.0f, (bool success) => { });
        if ((int)Info.save.stat.nMaxStage >= 6)             Social.ReportProgress("ACHIEVEMENT_ID_STAGE_6", 100.0f, (bool success) => { });
        if ((int)Info.save.stat.nMaxStage >= 7)             Social.ReportProgress("ACHIEVEMENT_ID_STAGE_7", 100.0f, (bool success) => { });
        if ((int)Info.save.stat.nMaxStage >= 8)             Social.ReportProgress("ACHIEVEMENT_ID_STAGE_8", 100.0f, (bool success) => { });
        if ((int)Info.save.stat.nMaxStage >= 9)             Social.ReportProgress("ACHIEVEMENT_ID_STAGE_9", 100.0f, (bool success) => { });  
        if ((int)Info.save.stat.nMaxStage >= 10)            Social.ReportProgress("ACHIEVEMENT_ID_STAGE_10", 100.0f, (bool success) => { });
        if ((int)Info.save.stat.nMaxStage >= 11)            Social.ReportProgress("ACHIEVEMENT_ID_STAGE_11", 100.0f, (bool success) => { });        
	}

	public void ReportLeaderBoard()
	{
		// Submits four stored best values, each cast to int, and discards the success result of
		// every submission.
		if ( bLogin == false) 
		{
			return;
		}

		//MaxScore
        Social.ReportScore((int)Info.save.nMaxScore, "LEADERBOARD_ID_MAX_SCORE", (bool success) => { });
		//MaxCombo
        Social.ReportScore((int)Info.save.stat.nMaxCombo, "LEADERBOARD_ID_MAX_COMBO", (bool success) => { });
		//MaxPerfect
        Social.ReportScore((int)Info.save.stat.nMaxPerfect, "LEADERBOARD_ID_MAX_PERFECT", (bool success) => { });
		//MaxGold
        Social.ReportScore((int)Info.save.nMaxGold, "LEADERBOARD_ID_MAX_GOLD", (bool success) => { });
	}
}
