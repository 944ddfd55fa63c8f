using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// starts the example as a fresh launch on the Main scene and reads what it printed
static class Play
{
	public const float AspectRatio = 1.775f;
	static StringWriter output;
	
	public static void Launch()
	{
		// Each launch gets a fresh writer, so Count sees only output since the last Launch.
		Console.SetOut(output = new StringWriter());
		// Statics outlive a test, so undo what earlier tests changed. Tests run one at a time.
		Time.timeScale = 1;
		AdManager.Esc = false;
		Input.axes.Clear();
		Input.acceleration = Vector3.zero;
		Example.Setup();
	}
	
	// the Game scene with only its bottom row of platforms
	public static void Game()
	{
		Launch();
		Run("click BtnPlay", "frames 1");
		foreach(GameObject platform in Active("Platform").Where(p => p.transform.position.y > -300 * AspectRatio)) {
			platform.active = false;
		}
	}
	
	public static void Run(params string[] lines)
	{
		foreach(string line in lines) {
			Example.Run(line);
		}
	}
	
	// runs frames until the condition holds, at most ten seconds of them
	public static void Until(Func<bool> condition)
	{
		// 600 frames are ten seconds at sixty per second. A timeout fails the assertion below.
		for(int i = 0; i < 600 && !condition(); i++) {
			Run("frames 1");
		}
		Assert.True(condition());
	}
	
	/// <summary>
	/// Trim drops a trailing '\r', so lines compare equal on either line ending.
	/// </summary>
	public static string[] Lines { get { return output.ToString().Split('\n').Select(l => l.Trim()).ToArray(); } }
	public static int Count(string line) { return Lines.Count(l => l == line); }
	
	public static GameObject Find(string name) { return Engine.objects.First(o => o.name == name); }
	public static GameObject[] Active(string name) { return Engine.objects.Where(o => o.name == name && o.active).ToArray(); }
	public static GameObject Squirrel { get { return Find("Character"); } }
	
	// puts a pooled pickup or bird on the squirrel, offset by dy
	public static GameObject Place(string name, float dy = 0)
	{
		// This throws if no inactive object of this name is left in the pool.
		GameObject placed = Engine.objects.First(o => o.name == name && !o.active);
		placed.transform.position = Squirrel.transform.position + new Vector3(0, dy, 0);
		placed.active = true;
		return placed;
	}
}
