/*
 * Drives the in-game HUD and the pause and result menus, and keeps score and high-score state in
 * the static GloVar fields. Awake looks up every scene object by path, Start loads the saved high
 * score and wires the buttons, and InitGame resets the HUD at the start of each run and on
 * restart. PlayerController calls UpdateDisplayAcorn and GameOver. UpdateScore turns reported
 * progress into the displayed score, widens the score border per digit and moves the squirrel
 * marker toward the high score.
 */
using UnityEngine;

[System.Serializable]
public class GameUI : MonoBehaviour
{
	private Button btnPause;
	
	private GameObject menuPause;
	private Button btnResume;
	private Button btnRestart;
	private Button btnMenu;
	
	private GameObject menuResult;
	private Button btnResultRestart;
	private Button btnResultMenu;
	
	
	private GameManager gameManager;
	private PlayerController playerController;
	
	
	private exSpriteFont fontCurrentScore;
	private exSpriteFont fontHighScore;
	
	private exSprite[] displayAcornSprites;
	/// <summary>
	/// One flag per acorn slot, recording which sprite the slot shows, so UpdateDisplayAcorn calls
	/// SetSprite only when a slot changes.
	/// </summary>
	private bool[] displayAcornStat = new bool[3];
	/// <summary>
	/// Atlas indices of the two acorn sprites: entry 0 is set for slots above the player size,
	/// entry 1 for slots at or below it.
	/// </summary>
	private int[] acornIndex;
	
	/// <summary>
	/// Next score at which the border grows; it is multiplied by 10 each time, so it follows the
	/// digit count (10, 100, 1000...).
	/// </summary>
	private float checkScoreBorderLimit = 10;
	
	private exSpriteFont scoreContainer;
	private exSpriteBorder scoreBorder;
	
	private exSprite displaySquirrelSprite;
	
	private GameObject displayPosition;
	private exSpriteFont fontPositionHighScore;
	private Transform displaySquirrel;
	
	private Button btnGameCenter;
	private string GCLeaderboardID;
	
	public virtual void Awake()
	{
		
		// Every lookup uses a fixed scene path or tag; GameObject.Find returns null for a missing
		// object, so the chained GetComponent calls fail if the hierarchy changes.
		menuPause = GameObject.Find("/UIMenuPause");
		menuResult = GameObject.Find("/UIMenuResult");
		
		btnPause	= GameObject.Find("/UI/BtnPause").GetComponent<Button>();
		
		btnResume	= GameObject.Find("/UIMenuPause/BtnResume").GetComponent<Button>();
		btnRestart	= GameObject.Find("/UIMenuPause/BtnRestart").GetComponent<Button>();
		btnMenu		= GameObject.Find("/UIMenuPause/BtnMenu").GetComponent<Button>();
		
		btnResultRestart = GameObject.Find("/UIMenuResult/BtnRestart").GetComponent<Button>();
		btnResultMenu	= GameObject.Find("/UIMenuResult/BtnMenu").GetComponent<Button>();
		
		fontCurrentScore = GameObject.Find("/UIMenuResult/FontScore").GetComponent(typeof(exSpriteFont)) as exSpriteFont;
		fontHighScore    = GameObject.Find("/UIMenuResult/FontHighScore").GetComponent(typeof(exSpriteFont)) as exSpriteFont;
		
		displayAcornSprites = new exSprite[3];
		for(int i = 0; i < displayAcornSprites.Length; i++) {
			displayAcornSprites[i] = GameObject.Find("/UI/DisplayAcorn/DisplayAcorn"+(i+1)).GetComponent<exSprite>();
		}
		
		acornIndex = new int[2];
		// Both indices are read from the first slot's atlas and used for all three slots, so the
		// slots are expected to share one atlas.
		acornIndex[0] = displayAcornSprites[0].atlas.GetIndexByName("displayAcorn0");
		acornIndex[1] = displayAcornSprites[0].atlas.GetIndexByName("displayAcorn1");
	
		scoreContainer = GameObject.FindWithTag("Score").GetComponent(typeof(exSpriteFont)) as exSpriteFont;
		scoreBorder = GameObject.Find("/UI/DisplayScore/BorderDisplayScore").GetComponent(typeof(exSpriteBorder)) as exSpriteBorder;
		
		displayPosition = GameObject.Find("/UI/DisplayPosition");
		fontPositionHighScore = GameObject.Find("/UI/DisplayPosition/FontHighScore").GetComponent<exSpriteFont>();
		displaySquirrel = GameObject.Find("/UI/DisplayPosition/DisplayPositionSquirrel").transform;
		
		gameManager			= GetComponent(typeof(GameManager)) as GameManager;
		playerController	= GameObject.FindWithTag("Player").GetComponent(typeof(PlayerController)) as PlayerController;
		
		AudioManager.SetMusicVolume(0.2f);
		
		// Keeps the screen awake during play; PauseGame restores the system setting and ResumeGame
		// turns it off again.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	public virtual void Start()
	{
		// Read before InitGame because InitGame uses it to decide whether to show the position
		// display; PlayerPrefs.GetInt returns 0 when no score is saved, which hides it.
		GloVar.highScore = PlayerPrefs.GetInt("Player HighScore");
		
		btnPause.AddClickEvent(PauseGame);
		btnResume.AddClickEvent(ResumeGame);
		btnRestart.AddClickEvent(RestartGame);
		btnResultRestart.AddClickEvent(RestartGame);
		
		btnMenu.AddClickEvent(BackToMenu);
		btnResultMenu.AddClickEvent(BackToMenu);
		
		InitGame();
	}
	
	public virtual void ClickGameCenter() { }
	
	public virtual void InitGame()
	{
		AdManager.Banner(true);
		
		// Clears both menus and restores normal time, undoing whatever PauseGame or GameOver left
		// behind.
		menuPause.SetActiveRecursively(false);
		menuResult.SetActiveRecursively(false);
		Time.timeScale = 1;
		GloVar.isPause = false;
		
		scoreContainer.text			= "0";
		
		checkScoreBorderLimit = 10;
		// Width for a one-digit score; UpdateScore adds 51 per extra digit.
		scoreBorder.width = 60;
		
		// Without a saved high score there is no target to measure against, so the marker display
		// is hidden and UpdateScore skips moving it.
		if(GloVar.highScore > 0) {
			displayPosition.SetActiveRecursively(true);
			
			fontPositionHighScore.text = ""+GloVar.highScore;
			
			Vector3 squirrelPos = displaySquirrel.localPosition;
			// y 0 is the bottom of the marker track and 200 marks the high score.
			squirrelPos.y = 0;
			displaySquirrel.localPosition = squirrelPos;
		} else {
			displayPosition.SetActiveRecursively(false);
		}
	}
	
	public virtual void PauseGame(Button btn)
	{
		// Pausing is ignored once the result menu is up, so the game-over screen cannot be covered
		// by the pause menu.
		if(menuResult.active) {
			return;
		}
		
		AdManager.Banner(false);
		
		AudioManager.PlaySound("button");
		
		// timeScale 0 stops physics and FixedUpdate; GloVar.isPause is also set because Platform
		// checks it directly.
		Time.timeScale = 0;
		menuPause.SetActiveRecursively(true);
		GloVar.isPause = true;
		
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	
	public virtual void ResumeGame(Button btn)
	{
		AdManager.Banner(true);
		
		AudioManager.PlaySound("button");
		
		Time.timeScale = 1;
		menuPause.SetActiveRecursively(false);
		GloVar.isPause = false;
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	public virtual void RestartGame(Button btn)
	{
		AudioManager.PlaySound("button");
		
		// The HUD is reset first, then the game manager, then the player, whose InitGame calls
		// back into UpdateDisplayAcorn.
		InitGame();
		gameManager.InitGame();
		playerController.InitGame();
	}
	
	public virtual void BackToMenu(Button btn)
	{
		AdManager.Banner(false);
		
		AudioManager.PlaySound("button");
		
		// Time is restored before loading the menu scene so it does not start frozen when left
		// from the pause menu.
		Time.timeScale = 1;
		GloVar.isPause = false;
		Application.LoadLevel("Main");
	}
	
	public virtual void GameOver()
	{
		AdManager.Banner(false);
		
		AdManager.GameOver();
		
		menuPause.SetActiveRecursively(false);
		menuResult.SetActiveRecursively(true);
		
		// A new record is saved and flagged with HighScoreNeedUpload; MainUI reports it to the
		// leaderboard and clears the flag once the upload succeeds.
		if(GloVar.currentScore > GloVar.highScore) {
			PlayerPrefs.SetInt("HighScoreNeedUpload", 1);
			PlayerPrefs.SetInt("Player HighScore", (int)GloVar.currentScore);
			GloVar.highScore = (int)GloVar.currentScore;
		}
		
		fontCurrentScore.text	= ""+Mathf.Floor(GloVar.currentScore);
		fontHighScore.text		= ""+Mathf.Floor(GloVar.highScore);
		
	}
	
	public virtual void UpdateDisplayAcorn(int playerSize)
	{
		for(int i = 0; i < displayAcornStat.Length; i++) {
			// Slot i (0-based) is set to the second sprite when playerSize is at least i+1; for
			// example size 2 changes slots 0 and 1 and leaves slot 2 on the first sprite.
			if(playerSize >= (i+1) && displayAcornStat[i] == false) {
				displayAcornStat[i] = true;
				displayAcornSprites[i].SetSprite(displayAcornSprites[i].atlas, acornIndex[1], false);
			}
			else if(playerSize < (i+1) && displayAcornStat[i] == true) {
				displayAcornStat[i] = false;
				displayAcornSprites[i].SetSprite(displayAcornSprites[i].atlas, acornIndex[0], false);
			}
		}
	}
	
	public virtual void UpdateScore(float addScore)
	{
		// Progress is scaled by 0.25 and divided by the aspect ratio: an addScore of 100 adds 100
		// * 0.25 / 1.778 ≈ 14.06.
		GloVar.behindScore += (addScore * 0.25f) / GloVar.aspectRatio;
		
		// behindScore may fall when addScore is negative, but currentScore only follows it upward,
		// so the shown score is the highest total reached.
		if(GloVar.behindScore > GloVar.currentScore) {
			GloVar.currentScore = GloVar.behindScore;
			scoreContainer.text = ""+Mathf.Floor(GloVar.currentScore);
			
			// Example: when the score first reaches 10 the limit becomes 100 and the width goes
			// from 60 to 111. Only one step is taken per call, so a jump past several powers of
			// ten widens the border over several calls.
			if(GloVar.currentScore >= checkScoreBorderLimit) {
				checkScoreBorderLimit *= 10;
				scoreBorder.width += 51;
			}
			
			if(GloVar.highScore > 0) {
				// Marker height is the fraction of the high score reached, times 200 and clamped:
				// a score of 50 against a high score of 200 puts it at y 50, and anything above
				// the high score stays at 200.
				float tmpPos = Mathf.Clamp((GloVar.currentScore/GloVar.highScore) * 200, 0, 200);
				Vector3 squirrelPos = displaySquirrel.localPosition;
				squirrelPos.y = tmpPos;
				displaySquirrel.localPosition = squirrelPos;
			}
		}
	}
}
