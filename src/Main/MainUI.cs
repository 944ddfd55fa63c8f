/*
 * Runs the main menu: loads sounds and ads once per application run using GloVar flags, starts the
 * menu music and wires the play, leaderboard and free-games buttons. On Android the back key opens
 * an exit confirmation through AdManager. High scores flagged by GameUI are uploaded to the
 * platform leaderboard when the leaderboard is opened.
 */
using UnityEngine;

[System.Serializable]
public class MainUI : MonoBehaviour
{
	private Button btnPlay;
	
	public virtual void Awake()
	{
		btnPlay = GameObject.Find("BtnPlay").GetComponent<Button>();
		
		// The flag is static, so returning to this scene from the game does not load the sounds
		// again.
		if(GloVar.isSoundLoad == false) {
			GloVar.isSoundLoad = true;
			AudioManager.Load("bgm", "button", "gameOver", "specialJump");
			AudioManager.Load("platform0", "platform1", "platform2", "acorn", "bird", "protection");
			AudioManager.Load("fruit1", "fruit2", "fruit3", "fruit4", "fruit5", "fruit6", "fruit7");
		}
		
		// Restores full music volume, which GameUI lowers to 0.2 during play.
		AudioManager.SetMusicVolume(1);
	}
	
	public virtual void Start()
	{
		if(GloVar.isLoadAds == false) {
			GloVar.isLoadAds = true;
			AdManager.LoadGame();
		}
		
		AudioManager.PlayMusic("bgm", 0, false);
		btnPlay.AddClickEvent( (btn) => PlayGame() );
		GameObject.Find("BtnGameCenter").GetComponent<Button>().AddClickEvent( (btn) => ClickGameCenter() );
		GameObject.Find("BtnFreeGames").GetComponent<Button>().AddClickEvent( (btn) => ClickFreeGames() );
	}
	
	public virtual void Update()
	{
		if(Application.platform == RuntimePlatform.Android) {
			// AdManager.Esc blocks a second dialog while one is open; time is slowed almost to a
			// stop rather than set to 0.
			if(!AdManager.Esc && Input.GetKeyDown(KeyCode.Escape)) {
				string[] boxChoice = new string[]{"Yes","No"};
				AdManager.BuyConsume("Exit Game","Confirm?",boxChoice,"");
				AdManager.Esc = true;
				Time.timeScale = 0.0001f;
			}
		}
	}
	
	public virtual void PlayGame()
	{
		AudioManager.PlaySound("button");
		Application.LoadLevel("Game");
	}
	
	public virtual void ClickGameCenter()
	{
		if(Social.localUser.authenticated) {
			Social.ShowLeaderboardUI();
			// The upload runs after the leaderboard opens, whether the user was already signed in
			// or signs in now.
			UpdateGameCenterHighscore();
		} else {
			Social.localUser.Authenticate( (bool success) => {
        		if(success) {
        			Social.ShowLeaderboardUI();
        			UpdateGameCenterHighscore();
        		}
    		});
		}
	}
	
	public virtual void UpdateGameCenterHighscore()
	{
		if(Social.localUser.authenticated) {
			// The flag is cleared only on a successful report, so a failed upload is tried again
			// the next time the leaderboard opens.
			if(PlayerPrefs.GetInt("HighScoreNeedUpload", 0) == 1) {
				Social.ReportScore(PlayerPrefs.GetInt("Player HighScore"), GloVar.GCLeaderboardID, (bool success) => {
    				if(success) {
    					PlayerPrefs.SetInt("HighScoreNeedUpload", 0);
    				}
				});
			}
		}
	}
	
	public virtual void ClickFreeGames() { AdManager.FreeGame(); }
}
