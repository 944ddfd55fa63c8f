/*
 * Static state shared across scripts and across scene loads: run flags, score totals, the saved
 * high score, scaling constants, and the one-time load flags checked by MainUI.
 */
using UnityEngine;

[System.Serializable]
public class GloVar : MonoBehaviour
{
	static public bool isFlying;
	static public bool isProtected;
	static public bool isPause;
	
	static public float currentScore;
	static public float behindScore;
	static public int highScore;
	
	static public int totalPlatform;
	
	static public float platformLimit 		= 683;
	static public float aspectRatio 			= 1.778f;
	
	static public string GCLeaderboardID = "YOUR_LEADERBOARD_ID";
	
	static public bool isSoundLoad;
	static public bool isLoadAds;
}
