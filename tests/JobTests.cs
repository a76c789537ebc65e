/*
 * Plays the game's scenes from start to end through the Play helper. Each test loads a scene or
 * starts a match, holds or presses keys for a number of steps, and then checks labels, game state,
 * players and objects found by name. Play.Load can take pad names that stand for plugged-in
 * devices. Play.StartMatch goes straight into a match of the given game type, with the listed keys
 * joining players. Play.Said checks that a message was recorded. The class keeps no fields, and
 * each test loads its own scene first.
 */
using UnityEngine;
using Xunit;

/// <summary>One test for each job the game offers, played from the example's scenes.</summary>
public class JobTests
{
	/// <summary>
	/// Reads the name of the sprite now shown on the player's PlayerSprite child, so tests can tell
	/// frames such as run or hit apart.
	/// </summary>
	static string Sprite(ColorPlayer player) => player.transform.FindChild("PlayerSprite").GetComponent<SpriteRenderer>().sprite.name;

	[Fact]
	public void TitleCyclesItsColoursAndStartLoadsTheMatch()
	{
		// The title text changes colour over time. After 10 steps it is mostly red, and 30 steps
		// later its green channel is above 0.7.
		Play.Load("title");
		GUIText text = Play.Get<GUIText>("titleText");
		Play.Hold(10);
		Color early = text.color;
		Play.Hold(30);
		Assert.True(early.r > 0.7f && early.g > 0.1f && text.color.g > 0.7f);
		// Both Space and joystick button 7 leave the title for prismbreak. The title is reloaded
		// so the second key is tried from the same start.
		Play.Hold(1, KeyCode.Space);
		Assert.Equal("prismbreak", Application.loadedLevelName);
		Play.Load("title");
		Play.Hold(1, KeyCode.JoystickButton7);
		Assert.Equal("prismbreak", Application.loadedLevelName);
	}

	[Fact]
	public void PadsTakeTheFirstSlotsAndKeyboardsTheRest()
	{
		// Three pad names are given, but only the first and third are assigned to players 1 and 2,
		// so "Generic Pad" is passed over. The spaces around the third name are kept.
		Play.Load("prismbreak", "Xbox 360 Wired", "Generic Pad", " TSZ360 Pad ");
		Play.Hold(1);
		InControlInputManager input = Play.Get<InControlInputManager>("InputManager");
		Assert.Equal("Xbox 360 Wired", input.player1Device.Name);
		Assert.Equal(" TSZ360 Pad ", input.player2Device.Name);
		Assert.Same(input.player2Device, Play.Player(2).inputDevice);
		// The slot label shows a fixed caption, not the device name. Slots 3 and 4 fall back to
		// two keyboard devices with different join keys, and the two devices must have distinct
		// names.
		Assert.Equal("360 Controller\nPress A to Join", Play.Label("player2InputLabel"));
		Assert.Equal("Keyboard \nPress A to Join", Play.Label("player3InputLabel"));
		Assert.Equal("Alternate Keyboard \nPress J to Join", Play.Label("player4InputLabel"));
		Assert.IsType<InControl.UnityInputDevice>(input.player3Device);
		Assert.NotEqual(input.player3Device.Name, input.player4Device.Name);
	}

	[Fact]
	public void JoiningCountsPlayersAndStartNeedsTwo()
	{
		Play.Load("prismbreak", "Xbox Pad");
		Play.Hold(15);
		// With one pad, the start label counts the players still needed: 2 before anyone joins,
		// then 1 after one press of A fills slot 1.
		Assert.Equal("Waiting for at least 2 players.", Play.Label("pressStartLabel"));
		Play.Press(KeyCode.A);
		Assert.Equal("Waiting for at least 1 player.", Play.Label("pressStartLabel"));
		Assert.Equal("", Play.Label("player3Label") + Play.Label("player3InputLabel"));
		Assert.Equal("Player 1", Play.Label("player1Label"));
		// Return with fewer than two players does nothing, so the state stays at InputSelection.
		Play.Press(KeyCode.Return);
		Assert.Equal(Main1.GameState.InputSelection, Play.Main.currentGameState);

		Play.Load("prismbreak");
		Play.Hold(15);
		// A stick read between physics steps leaves the press to the join.
		EngineHost.SetHeldKeys(KeyCode.A);
		Play.Get<InControlInputManager>("InputManager").GetStickInput(1);
		Play.Press(KeyCode.A);
		// With no pads loaded, this press alone brings the join count to 2, and a second press
		// changes the label to Press Start.
		Assert.Equal(2, Play.Main.numPlayersJoined);
		Play.Press(KeyCode.A);
		Assert.Equal("Press Start", Play.Label("pressStartLabel"));
		Play.Press(KeyCode.Return);
		Assert.Equal(Main1.GameState.LevelSelection, Play.Main.currentGameState);
		// Starting removes the objects of players 2 and 4, while Player3 stays in the scene.
		Assert.Null(GameObject.Find("Player2"));
		Assert.Null(GameObject.Find("Player4"));
		Assert.NotNull(GameObject.Find("Player3"));
		// The keys of a removed slot no longer reach it, so the menu still takes the bumper.
		Play.Press(KeyCode.J);
		// J is pressed and then held together with M. The level index moves only from 0 to 1.
		Play.Hold(1, KeyCode.J, KeyCode.M);
		Assert.Equal(1, Play.Get<LevelManager>("LevelManager").currentLevelIndex);
	}

	[Fact]
	public void BumpersSlideTheArenasInAndNameThem()
	{
		Play.Load("prismbreak");
		Play.Hold(15);
		// A and J join two players, and Return moves to level selection, where X and Z step
		// through the arenas.
		Play.Press(KeyCode.A, KeyCode.J);
		Play.Press(KeyCode.Return);
		LevelManager levels = Play.Get<LevelManager>("LevelManager");
		UILabel title = Play.Get<UILabel>("title");
		Assert.Equal("The Colorarium", title.text);
		// Holding X starts the slide to the next arena and takes control from player 1 until the
		// slide ends.
		Play.Hold(1, KeyCode.X);
		Assert.False(Play.Player(1).playerHasControl);
		Play.Hold(40);
		// After 40 steps, arena 1 is current and sits at the origin, arena 0 is deactivated, the
		// title is renamed, its bottom gradient is red, and control is back.
		Assert.Equal("The Spectromomeater", title.text);
		Assert.Equal(Color.red, title.gradientBottom);
		Assert.Same(levels.levels[1], levels.currentLevel);
		Assert.Equal(Vector3.zero, levels.currentLevel.transform.position);
		Assert.False(levels.levels[0].activeInHierarchy);
		Assert.True(Play.Player(1).playerHasControl);
		// From arena 1, X returns to The Colorarium, and from arena 0, Z goes to The
		// Spectromomeater. With these arenas, each bumper reaches the other one.
		Play.Press(KeyCode.X);
		Assert.Equal("The Colorarium", title.text);
		Play.Hold(40);
		Play.Press(KeyCode.Z);
		Assert.Equal("The Spectromomeater", title.text);
		Play.Hold(40);
		// Return confirms the arena and moves on to choosing the game type.
		Play.Press(KeyCode.Return);
		Assert.Equal(Main1.GameState.GameTypeSelection, Play.Main.currentGameState);
	}

	[Fact]
	public void BumpersPickTheGameTypeAndStartBeginsTheMatch()
	{
		Play.Load("prismbreak");
		Play.Hold(15);
		// One join and two Returns confirm the players and the default arena, so the game-type
		// menu opens on Battle.
		Play.Press(KeyCode.A);
		Play.Press(KeyCode.Return);
		Play.Press(KeyCode.Return);
		Assert.Equal("Battle", Play.Label("title"));
		// Z goes from Battle to ODDBALL, X goes back, and X again reaches CTF. The order is
		// ODDBALL, Battle, CTF.
		Play.Press(KeyCode.Z);
		Assert.Equal("ODDBALL", Play.Label("title"));
		Play.Press(KeyCode.X);
		Assert.Equal("Battle", Play.Label("title"));
		Play.Press(KeyCode.X);
		Assert.Equal("CTF", Play.Label("title"));
		// Return starts the match with the type on screen, here the CTF constant.
		Play.Press(KeyCode.Return);
		Assert.Equal(Main1.GameState.Playing, Play.Main.currentGameState);
		Assert.Equal(Main1.GAMETYPE_CTF, Play.Main.currentGameType);
	}

	[Fact]
	public void MatchSetupPlacesRespawnsFlagsAndScores()
	{
		Play.StartMatch(Main1.GAMETYPE_CTF, KeyCode.A);
		ColorPlayer player1 = Play.Player(1);
		// The arena that was not picked is destroyed, so its slot in the levels array reads null.
		Assert.Null(Play.Get<LevelManager>("LevelManager").levels[1]);
		Assert.Null(GameObject.Find("The Spectromomeater"));
		Assert.Equal(3, player1.respawns.Length);
		Assert.True(player1.isPlaying && Play.Player(3).isPlaying);
		// Player 1 owns the flag placed at (-12, -3), and the object named p1 is its flag base.
		// The score labels are shown once the match starts.
		Flag flag = Play.Get<Flag>("flag");
		Assert.Same(player1, flag.owner);
		Assert.Equal(new Vector3(-12f, -3f, 0f), flag.transform.position);
		Assert.Same(GameObject.Find("p1").transform, player1.flagBase);
		Assert.True(Play.Get<GUIManager>("GUIManager").playerScoreLabels.activeInHierarchy);

		// An oddball match removes the flags object and stores the scene's oddball on Main.
		Play.StartMatch(Main1.GAMETYPE_ODDBALL, KeyCode.A);
		Assert.Null(GameObject.Find("flags"));
		Assert.Same(Play.Get<Oddball>("oddball"), Play.Main.oddball);
	}

	[Fact]
	public void TheStickRunsAndAction1Jumps()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A);
		ColorPlayer player = Play.Player(1);
		// Holding right for 50 steps runs player 1 to an x between 3.5 and 4. Facing right shows
		// as an x scale of -1 with a run sprite, and 20 idle steps return the state to Idle.
		Play.Hold(50, KeyCode.RightArrow);
		Assert.InRange(player.transform.position.x, 3.5f, 4f);
		Assert.Equal(ColorPlayer.PlayerState.Running, player.currentState);
		Assert.Equal(-1f, player.transform.localScale.x);
		Assert.StartsWith("run", Sprite(player));
		Play.Hold(20);
		Assert.Equal(ColorPlayer.PlayerState.Idle, player.currentState);
		// A is held for one step and then ten more, which lifts the player above -2. After 80 idle
		// steps it is back on the ground at -3.
		Play.Hold(1, KeyCode.A);
		Play.Hold(10, KeyCode.A);
		Assert.True(player.transform.position.y > -2f);
		Play.Hold(80);
		Assert.Equal(-3f, player.transform.position.y, 3);
	}

	[Fact]
	public void Action2SwitchesToTheThirdColourAtMostEveryTenthOfASecond()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A);
		ColorPlayer player = Play.Player(1);
		// Player 1 starts on colour index 2. S switches it to 0, which sets the Red tag, turns the
		// red light on and the blue light off, makes the sprite red and sets the next-colour
		// preview to green.
		Assert.Equal(2, player.currentColorIndex);
		Play.Hold(1, KeyCode.S);
		Assert.Equal(0, player.currentColorIndex);
		Assert.Equal("Red", player.tag);
		Assert.True(player.transform.FindChild("RedLight").GetComponent<Light>().enabled);
		Assert.False(player.transform.FindChild("BlueLight").GetComponent<Light>().enabled);
		Assert.Equal(Color.red, player.playerSprite.renderer.material.color);
		Assert.Equal(Color.green, player.nextColorSprite.renderer.material.color);
		Assert.True(Play.Said("sound Player1: switchColor"));
		Play.Hold(1);
		// W two steps after the switch is ignored, so the index stays 0. Q after five more steps
		// is accepted and moves the index to 1.
		Play.Hold(1, KeyCode.W);
		Assert.Equal(0, player.currentColorIndex);
		Play.Hold(5);
		Play.Hold(1, KeyCode.Q);
		Assert.Equal(1, player.currentColorIndex);
	}

	[Fact]
	public void ASlashKillsTheSameColourAndAnotherColourBlocks()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A, KeyCode.J);
		ColorPlayer player2 = Play.Player(2);
		// K switches player 2 to another colour, so player 1's slash with D is blocked. Player 1
		// enters Attack with the slashBackward clip, the block sound is recorded, and player 2 is
		// not hit.
		Play.Hold(1, KeyCode.K);
		Play.Hold(1, KeyCode.D);
		Assert.Equal(ColorPlayer.PlayerState.Attack, Play.Player(1).currentState);
		Assert.Equal("slashBackward", Play.Player(1).sword.animation.clip.name);
		Assert.True(Play.Said("sound Player2: block"));
		Assert.NotEqual(ColorPlayer.PlayerState.Hit, player2.currentState);
		Play.Hold(30);
		// After 30 steps, S switches player 1's colour, and the next slash puts player 2 into Hit
		// and records the kill.
		Play.Hold(1, KeyCode.S);
		Play.Hold(1, KeyCode.D);
		Assert.Equal(ColorPlayer.PlayerState.Hit, player2.currentState);
		Assert.True(Play.Said("Player2 killed by Player1"));
	}

	[Fact]
	public void Action4ThrowsTheSwordAndItsOwnerPicksItUp()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A);
		ColorPlayer player = Play.Player(1);
		// F throws the sword, so hasSword is false at once. Within 10 steps the sword flies left
		// past -5, and after 60 more it lies near x -13 and is no longer thrown.
		Play.Hold(1, KeyCode.F);
		Assert.False(player.hasSword);
		Play.Hold(10);
		Assert.True(player.sword.isThrown);
		Assert.True(player.sword.transform.position.x < -5f);
		Play.Hold(60);
		Assert.False(player.sword.isThrown);
		Assert.Equal(-13f, player.sword.transform.position.x, 0);
		// D without a sword only gives the noSword sound. Walking left onto the sword picks it up
		// and makes the player its parent again.
		Play.Hold(1, KeyCode.D);
		Assert.True(Play.Said("sound Player1: noSword"));
		Play.Hold(60, KeyCode.LeftArrow);
		Assert.True(player.hasSword);
		Assert.Same(player.transform, player.sword.transform.parent);
		Assert.True(Play.Said("sound sword: pickupSword"));

		// The sword is thrown upward after a jump. The test then moves the player onto where it
		// landed, so one step is enough for the pickup, and the held sword is kinematic again.
		Play.Hold(20, KeyCode.RightArrow);
		Play.Hold(1, KeyCode.UpArrow);
		Play.Hold(1, KeyCode.UpArrow, KeyCode.F);
		Play.Hold(60);
		player.transform.position = player.sword.transform.position;
		Play.Hold(1);
		Assert.True(player.hasSword);
		Assert.False(player.sword.isThrown);
		Assert.True(player.sword.rigidbody2D.isKinematic);
	}

	[Fact]
	public void AKilledPlayerRespawnsFarthestAwayInItsOwnColour()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A, KeyCode.J);
		ColorPlayer player2 = Play.Player(2);
		// K and S in the same step give both players the same colour, so the slash with D kills
		// player 2. Player 2 shows the hit sprite and gives off red death particles.
		Play.Hold(1, KeyCode.K, KeyCode.S);
		Play.Hold(1, KeyCode.D);
		Play.Hold(1);
		Assert.Equal(ColorPlayer.PlayerState.Hit, player2.currentState);
		Assert.Equal("hit", Sprite(player2));
		Assert.True(player2.deathParticles.particleCount > 0);
		Assert.Equal(Color.red, player2.deathParticles.startColor);
		// After 50 steps, player 2 is idle again at (10, -3) and back on colour index 2.
		Play.Hold(50);
		Assert.Equal(ColorPlayer.PlayerState.Idle, player2.currentState);
		Assert.Equal(new Vector3(10f, -3f, 0f), player2.transform.position);
		Assert.Equal(2, player2.currentColorIndex);
	}

	[Fact]
	public void TheSafetyNetRespawnsAPlayerWhoFalls()
	{
		Play.Load("prismbreak");
		Play.Hold(15);
		Play.Press(KeyCode.A, KeyCode.J);
		Play.Press(KeyCode.Return);
		// X picks the second arena, and after 40 steps of sliding, two Returns confirm it and the
		// default Battle type.
		Play.Press(KeyCode.X);
		Play.Hold(40);
		Play.Press(KeyCode.Return);
		Play.Press(KeyCode.Return);
		ColorPlayer player4 = Play.Player(4);
		// Player 4 joined with J, walks off the arena with Keypad6 and falls below -5. It is back
		// at (-10, -3) within another 60 steps.
		Play.Hold(30, KeyCode.Keypad6);
		Play.Hold(60);
		Assert.True(player4.transform.position.y < -5f);
		Play.Hold(60);
		Assert.Equal(new Vector3(-10f, -3f, 0f), player4.transform.position);
	}

	[Fact]
	public void AKillScoresForTheKiller()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A, KeyCode.J);
		UILabel point = Play.Get<UILabel>("pointScoredLabel");
		// Both players start in the same colour, so one slash scores at once, and the point label
		// names player 1.
		Play.Hold(1, KeyCode.D);
		Assert.Equal("Point Player 1", point.text);
		Play.Hold(1);
		// One step later the camera is no longer at the players' average position.
		Assert.NotEqual(Play.Get<CameraFollowPlayers>("Main Camera").GetAveragePlayerPosition(), Camera.main.transform.position);
		// The announcement is still shown after 45 steps. By 60 steps it turns into the shrinking
		// number 1, while player 1's score label is still blank.
		Play.Hold(45);
		Assert.Equal("Point Player 1", point.text);
		Play.Hold(15);
		Assert.Equal("1", point.text);
		Assert.True(point.transform.localScale.x < 1f);
		Assert.Equal("", Play.Label("player1ScoreLabel"));
		// After 30 more steps, the score label shows 1, the point label is empty, and player1score
		// holds 1.
		Play.Hold(30);
		Assert.Equal("1", Play.Label("player1ScoreLabel"));
		Assert.Equal("", point.text);
		Assert.Equal(1, Play.Main.player1score);
	}

	[Fact]
	public void CarryingTheOpponentsFlagHomeScores()
	{
		Play.StartMatch(Main1.GAMETYPE_CTF, KeyCode.A);
		ColorPlayer player1 = Play.Player(1);
		// After 20 steps walking left, player 1 carries player 3's flag.
		Play.Hold(20, KeyCode.LeftArrow);
		Flag flag = Assert.IsType<Flag>(player1.carriedItem);
		Assert.Same(Play.Player(3), flag.owner);
		// Carrying it home for 40 more steps returns the flag to its base at (-6, -3), frees
		// player 1, scores 1 and announces the point.
		Play.Hold(40, KeyCode.LeftArrow);
		Assert.False(player1.isCarryingItem);
		Assert.Equal(Flag.FlagState.AtBase, flag.currentFlagState);
		Assert.Equal(new Vector3(-6f, -3f, 0f), flag.transform.position);
		Assert.Equal(1, Play.Main.player1score);
		Assert.Equal("Point Player 1", Play.Label("pointScoredLabel"));
	}

	[Fact]
	public void HoldingTheOddballCountsTimeUntilItIsDropped()
	{
		Play.StartMatch(Main1.GAMETYPE_ODDBALL, KeyCode.A);
		ColorPlayer player = Play.Player(1);
		Oddball ball = Play.Main.oddball;
		// Running right for 30 steps reaches the ball. After 50 more steps, between 1 and 1.5
		// seconds of holding have been counted, and the score label shows the time to one decimal.
		Play.Hold(30, KeyCode.RightArrow);
		Assert.Same(player, ball.holder);
		Play.Hold(50);
		Assert.InRange(player.oddballTime, 1f, 1.5f);
		Assert.Equal(player.oddballTime.ToString("F1"), Play.Label("player1ScoreLabel"));
		// While held, the ball shows frame 0 with a dark blue, partly transparent tint.
		Assert.Equal(0, ball.oddballSprite.spriteId);
		Assert.Equal(new Color(0.1f, 0.1f, 0.4f, 0.8f), ball.renderer.material.color);
		// A slash drops the ball and sets its frame to 2. Over 55 steps the frame rises to 10,
		// while the old holder's time stays fixed.
		Play.Hold(1, KeyCode.D);
		Play.Hold(1);
		Assert.Null(ball.holder);
		Assert.Equal(2, ball.oddballSprite.spriteId);
		float held = player.oddballTime;
		Play.Hold(55);
		Assert.Equal(10, ball.oddballSprite.spriteId);
		Assert.Equal(held, player.oddballTime);
	}

	[Fact]
	public void TheWinnerIsShownAndStartOrEscapePlaysAgain()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A, KeyCode.J);
		for(int i = 0; i < 10; i++)
			Play.Main.PlayerKilledPlayer(2, 1);
		Assert.Equal(Main1.GameState.GameOver, Play.Main.currentGameState);
		// The winner label stays empty for 20 steps and shows player 2 by 30.
		Play.Hold(20);
		Assert.Equal("", Play.Label("playerWinsLabel"));
		Play.Hold(10);
		Assert.Equal("Player 2 Wins!", Play.Label("playerWinsLabel"));
		Main1 ended = Play.Main;
		// Return reloads the scene, giving a new Main that starts in InputSelection, and Escape
		// also replaces Main.
		Play.Press(KeyCode.Return);
		Assert.NotSame(ended, Play.Main);
		Assert.Equal(Main1.GameState.InputSelection, Play.Main.currentGameState);
		ended = Play.Main;
		Play.Press(KeyCode.Escape);
		Assert.NotSame(ended, Play.Main);
	}

	[Fact]
	public void TheCameraFollowsTheRemainingPlayers()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A);
		Transform camera = Camera.main.transform;
		// The camera starts at (-0.5, -3, -10). After the move it sits at the mean x and y of
		// players 1 and 3 and keeps z at -10.
		Assert.Equal(new Vector3(-0.5f, -3f, -10f), camera.position);
		Play.Hold(20, KeyCode.LeftArrow);
		Vector3 average = (Play.Player(1).transform.position + Play.Player(3).transform.position) / 2f;
		Assert.Equal(new Vector3(average.x, average.y, -10f), camera.position);
	}

	[Fact]
	public void TheMatchSceneStartsASongOfItsList()
	{
		Play.Load("prismbreak");
		Play.Hold(1);
		AudioManager music = Play.Get<AudioManager>("audioManager");
		// The clip playing is one of the manager's songs, and its name is recorded as a sound from
		// audioManager.
		Assert.Contains(music.audio.clip, music.songs);
		Assert.True(Play.Said("sound audioManager: " + music.audio.clip.name));
	}

	[Fact]
	public void PlatformsTakeTheHueOfTheirLayerAndTheFlashesChange()
	{
		Play.Load("prismbreak");
		Play.Hold(2);
		// After two steps, each platform's _Hue matches its colour. The ground's hue is the given
		// value, including its negative red channel.
		Assert.Equal(Color.red, Play.Get<Renderer>("RedPillar").material.GetColor("_Hue"));
		Assert.Equal(Color.green, Play.Get<Renderer>("GreenLedge").material.GetColor("_Hue"));
		Assert.Equal(Color.blue, Play.Get<Renderer>("BlueLedge").material.GetColor("_Hue"));
		Assert.Equal(new Color(-0.6f, 0.4f, 0.4f), Play.Get<Renderer>("Ground").material.GetColor("_Hue"));
		// The RandomColors renderer changes colour within two steps and keeps its alpha between
		// 0.8 and 1.
		Renderer flashes = Play.Get<Renderer>("RandomColors");
		Color before = flashes.material.color;
		Play.Hold(2);
		Assert.NotEqual(before, flashes.material.color);
		Assert.InRange(flashes.material.color.a, 0.8f, 1f);
	}

	[Fact]
	public void TheTestRigsRunAndJump()
	{
		Play.Load("testers");
		// Both rigs respond to the same arrow keys with mirrored scales. Right gives 1 on the
		// first rig and -1 on the second, and left gives the reverse.
		Transform one = Play.Get<Transform>("PlayerTester"), two = Play.Get<Transform>("PlayerTester2");
		Play.Hold(20, KeyCode.RightArrow);
		Assert.True(one.position.x > -2f && two.position.x > 4f);
		Assert.Equal(1f, one.localScale.x);
		Assert.Equal(-1f, two.localScale.x);
		Play.Hold(20, KeyCode.LeftArrow);
		Assert.Equal(-1f, one.localScale.x);
		Assert.Equal(1f, two.localScale.x);
		// Up makes both rigs jump above -2, and the first lands back at -3 after 60 steps.
		Play.Hold(1, KeyCode.UpArrow);
		Play.Hold(10);
		Assert.True(one.position.y > -2f && two.position.y > -2f);
		Play.Hold(60);
		Assert.Equal(-3f, one.position.y, 3);
	}
}
