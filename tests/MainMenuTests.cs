/*
 * Launches the Main scene through Play and checks the menu: one-time sound and ad loading, the
 * play button, the back-key exit box, the leaderboard and free games.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void MainMenuLoadsOnceAndPlays()
	{
		// Clearing both flags makes this launch load the sounds and ads.
		GloVar.isSoundLoad = false;
		GloVar.isLoadAds = false;
		Play.Launch();
		Assert.True(GloVar.isSoundLoad && GloVar.isLoadAds);
		Assert.Equal(1, Play.Count("music: bgm, volume 1"));
		Play.Run("click BtnPlay", "frames 1");
		Assert.Equal(1, Play.Count("sound: button"));
		Assert.Equal("Game", Application.loadedLevelName);
		
		Play.Run("click /UI/BtnPause", "click /UIMenuPause/BtnMenu", "frames 1");
		Assert.Equal("Main", Application.loadedLevelName);
		// Returning to Main loads no ads a second time but starts the music again.
		Assert.Equal(1, Play.Count("ads: loaded"));
		Assert.Equal(2, Play.Count("music: bgm, volume 1"));
	}
	
	[Fact]
	public void BackKeyShowsTheExitBoxOnceOnAndroid()
	{
		Play.Launch();
		// Two back presses show the exit box once and leave the time scale at 0.0001.
		Play.Run("key Escape", "frames 1", "key Escape", "frames 1");
		Assert.Equal(1, Play.Count("ads: box Exit Game Confirm? [Yes/No]"));
		Assert.True(AdManager.Esc);
		Assert.Equal(0.0001f, Time.timeScale);
		
		Play.Launch();
		// On iPhone, set after setup, the back key shows no box.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Play.Run("key Escape", "frames 1");
		Assert.Equal(0, Play.Count("ads: box Exit Game Confirm? [Yes/No]"));
	}
	
	[Fact]
	public void LeaderboardSignsInShowsAndReportsOnce()
	{
		Social.localUser.authenticated = false;
		PlayerPrefs.SetInt("Player HighScore", 42);
		PlayerPrefs.SetInt("HighScoreNeedUpload", 1);
		Play.Launch();
		// Two clicks sign in once, open the leaderboard both times and report the saved 42 once,
		// which clears the upload flag.
		Play.Run("click BtnGameCenter", "click BtnGameCenter");
		Assert.Equal(1, Play.Count("social: signed in"));
		Assert.Equal(2, Play.Count("social: leaderboard"));
		Assert.Equal(1, Play.Count("social: score 42 reported to YOUR_LEADERBOARD_ID"));
		Assert.Equal(0, PlayerPrefs.GetInt("HighScoreNeedUpload"));
	}
	
	[Fact]
	public void FreeGamesButton()
	{
		Play.Launch();
		Play.Run("click BtnFreeGames");
		Assert.Equal(1, Play.Count("ads: free games"));
	}
}
