// Stand-in for the ad and in-app purchase service that the game calls: it shows no ad and sells nothing,
// but writes a line for what a player would see.
using System;

public class AdManager
{
	static public bool Esc;
	
	static public void LoadGame() { Console.WriteLine("ads: loaded"); }
	static public void Banner(bool show) { Console.WriteLine("ads: banner " + (show ? "shown" : "hidden")); }
	static public void GameOver() { Console.WriteLine("ads: game over"); }
	static public void FreeGame() { Console.WriteLine("ads: free games"); }
	
	// shows a box with its choices; no purchase is made
	static public void BuyConsume(string title, string message, string[] choices, string productId)
	{
		Console.WriteLine("ads: box " + title + " " + message + " [" + string.Join("/", choices) + "]");
	}
}
