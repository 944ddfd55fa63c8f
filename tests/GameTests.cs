/*
 * Drives the Game scene through Play and checks its rules: bounce speeds, platform odds, patrol
 * limits, screen wrap, scrolling, the score display, acorns and flight, fruit combos, the shield,
 * birds, pausing and the saved best score. Each test starts a fresh launch.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	static Rigidbody Body { get { return Play.Squirrel.rigidbody; } }
	static float Y { get { return Play.Squirrel.transform.position.y; } }
	static string Sprite(string name) { exSprite sprite = Play.Find(name).GetComponent<exSprite>(); return sprite.atlas.elements[sprite.index]; }
	static string Text(string path) { return GameObject.Find(path).GetComponent<exSpriteFont>().text; }
	
	// the highest speed up from the next bounce
	static float Bounce()
	{
		// Returns the larger of the upward speed on the first rising frame and the speed on the
		// frame after it.
		Play.Until(() => Body.velocity.y > 0);
		float top = Body.velocity.y;
		Play.Run("frames 1");
		return Math.Max(top, Body.velocity.y);
	}
	
	[Fact]
	public void BounceScrollAndScore()
	{
		Play.Game();
		// Counts the pools the scene builds, active or not: 30 platforms, 1 acorn, 40 fruit, 3
		// birds and 1 protection.
		Assert.Equal(new[] { 30, 1, 40, 3, 1 }, new[] { "Platform", "Acorn", "Fruit", "Bird", "Protection" }.Select(n => Engine.objects.Count(o => o.name == n)));
		Assert.Equal(7, Play.Active("Platform").Count(p => p.GetComponent<Platform>().type == 0));
		// The expected peak is 330 × 1.775 × 2 = 1171.5, less one 0.02 s step of 750 × 1.775
		// gravity (26.6), giving about 1144.9, within 1.
		Assert.Equal(330 * Play.AspectRatio * 2 - 750 * Play.AspectRatio * 0.02f, Bounce(), 1);
		Assert.Equal(1, Play.Count("sound: platform0"));
		
		// A huge push sends the squirrel far up, so the score passes 10, platforms are counted and
		// the near tree layer scrolls below zero.
		Body.velocity = Vector3.up * 3000;
		Play.Run("frames 30");
		Assert.True(float.Parse(Text("/UI/DisplayScore/FontScore")) > 10);
		Assert.True(GloVar.totalPlatform > 0);
		Assert.True(Play.Find("BgTree2s").transform.localPosition.y < 0);
	}
	
	[Fact]
	public void BreakableAndSpringPlatformsBounce()
	{
		// Bounce force by type. Type 1 expects 245 × 1.775 × 2 − 26.6 ≈ 843.1, and type 2 expects
		// about 1837.1.
		float[] force = { 330, 245, 525 };
		for(int type = 1; type < 3; type++) {
			Play.Game();
			GameObject platform = Play.Active("Platform").First(p => p.transform.position.x == 0);
			platform.GetComponent<Platform>().SetType(type);
			Assert.Equal(force[type] * Play.AspectRatio * 2 - 750 * Play.AspectRatio * 0.02f, Bounce(), 1);
			Assert.Equal(1, Play.Count("sound: platform" + type));
			// Only type 2 plays its bounce animation, and only type 1 drops within the next five
			// frames.
			Assert.Equal(type == 2, platform.GetComponent<exSpriteAnimation>().IsPlaying("PlatformBounce"));
			float y = platform.transform.position.y;
			Play.Run("frames 5");
			Assert.Equal(type == 1, platform.transform.position.y < y);
		}
	}
	
	[Fact]
	public void PlatformTypeOdds()
	{
		Play.Game();
		GameManager manager = Play.Find("MainScript").GetComponent<GameManager>();
		GloVar.totalPlatform = 29;
		// 2000 draws make missing a possible type unlikely. Below 30 platforms, only normal and
		// breakable appear.
		var before = Enumerable.Range(0, 2000).Select(i => manager.generatePlatformType()).Distinct().OrderBy(t => t);
		Assert.Equal(new[] { PlatformType.normal, PlatformType.breakable }, before);
		GloVar.totalPlatform = 30;
		var after = Enumerable.Range(0, 2000).Select(i => manager.generatePlatformType()).Distinct().OrderBy(t => t);
		Assert.Equal(new[] { PlatformType.normal, PlatformType.breakable, PlatformType.removable, PlatformType.move }, after);
	}
	
	[Fact]
	public void MovingPlatformsAndBirdsTurnAt330()
	{
		Play.Game();
		GameObject platform = Play.Place("Platform", 900);
		platform.GetComponent<Platform>().SetType(3);
		GameObject bird = Play.Place("Bird", 900);
		float[] platformX = new float[300], birdX = new float[300];
		for(int i = 0; i < 300; i++) {
			Play.Run("frames 1");
			platformX[i] = platform.transform.position.x;
			birdX[i] = bird.transform.position.x;
		}
		// Over 300 frames, both the platform and the bird reach x = ±330 but never pass it.
		Assert.Equal(new[] { -330f, 330f }, new[] { platformX.Min(), platformX.Max() });
		Assert.Equal(new[] { -330f, 330f }, new[] { birdX.Min(), birdX.Max() });
	}
	
	[Fact]
	public void AxisAndTiltMoveTheSquirrelThatWrapsPast401()
	{
		Play.Game();
		// Axis input alone carries the squirrel right until it reappears between −400 and −385.
		// Tilt alone then carries it left until it reappears between 350 and 400.
		Play.Run("axis 1");
		Play.Until(() => Play.Squirrel.transform.position.x < 0);
		Assert.InRange(Play.Squirrel.transform.position.x, -400, -385);
		Play.Run("axis 0", "tilt -1");
		Play.Until(() => Play.Squirrel.transform.position.x > 0);
		Assert.InRange(Play.Squirrel.transform.position.x, 350, 400);
	}
	
	[Fact]
	public void BackgroundLayersScrollAndWrap()
	{
		Play.Game();
		Play.Find("Backgroundloop").GetComponent<MoveBackground>().adjustBg(1500);
		// Scrolling by 1500 moves each layer by its own amount, and the rounded local y of each is
		// checked.
		Assert.Equal(new[] { -75f, -26f, -326f }, new[] { "BgClouds", "BgTree1s", "BgTree2s" }.Select(n => (float)Math.Round(Play.Find(n).transform.localPosition.y)));
	}
	
	[Fact]
	public void ScoreBorderWidensAndPositionSquirrelClimbs()
	{
		Play.Game();
		GameUI gameUI = Play.Find("MainScript").GetComponent<GameUI>();
		GloVar.highScore = 50;
		float[] scores = { 9.5f, 10.5f, 50, 100.5f };
		float[] widths = { 60, 111, 111, 162 };
		for(int i = 0; i < scores.Length; i++) {
			// Passes the raw value that should display as scores[i]: its offset from
			// GloVar.behindScore, times 4 × 1.775.
			gameUI.UpdateScore((scores[i] - GloVar.behindScore) * 4 * Play.AspectRatio);
			// The border grows by 51 per digit: 60 for one digit, 111 for two and 162 for three.
			Assert.Equal(widths[i], Play.Find("BorderDisplayScore").GetComponent<exSpriteBorder>().width);
			// The marker sits at score × 4, capped at 200. For example, 9.5 gives 38 and 100.5
			// gives 200.
			Assert.Equal(Math.Min(scores[i] * 4, 200), Play.Find("DisplayPositionSquirrel").transform.localPosition.y, 1);
		}
		Assert.Equal("100", Text("/UI/DisplayScore/FontScore"));
	}
	
	[Fact]
	public void AcornsLightTheDisplayAndTheThirdFlies()
	{
		Play.Game();
		for(int eaten = 1; eaten <= 2; eaten++) {
			Play.Place("Acorn");
			Play.Run("frames 2");
			Assert.Equal(new[] { eaten >= 1, eaten >= 2, false }, new[] { 1, 2, 3 }.Select(i => Sprite("DisplayAcorn" + i) == "displayAcorn1"));
			// Each acorn lights one more display and adds 150 × 1.775 to the downward gravity.
			// After two acorns, gravity is (−750 − 300) × 1.775 = −1863.75.
			Assert.Equal((-750 - eaten * 150) * Play.AspectRatio, Physics.gravity.y, 1);
		}
		GloVar.totalPlatform = 100;
		Play.Place("Acorn");
		Play.Run("frames 2");
		Assert.True(GloVar.isFlying);
		Assert.True(Play.Find("SmokeParticle").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(1, Play.Count("sound: specialJump"));
		// 240 frames later, flight still holds, the platform count is unchanged, more than seven
		// platforms are active and no pickups or birds are. After 15 more frames, flight ends.
		Play.Run("frames 240");
		Assert.True(GloVar.isFlying);
		Assert.Equal(100, GloVar.totalPlatform);
		Assert.True(Play.Active("Platform").Length > 7);
		Assert.Empty(new[] { "Acorn", "Fruit", "Bird" }.SelectMany(Play.Active));
		Play.Run("frames 15");
		Assert.False(GloVar.isFlying);
		Assert.Equal("displayAcorn0", Sprite("DisplayAcorn1"));
	}
	
	[Fact]
	public void FruitRunsAndCombos()
	{
		Play.Game();
		// After a strong jump at 35 platforms, all 40 fruit are active, and their pool order runs
		// from lowest to highest.
		GloVar.totalPlatform = 35;
		Body.velocity = Vector3.up * 1500;
		Play.Run("frames 30");
		GameObject[] fruits = Play.Active("Fruit");
		Assert.Equal(40, fruits.Length);
		Assert.Equal(fruits.OrderBy(f => f.transform.position.y), fruits);
		
		foreach(GameObject fruit in fruits) {
			fruit.active = false;
		}
		// Each fruit dropped on a falling squirrel gives a normal bounce. The sound number climbs
		// from 1 to 7 and stays at 7, then starts again at 1 after the 80-frame wait.
		for(int i = 0; i < 9; i++) {
			Play.Run(i == 8 ? "frames 80" : "frames 1");
			Body.velocity = Vector3.up * -1;
			Play.Place("Fruit");
			Assert.Equal(330 * Play.AspectRatio * 2 - 750 * Play.AspectRatio * 0.02f, Bounce(), 1);
		}
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 7, 1 }.Select(n => "sound: fruit" + n), Play.Lines.Where(l => l.StartsWith("sound: fruit")));
		
		GloVar.isFlying = true;
		Body.velocity = Vector3.zero;
		Play.Place("Fruit");
		Play.Run("frames 1");
		Assert.True(Body.velocity.y <= 0);
	}
	
	[Fact]
	public void ProtectionShowsBlinksAndEnds()
	{
		Play.Game();
		// The shield shows at full opacity, blinks only after 180 frames, and ends 120 frames
		// after that.
		Play.Place("Protection");
		Play.Run("frames 2");
		GameObject effect = Play.Find("ProtectionEffect");
		Assert.True(GloVar.isProtected && effect.active);
		Assert.Equal(1, effect.GetComponent<exSprite>().color.a);
		Assert.False(effect.animation.isPlaying);
		Play.Run("frames 180");
		Assert.True(effect.animation.isPlaying);
		Play.Run("frames 120");
		Assert.False(GloVar.isProtected || effect.active);
	}
	
	[Fact]
	public void BirdsBounceTheSquirrelOrKillIt()
	{
		Play.Game();
		Play.Until(() => Body.velocity.y < 0 && Y > -450);
		// While falling above −450, a bird 45 below bounces the squirrel up with one bird sound.
		// The bird then drops with its collider off.
		GameObject bird = Play.Place("Bird", -45);
		Play.Until(() => Body.velocity.y > 0);
		Assert.Equal(1, Play.Count("sound: bird"));
		float y = bird.transform.position.y;
		Play.Run("frames 5");
		Assert.True(bird.transform.position.y < y && !bird.collider.enabled);
		
		// A bird placed on the rising squirrel kills it, which flips it 180 on x and plays the
		// game-over sound once.
		Play.Place("Bird");
		Play.Run("frames 3");
		Assert.True(Play.Squirrel.GetComponent<PlayerController>().isDead);
		Assert.Equal(180, Play.Squirrel.transform.localRotation.x);
		Assert.Equal(1, Play.Count("sound: gameOver"));
	}
	
	[Fact]
	public void BirdsSpareAFlyingOrShieldedSquirrel()
	{
		foreach(string state in new[] { "flying", "shielded" }) {
			Play.Game();
			Play.Until(() => Body.velocity.y > 0);
			GloVar.isFlying = state == "flying";
			GloVar.isProtected = state == "shielded";
			Play.Place("Bird");
			Play.Run("frames 3");
			Assert.False(Play.Squirrel.GetComponent<PlayerController>().isDead);
		}
	}
	
	[Fact]
	public void PauseResumeRestartAndMenu()
	{
		Play.Game();
		// A time scale of 0 makes every frame's deltaTime 0, so the height stays the same for 30
		// frames.
		Play.Run("frames 20", "click /UI/BtnPause");
		float y = Y;
		Play.Run("frames 30");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(y, Y);
		Assert.NotNull(GameObject.Find("/UIMenuPause"));
		Play.Run("click /UIMenuPause/BtnResume", "frames 10");
		Assert.Null(GameObject.Find("/UIMenuPause"));
		Assert.NotEqual(y, Y);
		
		Body.velocity = Vector3.up * 3000;
		// Restart sets the score to 0, the squirrel to −200 × 1.775 = −355 and the time scale to
		// 1, and it closes the menu.
		Play.Run("frames 30", "click /UI/BtnPause", "click /UIMenuPause/BtnRestart");
		Assert.Equal("0", Text("/UI/DisplayScore/FontScore"));
		Assert.Equal(-200 * Play.AspectRatio, Y, 1);
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("/UIMenuPause"));
		
		Play.Run("click /UI/BtnPause", "click /UIMenuPause/BtnMenu", "frames 1");
		Assert.Equal("Main", Application.loadedLevelName);
	}
	
	[Fact]
	public void GameOverSavesTheHighScore()
	{
		PlayerPrefs.SetInt("Player HighScore", 0);
		Play.Game();
		Body.velocity = Vector3.up * 1500;
		Play.Until(() => Body.velocity.y < 0);
		// With no platforms left, the falling squirrel has nothing to land on until the result
		// menu appears.
		foreach(GameObject platform in Play.Active("Platform")) {
			platform.active = false;
		}
		Play.Until(() => GameObject.Find("/UIMenuResult") != null);
		Assert.Equal(1, Play.Count("sound: gameOver"));
		string score = Text("/UIMenuResult/FontScore");
		Assert.True(int.Parse(score) > 0);
		Assert.Equal(score, Text("/UIMenuResult/FontHighScore"));
		Assert.Equal(score, "" + PlayerPrefs.GetInt("Player HighScore"));
		// The score is saved as the best and flagged for upload. While the result menu is open,
		// pause opens nothing.
		Assert.Equal(1, PlayerPrefs.GetInt("HighScoreNeedUpload"));
		
		Play.Run("click /UI/BtnPause");
		Assert.Null(GameObject.Find("/UIMenuPause"));
		Play.Run("click /UIMenuResult/BtnRestart", "frames 1");
		Assert.Equal(score, Text("/UI/DisplayPosition/FontHighScore"));
	}
}
