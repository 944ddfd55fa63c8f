// Plays Unity's part for the game: registers the Main and Game scenes, the prefabs and the sounds that the scripts look up,
// sets a phone's screen, loads Main, then runs frames on commands typed one a line.
using System;
using System.Linq;
using UnityEngine;

public static class Example
{
	/// <summary>
	/// Setup runs once before any command; the loop ends when ReadLine returns null at the end of
	/// input, and each line, blank or not, goes to Run.
	/// </summary>
	public static void Main()
	{
		Setup();
		string line;
		while((line = Console.ReadLine()) != null) {
			Run(line);
		}
	}
	
	public static void Setup()
	{
		// The scenes must be registered before the load at the end of this method, because
		// Engine.LoadLevel calls scenes[name]() and an unknown name would throw.
		// Application.LoadLevel only records the name, and Engine.Frame(0) does the load: it
		// builds Main, wakes its objects and sends Start with no time passing, so no physics step
		// runs before the first command.
		Screen.width = 640;
		Screen.height = 1136;
		Application.platform = RuntimePlatform.Android;
		Engine.scenes["Main"] = BuildMain;
		Engine.scenes["Game"] = BuildGame;
		// Each clip's name is set to its sound so that the AudioSource stub can print which sound
		// plays.
		foreach(string sound in "bgm button gameOver specialJump platform0 platform1 platform2 acorn bird protection fruit1 fruit2 fruit3 fruit4 fruit5 fruit6 fruit7".Split(' ')) {
			Resources.Add("Sounds/" + sound, new AudioClip { name = sound });
		}
		// Resources.Add takes each prefab out of Engine.objects, so a prefab is never found, woken
		// or updated itself, only its copies. Platform and Bird boxes are solid and give
		// OnCollisionEnter; the others are triggers.
		Resources.Add("Prefabs/Platform", Prefab<Platform>("Platform", "Platform", 100, 24, false, "platform1", "platform2", "platform3"));
		Resources.Add("Prefabs/Acorn", Prefab<Acorn>("Acorn", "Untagged", 40, 40, true, "acorn"));
		Resources.Add("Prefabs/Fruit", Prefab<Fruit>("Fruit", "Untagged", 40, 40, true, "fruit1", "fruit2", "fruit3", "fruit4", "fruit5", "fruit6"));
		Resources.Add("Prefabs/Bird", Prefab<Bird>("Bird", "Bird", 60, 40, false, "bird"));
		Resources.Add("Prefabs/Protection", Prefab<Protection>("Protection", "Untagged", 40, 40, true, "protection"));
		Application.LoadLevel("Main");
		Engine.Frame(0);
	}
	
	/// <summary>
	/// The components are added in this order: Transform, exSprite (when sprites are given),
	/// exSpriteAnimation, BoxCollider, then T. GetComponent returns the first match in that order.
	/// </summary>
	static GameObject Prefab<T>(string name, string tag, float width, float height, bool isTrigger, params string[] sprites) where T : MonoBehaviour, new()
	{
		GameObject prefab = Make(name, null, 0, 0, sprites);
		prefab.tag = tag;
		prefab.AddComponent<exSpriteAnimation>();
		Box(prefab, width, height).isTrigger = isTrigger;
		prefab.AddComponent<T>();
		return prefab;
	}
	
	// an object at x, y under its parent, drawing the first of its sprites
	static GameObject Make(string name, GameObject parent, float x, float y, params string[] sprites)
	{
		GameObject made = new GameObject(name);
		// A null parent makes a root object, and localPosition is then its world position.
		made.transform.parent = parent?.transform;
		made.transform.localPosition = new Vector3(x, y, 0);
		// An object made without sprites gets no exSprite, so "show" lists it only if it has a
		// font.
		if(sprites.Length > 0) {
			made.AddComponent<exSprite>().atlas = new exAtlas(sprites);
		}
		return made;
	}
	
	static BoxCollider Box(GameObject gameObject, float width, float height)
	{
		BoxCollider box = gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, 1);
		return box;
	}
	
	static GameObject Btn(string name, GameObject parent, float x, float y)
	{
		// The button draws a sprite of its own name, and its Button component is what the "click"
		// command checks for.
		GameObject button = Make(name, parent, x, y, name);
		button.AddComponent<Button>();
		return button;
	}
	
	static exSpriteFont Font(string name, GameObject parent, float x, float y)
	{
		return Make(name, parent, x, y).AddComponent<exSpriteFont>();
	}
	
	static void BuildMain()
	{
		Make("Title", null, 0, 300, "title");
		Btn("BtnPlay", null, 0, 0);
		Btn("BtnGameCenter", null, -150, -200);
		Btn("BtnFreeGames", null, 150, -200);
		Make("MainUI", null, 0, 0).AddComponent<MainUI>();
	}
	
	static void BuildGame()
	{
		GameObject background = Make("Backgroundloop", null, 0, 0);
		background.tag = "Backgroundloop";
		background.AddComponent<MoveBackground>();
		Make("BgClouds", background, 0, 0, "bgClouds");
		Make("BgTree1s", background, 0, 0, "bgTree1s");
		Make("BgTree2s", background, 0, 0, "bgTree2s");
		
		// The mass of 0.01 only scales AddForce, which adds force / mass: a force of 1 adds 100 to
		// the velocity per second. Gravity pulls the character the same at any mass.
		GameObject character = Make("Character", null, 0, -200);
		character.tag = "Player";
		character.AddComponent<Rigidbody>().mass = 0.01f;
		Box(character, 60, 60);
		Make("Body", character, 0, 0, "squirrel").AddComponent<exSpriteAnimation>();
		Make("ProtectionEffect", character, 0, 0, "protectionEffect").AddComponent<Animation>();
		Make("SmokeParticle", character, 0, -40).AddComponent<ParticleSystem>();
		// Physics.Step counts the body's own box and its direct children's boxes as the body's
		// own. This smaller trigger therefore moves with the character and is tested against the
		// other objects.
		GameObject playerCollision = Make("PlayerCollision", character, 0, 0);
		playerCollision.tag = "PlayerCollision";
		Box(playerCollision, 40, 40).isTrigger = true;
		character.AddComponent<PlayerController>();
		
		GameObject ui = Make("UI", null, 0, 0);
		Btn("BtnPause", ui, 270, 520);
		GameObject displayAcorn = Make("DisplayAcorn", ui, -250, 520);
		for(int i = 1; i <= 3; i++) {
			// With i = 1, 2, 3, the local x is 0, 40 and 80, so the three icons sit at world x
			// -250, -210 and -170.
			Make("DisplayAcorn" + i, displayAcorn, i * 40 - 40, 0, "displayAcorn0", "displayAcorn1");
		}
		GameObject displayScore = Make("DisplayScore", ui, 0, 520);
		// Only this FontScore is tagged, so Status reads the score here and not from the result
		// menu's FontScore.
		Font("FontScore", displayScore, 0, 0).gameObject.tag = "Score";
		Make("BorderDisplayScore", displayScore, 0, 0).AddComponent<exSpriteBorder>();
		GameObject displayPosition = Make("DisplayPosition", ui, 290, -200);
		Font("FontHighScore", displayPosition, 0, 210);
		Make("DisplayPositionSquirrel", displayPosition, 0, 0, "positionSquirrel");
		
		GameObject menuPause = Make("UIMenuPause", null, 0, 0, "menuPause");
		Btn("BtnResume", menuPause, 0, 100);
		// BtnRestart and BtnMenu each exist under both menus. "click" with a bare name takes the
		// first active match, so a path such as /UIMenuResult/BtnMenu picks one.
		Btn("BtnRestart", menuPause, 0, 0);
		Btn("BtnMenu", menuPause, 0, -100);
		
		GameObject menuResult = Make("UIMenuResult", null, 0, 0, "menuResult");
		Font("FontScore", menuResult, 0, 150);
		Font("FontHighScore", menuResult, 0, 50);
		Btn("BtnRestart", menuResult, -100, -100);
		Btn("BtnMenu", menuResult, 100, -100);
		
		GameObject mainScript = Make("MainScript", null, 0, 0);
		// GameUI is added before GameManager, so in each Start, FixedUpdate and Update pass it is
		// called first.
		mainScript.AddComponent<GameUI>();
		mainScript.AddComponent<GameManager>();
	}
	
	public static void Run(string line)
	{
		// With a count of 2, the first word is the command and the rest of the line is the
		// argument. A missing argument is "", which fails TryParse.
		string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		string command = words.Length > 0 ? words[0] : "";
		string argument = words.Length > 1 ? words[1] : "";
		bool isNumber = float.TryParse(argument, out float number);
		if(command == "frames" && isNumber) {
			// The loop compares against a float, so "frames 2.5" runs frames for i = 0, 1 and 2,
			// that is three. The first 1/60 s frame runs no physics step (0.0167 < 0.02), and the
			// second runs one.
			for(int i = 0; i < number; i++) {
				Engine.Frame(1f / 60);
			}
			Status();
		} else if(command == "click" && GameObject.Find(argument)?.GetComponent<Button>() != null) {
			GameObject.Find(argument).SendMessage("OnMouseUpAsButton");
		} else if(command == "axis" && isNumber) {
			Input.axes["Horizontal"] = number;
		} else if(command == "tilt" && isNumber) {
			Input.acceleration.x = number;
		} else if(command == "key" && Enum.TryParse(argument, out KeyCode key)) {
			// keysDown is cleared at the end of every Frame, so a key counts only in the next
			// frame run.
			Input.keysDown.Add(key);
		} else if(command == "show") {
			foreach(GameObject shown in Engine.objects.Where(o => o.active)) {
				exSprite sprite = shown.GetComponent<exSprite>();
				exSpriteFont font = shown.GetComponent<exSpriteFont>();
				if(sprite != null || font != null) {
					// Positions are rounded to whole units. A font shows its text in quotes, and a
					// sprite shows its atlas element at its current index.
					Console.WriteLine(Path(shown.transform) + " " + Math.Round(shown.transform.position.x) + " " + Math.Round(shown.transform.position.y) + " " + (font != null ? "\"" + font.text + "\"" : sprite.atlas.elements[sprite.index]));
				}
			}
		} else {
			Console.WriteLine("usage: frames N | click PATH | axis X | tilt X | key NAME | show");
		}
	}
	
	static string Path(Transform transform)
	{
		// The recursion puts "/" before each name, for example "/UI/BtnPause", which is the form
		// Find and "click" accept.
		return (transform.parent == null ? "" : Path(transform.parent)) + "/" + transform.gameObject.name;
	}
	
	// the scene, the score, the high score, the squirrel's place and the menu that shows
	static void Status()
	{
		GameObject score = GameObject.FindWithTag("Score");
		GameObject squirrel = Engine.objects.FirstOrDefault(o => o.tag == "Player");
		// GameObject.Find skips inactive objects, so a menu counts only while it is active. The
		// pause menu is checked first.
		string menu = GameObject.Find("/UIMenuPause") != null ? "pause" : GameObject.Find("/UIMenuResult") != null ? "result" : "none";
		// In Main no object is tagged Score. The null text then concatenates as empty, giving
		// "score , high score ...".
		Console.WriteLine(Application.loadedLevelName + ": score " + score?.GetComponent<exSpriteFont>().text + ", high score " + GloVar.highScore
			+ ", squirrel " + (squirrel == null ? "-" : Math.Round(squirrel.transform.position.x) + " " + Math.Round(squirrel.transform.position.y)) + ", menu " + menu);
	}
}
