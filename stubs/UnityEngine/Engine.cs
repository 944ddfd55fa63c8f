// Stand-in for the Unity engine's player loop and services: the frame loop that calls the scripts, scene loading, Resources,
// Time, Input, Screen, Application, PlayerPrefs kept in memory, and Social as a plain sign-in and leaderboard service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// the host's side of the engine: it registers the scenes' builders and runs the frames
	public static class Engine
	{
		public record Call(MonoBehaviour script, string methodName, float time);
		
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> kept = new List<GameObject>();
		internal static List<Call> invokes = new List<Call>();
		private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static float fixedTime;
		
		public static IEnumerable<Transform> Roots() { return objects.Where(o => o.transform.parent == null).Select(o => o.transform).ToList(); }
		
		// one frame: Start, FixedUpdate and the physics step at each 0.02 s of scaled time, Update, then the invokes that are due
		public static void Frame(float seconds)
		{
			LoadLevel();
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			SendLive("Start", s => !s.started && (s.started = true));
			for(fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime) {
				SendLive("FixedUpdate", s => true);
				Physics.Step(Time.fixedDeltaTime);
			}
			SendLive("Update", s => true);
			foreach(Call call in invokes.Where(c => c.time <= Time.time).ToList()) {
				invokes.Remove(call);
				Send(call.script, call.methodName);
			}
			Input.keysDown.Clear();
			LoadLevel();
		}
		
		private static void SendLive(string methodName, Func<MonoBehaviour, bool> which)
		{
			foreach(MonoBehaviour script in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList()) {
				if(script.live && script.enabled && which(script)) {
					Send(script, methodName);
				}
			}
		}
		
		internal static void Send(MonoBehaviour script, string methodName, object value = null)
		{
			(Type, string) key = (script.GetType(), methodName);
			if(!methods.TryGetValue(key, out MethodInfo method)) {
				methods[key] = method = key.Item1.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
		
		// Awake the first time an object of the scene is active, OnEnable each time it becomes active
		internal static void Wake(GameObject gameObject)
		{
			if(!objects.Contains(gameObject)) {
				return;
			}
			foreach(MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList()) {
				bool wasLive = script.live;
				script.live = gameObject.active;
				if(script.live && !script.awoken) {
					script.awoken = true;
					Send(script, "Awake");
				}
				if(script.live && !wasLive) {
					Send(script, "OnEnable");
				}
			}
			foreach(Transform child in gameObject.transform.children.ToList()) {
				Wake(child.gameObject);
			}
		}
		
		// drops the scene's objects but those kept, builds the next scene and wakes its objects
		private static void LoadLevel()
		{
			string name = Application.levelToLoad;
			if(name == null) {
				return;
			}
			Application.levelToLoad = null;
			objects.RemoveAll(o => !kept.Contains(o.transform.root.gameObject));
			invokes.RemoveAll(c => !objects.Contains(c.script.gameObject));
			int first = objects.Count;
			scenes[name]();
			Application.loadedLevelName = name;
			foreach(GameObject root in objects.Skip(first).Where(o => o.transform.parent == null).ToList()) {
				Wake(root);
			}
		}
	}
	
	public static class Time
	{
		public static float deltaTime, time;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}
	
	public enum RuntimePlatform { OSXEditor, IPhonePlayer, Android }
	
	public static class Application
	{
		public static RuntimePlatform platform;
		public static string loadedLevelName;
		internal static string levelToLoad;
		
		// the scene is loaded at the end of the frame
		public static void LoadLevel(string name) { levelToLoad = name; }
	}
	
	public static class Resources
	{
		private static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		
		// the host registers an asset; a GameObject registered here is a prefab and leaves the scene
		public static void Add(string path, Object asset)
		{
			assets[path] = asset;
			Engine.objects.RemoveAll(o => o.transform.root.gameObject == asset);
		}
		
		public static Object Load(string path) { return assets.TryGetValue(path, out Object asset) ? asset : null; }
	}
	
	public enum KeyCode { None, Escape }
	
	// the host sets what the player holds and presses
	public static class Input
	{
		public static Vector3 acceleration;
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}
	
	public static class Screen
	{
		public static int width, height, sleepTimeout;
	}
	
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
	
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> ints = new Dictionary<string, int>();
		
		public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int value) ? value : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}
	
	public class LocalUser
	{
		public bool authenticated;
		
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Console.WriteLine("social: signed in");
			callback(true);
		}
	}
	
	public static class Social
	{
		public static LocalUser localUser = new LocalUser();
		
		public static void ShowLeaderboardUI() { Console.WriteLine("social: leaderboard"); }
		
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("social: score " + score + " reported to " + board);
			callback(true);
		}
	}
}
