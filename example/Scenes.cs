/*
 * Register names the layers, maps XboxStart to joystick button 7 and gives EngineHost one builder
 * per scene name. Each builder empties the shared movers list, creates its objects through Make
 * and then sets the components' public fields to one another. As a result, the scripts start with
 * their references already filled in. Register must run before any builder, because Make, Tester
 * and Player look layers up by the names it sets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The host's part of the game: the layer names, the button map and the three scenes, built in code as
/// the engine would load them, named and linked as the scripts look them up. Art and sound are blank
/// placeholders that carry only a name.
/// </summary>
public static class Scenes
{
	/// <summary>The objects with a CharacterController2D in the scene built last.</summary>
	public static readonly List<CharacterController2D> movers = new List<CharacterController2D>();

	/// <summary>
	/// Must run before any scene is built, since the builders pass layer names to
	/// LayerMask.NameToLayer and only the names set here can resolve.
	/// </summary>
	public static void Register()
	{
		// Game layers start at 8, the first one Unity leaves to the user: Ground is 8, Red 9,
		// Green 10, Blue 11, and Player1 to Player4 are 12 to 15.
		string[] layers = { "Ground", "Red", "Green", "Blue", "Player1", "Player2", "Player3", "Player4" };
		// Layer 0 gets its name so that Make's default layer argument, "Default", resolves to 0.
		EngineHost.SetLayerName(0, "Default");
		for(int i = 0; i < layers.Length; i++)
			EngineHost.SetLayerName(8 + i, layers[i]);
		EngineHost.MapButton("XboxStart", KeyCode.JoystickButton7);
		EngineHost.RegisterScene("title", Title);
		EngineHost.RegisterScene("prismbreak", Match);
		EngineHost.RegisterScene("testers", Testers);
	}

	static void Title()
	{
		// The title adds no movers, so the list stays empty after this build.
		movers.Clear();
		Make("TitleScreenManager").AddComponent<TitleScreenManager>();
		GameObject text = Make("titleText");
		text.AddComponent<GUIText>();
		text.AddComponent<GuiColorLerper>().colors = new[] { Color.red, Color.green, Color.blue };
	}

	static void Testers()
	{
		movers.Clear();
		// For boxes centred on their objects, the 1-high ground at y -4 has its top at -3.5, which
		// is where the bottom of a 1-high tester at y -3 rests.
		Box(Make("ground", null, 0f, -4f, "Ground"), 40f, 1f, false);
		Tester("PlayerTester", -3f).gameObject.AddComponent<PlayerTester>();
		Tester("PlayerTester2", 3f).gameObject.AddComponent<PlayerTester2>();
	}

	static CharacterController2D Tester(string name, float x)
	{
		GameObject tester = Make(name, null, x, -3f);
		Box(tester, 1f, 1f, false);
		CharacterController2D controller = tester.AddComponent<CharacterController2D>();
		// Ground is layer 8 after Register, so the mask is 1 << 8 = 256 and only objects on the
		// Ground layer count as platforms for this controller.
		controller.platformMask = 1 << LayerMask.NameToLayer("Ground");
		movers.Add(controller);
		return controller;
	}

	static void Match()
	{
		movers.Clear();
		GameObject cameraObject = Make("Main Camera", null, 0f, 0f);
		// Make leaves z at 0, the plane the sprites sit in, so the camera is set back to -10 to
		// keep that plane in front of it.
		cameraObject.transform.position = new Vector3(0f, 0f, -10f);
		// Camera.main looks for this tag, so scripts that use Camera.main get this camera and not
		// particlesCamera.
		cameraObject.tag = "MainCamera";
		// An orthographic size of 10 is half the view's height, so the camera shows y from -10 to
		// 10, which takes in the label rows at 6 to 9.
		cameraObject.AddComponent<Camera>().orthographicSize = 10f;
		CameraFollowPlayers follow = cameraObject.AddComponent<CameraFollowPlayers>();
		Make("particlesCamera").AddComponent<Camera>();

		GUIManager gui = Make("GUIManager").AddComponent<GUIManager>();
		gui.title = Make("title", gui.transform, 0f, 9f);
		gui.titleLabel = gui.title.AddComponent<UILabel>();
		gui.titleLabel.gradientTop = Color.white;
		gui.titleLabel.gradientBottom = Color.gray;
		gui.playerInputLabels = Make("playerInputLabels", gui.transform);
		gui.playerLabels = Make("playerLabels", gui.transform);
		gui.playerScoreLabels = Make("playerScoreLabels", gui.transform);
		UILabel[] inputLabels = new UILabel[4], playerLabels = new UILabel[4], scoreLabels = new UILabel[4];
		for(int i = 0; i < 4; i++)
		{
			// The columns sit 6 apart: players 1 to 4 get x -9, -3, 3 and 9, and each column
			// stacks its input, name and score labels at y 6, 7 and 8.
			float x = -9f + 6f * i;
			inputLabels[i] = Label("player" + (i + 1) + "InputLabel", gui.playerInputLabels, x, 6f, "");
			playerLabels[i] = Label("player" + (i + 1) + "Label", gui.playerLabels, x, 7f, "Player " + (i + 1));
			scoreLabels[i] = Label("player" + (i + 1) + "ScoreLabel", gui.playerScoreLabels, x, 8f, "");
		}
		// The same label objects also go to InControlInputManager below, so both managers write to
		// one set of labels on screen.
		gui.player1InputLabel = inputLabels[0];
		gui.player2InputLabel = inputLabels[1];
		gui.player3InputLabel = inputLabels[2];
		gui.player4InputLabel = inputLabels[3];
		gui.player1Label = playerLabels[0];
		gui.player2Label = playerLabels[1];
		gui.player3Label = playerLabels[2];
		gui.player4Label = playerLabels[3];
		gui.player1ScoreLabel = scoreLabels[0];
		gui.player2ScoreLabel = scoreLabels[1];
		gui.player3ScoreLabel = scoreLabels[2];
		gui.player4ScoreLabel = scoreLabels[3];
		gui.playerWinsLabel = Label("playerWinsLabel", gui.gameObject, 0f, 3f, "");
		gui.pointScoredLabel = Label("pointScoredLabel", gui.gameObject, 0f, 0f, "");
		gui.pressStartLabel = Label("pressStartLabel", gui.gameObject, 0f, -6f, "");

		InControlInputManager input = Make("InputManager").AddComponent<InControlInputManager>();
		input.player1InputLabel = inputLabels[0];
		input.player2InputLabel = inputLabels[1];
		input.player3InputLabel = inputLabels[2];
		input.player4InputLabel = inputLabels[3];
		input.player1Label = playerLabels[0];
		input.player2Label = playerLabels[1];
		input.player3Label = playerLabels[2];
		input.player4Label = playerLabels[3];

		GameObject audioManager = Make("audioManager");
		audioManager.AddComponent<AudioSource>();
		audioManager.AddComponent<AudioManager>().songs = new[] { Clip("song1"), Clip("song2"), Clip("song3") };

		Main1 main = Make("Main").AddComponent<Main1>();
		// References run both ways: input and each player point back to main, while main holds
		// gui, follow and levels.
		input.mainReference = main;
		main.guiManager = gui;
		main.cameraFollowPlayersScript = follow;

		LevelManager levels = Make("LevelManager").AddComponent<LevelManager>();
		main.levelManager = levels;
		levels.levelPosition = Make("levelPosition").transform;
		// The tween-out point is 40 up, the same height as the second arena.
		levels.tweenOutPosition = Make("tweenOutPosition", null, 0f, 40f).transform;
		// The arenas are stacked 40 apart: The Colorarium at y 0, and The Spectromomeater, the one
		// with the pit, at y 40.
		levels.levels = new[] { Arena("The Colorarium", false, 0f), Arena("The Spectromomeater", true, 40f) };

		float[] starts = { -4f, -2.75f, 3f, 7f };
		// The inspector colour is cycled once in Start, against the default background index 0:
		// green becomes blue and red becomes green.
		int[] colours = { 1, 1, 0, 0 };
		ColorPlayer[] players = new ColorPlayer[4];
		for(int i = 0; i < 4; i++)
			players[i] = Player(i + 1, starts[i], colours[i], main, input, follow);
		follow.players = new List<ColorPlayer>(players);
		// Each chained assignment stores the same ColorPlayer in Main1, the input manager and the
		// level manager.
		main.player1 = input.player1 = levels.player1 = players[0];
		main.player2 = input.player2 = levels.player2 = players[1];
		main.player3 = input.player3 = levels.player3 = players[2];
		main.player4 = input.player4 = levels.player4 = players[3];

		// A 200-wide trigger at y -30 lies well below the first arena's ground at -4.
		GameObject net = Make("SafetyNet", null, 0f, -30f);
		Box(net, 200f, 2f, true);
		net.AddComponent<SafetyNetRespawn>();
		GameObject flashes = Make("RandomColors", null, 0f, 20f);
		flashes.AddComponent<SpriteRenderer>();
		flashes.AddComponent<RandomColors>();

		GameObject flag = EngineHost.MakePrefab(Make("flag"));
		Box(flag, 1f, 1f, true);
		flag.AddComponent<SpriteRenderer>();
		flag.AddComponent<Flag>();
		main.flagPrefab = flag;
		GameObject oddball = EngineHost.MakePrefab(Make("oddball", null, 0f, -3f));
		Box(oddball, 1f, 1f, true);
		oddball.AddComponent<SpriteRenderer>();
		oddball.AddComponent<Oddball>().oddballSprite = oddball.AddComponent<tk2dSprite>();
		main.oddballPrefab = oddball;
	}

	/// <summary>
	/// Ground, walls, a red pillar and green and blue ledges, with respawn points and flag bases. The
	/// second arena has a pit in its ground.
	/// </summary>
	static GameObject Arena(string name, bool pit, float y)
	{
		GameObject arena = Make(name, null, 0f, y);
		// A 24-wide ground at x -2 covers -14 to 10, and a 2-wide GroundEnd at 13 covers 12 to 14,
		// which leaves a 2-unit gap from 10 to 12.
		if(pit)
		{
			Platform(arena, "Ground", "Ground", -2f, -4f, 24f, 1f);
			Platform(arena, "GroundEnd", "Ground", 13f, -4f, 2f, 1f);
		}
		else
		{
			Platform(arena, "Ground", "Ground", 0f, -4f, 28f, 1f);
		}
		// The 1-wide walls at x ±14.5 have inner faces at ±14, the ends of the 28-wide ground. At
		// y 4 with height 17 they span -4.5 to 12.5.
		Platform(arena, "WallLeft", "Ground", -14.5f, 4f, 1f, 17f);
		Platform(arena, "WallRight", "Ground", 14.5f, 4f, 1f, 17f);
		Platform(arena, "RedPillar", "Red", -8f, -2f, 2f, 3f);
		Platform(arena, "GreenLedge", "Green", 0f, 0f, 4f, 1f);
		Platform(arena, "BlueLedge", "Blue", 8f, 0f, 4f, 1f);
		// Positions are local to the arena, so in the arena at y 40 the respawns sit at world y
		// 37.
		GameObject respawns = Make("respawns", arena.transform);
		foreach(float x in new[] { -10f, 0f, 10f })
			Make("respawn", respawns.transform, x, -3f);
		GameObject flags = Make("flags", arena.transform);
		// Flag bases p1 to p4 follow the player number: p1 at x -12, p2 at 12, p3 at -6 and p4 at
		// 5.
		float[] bases = { -12f, 12f, -6f, 5f };
		for(int i = 0; i < 4; i++)
			Box(Make("p" + (i + 1), flags.transform, bases[i], -3f), 1f, 1f, true);
		return arena;
	}

	static void Platform(GameObject arena, string name, string layer, float x, float y, float width, float height)
	{
		GameObject platform = Make(name, arena.transform, x, y, layer);
		Box(platform, width, height, false);
		platform.AddComponent<SpriteRenderer>();
		platform.AddComponent<HueShift>();
	}

	static ColorPlayer Player(int index, float x, int colour, Main1 main, InControlInputManager input, CameraFollowPlayers follow)
	{
		GameObject body = Make("Player" + index, null, x, -3f, "Player" + index);
		// The controller applies gravity, so the body itself has none.
		body.AddComponent<Rigidbody2D>().gravityScale = 0f;
		Box(body, 1f, 1f, false);
		movers.Add(body.AddComponent<CharacterController2D>());
		body.AddComponent<AudioSource>();
		ColorPlayer player = body.AddComponent<ColorPlayer>();
		player.playerIndex = index;
		player.currentColorIndex = colour;
		player.mainReference = main;
		player.inputManagerReference = input;
		player.cameraFollowScript = follow;
		// DoPhysics scales the target speed by the step, so a run of 8 units a second takes 400 here.
		player.runSpeed = 400f;
		// The throw is one step's force on a body of mass 1: 500 sends the sword at 10 units a second.
		player.swordThrowForce = 500f;
		player.idleSpritesBlue = Sprites("idle", 4);
		player.runSpritesBlue = Sprites("run", 4);
		player.jumpSpritesBlue = Sprites("jump", 20);
		player.slashForwardSpritesBlue = Sprites("slashForward", 4);
		player.slashUpSpritesBlue = Sprites("slashUp", 4);
		player.slashDownSpritesBlue = Sprites("slashDown", 4);
		player.slashSprites = Sprites("slash", 4);
		player.blueHitSprite = new Sprite { name = "hit" };
		player.wallSlideSprite = new Sprite { name = "wallSlide" };
		player.attackAudio = Clip("attack");
		player.gotHitAudio = Clip("gotHit");
		player.gotHit2Audio = Clip("gotHit2");
		player.jumpAudio = Clip("jump");
		player.blockAudio = Clip("block");
		player.switchColorAudio = Clip("switchColor");
		player.noSwordAudio = Clip("noSword");
		// groundCheck is 0.5 below the body's centre, at the bottom edge of its 1-high box.
		Make("groundCheck", body.transform, 0f, -0.5f);
		foreach(string child in new[] { "prevColor", "nextColor", "PlayerSprite", "slashSprite" })
			Make(child, body.transform).AddComponent<SpriteRenderer>();
		foreach(string light in new[] { "RedLight", "GreenLight", "BlueLight" })
			Make(light, body.transform).AddComponent<Light>();
		player.deathParticles = Make("deathParticles", body.transform).AddComponent<ParticleSystem>();

		GameObject blade = Make("sword", body.transform, 0f, 0f, "Player" + index);
		blade.tag = "sword";
		Box(blade, 2f, 0.5f, true);
		Rigidbody2D bladeBody = blade.AddComponent<Rigidbody2D>();
		// A kinematic body is moved by its transform, not by forces or gravity.
		bladeBody.isKinematic = true;
		bladeBody.gravityScale = 0f;
		blade.AddComponent<AudioSource>();
		Animation slashes = blade.AddComponent<Animation>();
		foreach(string clip in new[] { "slashForward", "slashBackward", "slashUp", "slashDown" })
			slashes.AddClip(new AnimationClip { name = clip }, clip);
		Sword sword = blade.AddComponent<Sword>();
		sword.owner = player;
		GameObject mesh = Make("swordMesh", blade.transform);
		mesh.AddComponent<SpriteRenderer>();
		sword.swordMesh = mesh.transform;
		sword.throwParticles = Make("throwParticles", blade.transform).AddComponent<ParticleSystem>();
		sword.throwAudio = Clip("throw");
		sword.pickupSwordAudio = Clip("pickupSword");
		return player;
	}

	/// <summary>
	/// Every object is created here, and the GameObject constructor also adds it to the scene's
	/// object list, which GameObject.Find and Camera.main search.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, string layer = "Default")
	{
		GameObject made = new GameObject(name);
		made.layer = LayerMask.NameToLayer(layer);
		// The parent is set before the position so that x and y end up relative to the parent;
		// setting the parent afterwards would keep the world position instead.
		made.transform.parent = parent;
		made.transform.localPosition = new Vector3(x, y, 0f);
		return made;
	}

	static UILabel Label(string name, GameObject parent, float x, float y, string text)
	{
		UILabel label = Make(name, parent.transform, x, y).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static void Box(GameObject owner, float width, float height, bool trigger)
	{
		Collider2D box = owner.AddComponent<Collider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
	}

	static Sprite[] Sprites(string name, int count)
	{
		Sprite[] frames = new Sprite[count];
		// Frames are named by the base name and index: Sprites("run", 4) gives run0 to run3.
		for(int i = 0; i < count; i++)
			frames[i] = new Sprite { name = name + i };
		return frames;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };
}
