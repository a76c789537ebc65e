/*
 * Checks the rules behind the game's jobs one at a time: the stick dead zone, menu and attack
 * timers, colour choice, pickups, scoring limits, and index fallbacks. Like the job tests, these
 * run scenes through Play. Many tests move a player with Place or set fields directly to reach a
 * case without playing up to it.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests
{
	/// <summary>
	/// Puts the player on the ground line at the given x and advances one step, so triggers at that
	/// spot run before the caller checks anything.
	/// </summary>
	static void Place(ColorPlayer player, float x)
	{
		player.transform.position = new Vector3(x, -3f, 0f);
		Play.Hold(1);
	}

	[Fact]
	public void StickInputHasADeadZoneAndIsRescaledPastIt()
	{
		Play.Load("prismbreak");
		Play.Hold(1);
		InControlInputManager input = Play.Get<InControlInputManager>("InputManager");
		// Right and Up give a raw vector of length √2 ≈ 1.414. The expected magnitude is (1.414 -
		// 0.25) / 0.75 ≈ 1.552, whether the stick is read by player number or by device.
		Play.Hold(1, KeyCode.RightArrow, KeyCode.UpArrow);
		float rescaled = (Mathf.Sqrt(2f) - 0.25f) / 0.75f;
		Assert.Equal(rescaled, input.GetStickInput(1).magnitude, 4);
		Assert.Equal(rescaled, input.GetStickInput(input.player1Device).magnitude, 4);
		// Player number 5 and a null device both return zero.
		Assert.Equal(Vector2.zero, input.GetStickInput(5));
		Assert.Equal(Vector2.zero, input.GetStickInput(null));
		// With inputThreshold at 1.5, the same input falls inside the dead zone, so it reads zero
		// for player 1 and for player 3's device.
		input.inputThreshold = 1.5f;
		Assert.Equal(Vector2.zero, input.GetStickInput(1));
		Assert.Equal(Vector2.zero, input.GetStickInput(input.player3Device));
	}

	[Fact]
	public void MenuActionsAreMoreThanAFifthOfASecondApart()
	{
		Play.Load("prismbreak");
		Play.Hold(15);
		Play.Press(KeyCode.A);
		Play.Press(KeyCode.Return);
		// The second X comes six steps after the first and is ignored, and Return two steps later
		// is ignored too. The index stays 1 and the state stays in level selection.
		Play.Hold(1, KeyCode.X);
		Play.Hold(5);
		Play.Hold(1, KeyCode.X);
		Play.Hold(1);
		Play.Hold(1, KeyCode.Return);
		Assert.Equal(1, Play.Get<LevelManager>("LevelManager").currentLevelIndex);
		Assert.Equal(Main1.GameState.LevelSelection, Play.Main.currentGameState);
	}

	[Fact]
	public void TheSwitchSkipsTheColourBehindThePlayerAndOwnColoursBlock()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A);
		ColorPlayer player = Play.Player(1);
		// At x -8 the background is colour 0, so the preview shows green, and S goes from index 2
		// straight to 1, skipping red.
		Place(player, -8f);
		Assert.Equal(0, player.backgroundColorIndex);
		Assert.Equal(Color.green, player.nextColorSprite.renderer.material.color);
		Play.Hold(1, KeyCode.S);
		Assert.Equal(1, player.currentColorIndex);

		// At x -4 the background is a different colour, so S picks 0. Walking left then stops at
		// about -6.5.
		Place(player, -4f);
		Play.Hold(5);
		Play.Hold(1, KeyCode.S);
		Assert.Equal(0, player.currentColorIndex);
		Play.Hold(30, KeyCode.LeftArrow);
		Assert.Equal(-6.5f, player.transform.position.x, 2);
	}

	[Fact]
	public void TheSlashFollowsTheStickAndWaitsHalfASecond()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A);
		ColorPlayer player = Play.Player(1);
		// Up with D gives SlashUp.
		Play.Hold(1, KeyCode.UpArrow);
		Play.Hold(1, KeyCode.UpArrow, KeyCode.D);
		Assert.Equal(ColorPlayer.AttackType.SlashUp, player.currentAttackType);
		Assert.Equal("slashUp", player.sword.animation.clip.name);
		// Down with D ten steps later still reads SlashUp, because the slash is not yet allowed
		// again. After 20 more steps, Down gives SlashDown.
		Play.Hold(10, KeyCode.DownArrow);
		Play.Hold(1, KeyCode.DownArrow, KeyCode.D);
		Assert.Equal(ColorPlayer.AttackType.SlashUp, player.currentAttackType);
		Play.Hold(20, KeyCode.DownArrow);
		Play.Hold(1, KeyCode.DownArrow, KeyCode.D);
		Assert.Equal(ColorPlayer.AttackType.SlashDown, player.currentAttackType);
		// Right with D later gives SlashForward and plays the slashForward clip.
		Play.Hold(30, KeyCode.RightArrow);
		Play.Hold(1, KeyCode.RightArrow, KeyCode.D);
		Assert.Equal(ColorPlayer.AttackType.SlashForward, player.currentAttackType);
		Assert.Equal("slashForward", player.sword.animation.clip.name);
	}

	[Fact]
	public void JumpsAreHigherWhileHeldAndWallsCanBeSlidAndJumpedFrom()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A);
		ColorPlayer player = Play.Player(1);
		// The height 20 steps after a one-step tap is compared with the height at the end of 21
		// steps of holding A. The held jump must reach more than one unit higher.
		Play.Hold(1, KeyCode.A);
		Play.Hold(20);
		float tapped = player.transform.position.y;
		Play.Hold(60);
		Play.Hold(21, KeyCode.A);
		Assert.True(player.transform.position.y > tapped + 1f);
		Play.Hold(60);

		// Walking into the left wall and jumping against it gives WallSlide with the wallSlide
		// sprite. A from there pushes the player more than one unit away within five steps.
		Play.Hold(60, KeyCode.LeftArrow);
		Play.Hold(1, KeyCode.LeftArrow, KeyCode.A);
		Play.Hold(3, KeyCode.LeftArrow);
		Assert.Equal(ColorPlayer.PlayerState.WallSlide, player.currentState);
		Assert.Equal("wallSlide", player.transform.FindChild("PlayerSprite").GetComponent<SpriteRenderer>().sprite.name);
		float wall = player.transform.position.x;
		Play.Hold(1, KeyCode.A);
		Play.Hold(5);
		Assert.True(player.transform.position.x > wall + 1f);
	}

	[Fact]
	public void TheOwnerPicksTheSwordUpOnlyASecondAfterTheThrow()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A);
		ColorPlayer player = Play.Player(1);
		// The sword is thrown at the wall and has landed within 30 steps, but it is not yet back
		// in hand.
		Play.Hold(60, KeyCode.LeftArrow);
		Play.Hold(1, KeyCode.F);
		Play.Hold(30);
		Assert.False(player.sword.isThrown);
		Assert.False(player.hasSword);
		// Walking away and then back after the wait picks the sword up again.
		Play.Hold(10, KeyCode.RightArrow);
		Play.Hold(20);
		Play.Hold(20, KeyCode.LeftArrow);
		Assert.True(player.hasSword);
	}

	[Fact]
	public void OnlyOpponentsTakeAFlagItsOwnerReturnsItAndHomeScores()
	{
		Play.StartMatch(Main1.GAMETYPE_CTF, KeyCode.A);
		ColorPlayer player1 = Play.Player(1), player3 = Play.Player(3);
		// At its own base at -12, player 1 takes nothing. At -6 it takes player 3's flag.
		Place(player1, -12f);
		Assert.False(player1.isCarryingItem);
		Place(player1, -6f);
		Flag flag = Assert.IsType<Flag>(player1.carriedItem);
		// F at x 0 drops the flag, and player 1 keeps its sword, so the key drops the flag instead
		// of throwing.
		Place(player1, 0f);
		Play.Hold(1, KeyCode.F);
		Assert.Equal(Flag.FlagState.Dropped, flag.currentFlagState);
		Assert.True(player1.hasSword);
		// Player 3 touching its dropped flag sends it straight back to (-6, -3).
		Place(player3, 0f);
		Assert.Equal(Flag.FlagState.AtBase, flag.currentFlagState);
		Assert.Equal(new Vector3(-6f, -3f, 0f), flag.transform.position);

		// After 60 steps, player 1 takes the flag again, carries it through x 5 and brings it home
		// to -12, which scores 1.
		Play.Hold(60);
		Place(player1, -6f);
		Place(player1, 5f);
		Assert.True(player1.isCarryingItem);
		Place(player1, -12f);
		Assert.False(player1.isCarryingItem);
		Assert.Equal(1, Play.Main.player1score);
	}

	[Fact]
	public void AHitPlayerCannotTakeTheOddballAndItsFramesShowProgressToTheClamp()
	{
		Play.StartMatch(Main1.GAMETYPE_ODDBALL, KeyCode.A);
		ColorPlayer player = Play.Player(1);
		Oddball ball = Play.Main.oddball;
		// In the forced Hit state, standing on the ball's spot does not pick it up. Once the state
		// is back to Idle and the player steps on again, the ball is taken.
		player.currentState = ColorPlayer.PlayerState.Hit;
		Place(player, 0f);
		Assert.Null(ball.holder);
		Place(player, -4f);
		player.currentState = ColorPlayer.PlayerState.Idle;
		Place(player, 0f);
		Assert.Same(player, ball.holder);
		// A held time of 10 shows frame 5. At 29.99, one more step reaches the cap, so the time
		// reads exactly 30, the ball shows frame 7, the label shows "30.0" and the match ends.
		player.oddballTime = 10f;
		Play.Hold(1);
		Assert.Equal(5, ball.oddballSprite.spriteId);
		player.oddballTime = 29.99f;
		Play.Hold(1);
		Assert.Equal(7, ball.oddballSprite.spriteId);
		Assert.Equal(30f, player.oddballTime);
		Assert.Equal("30.0", Play.Label("player1ScoreLabel"));
		Assert.Equal(Main1.GameState.GameOver, Play.Main.currentGameState);
	}

	[Fact]
	public void TenKillsWinABattleAndTenFlagsACaptureTheFlag()
	{
		Play.StartMatch(Main1.GAMETYPE_BATTLE, KeyCode.A);
		// Nine kills keep a Battle match going, and the tenth ends it.
		for(int i = 0; i < 9; i++)
			Play.Main.PlayerKilledPlayer(3, 1);
		Assert.Equal(Main1.GameState.Playing, Play.Main.currentGameState);
		Play.Main.PlayerKilledPlayer(3, 1);
		Assert.Equal(Main1.GameState.GameOver, Play.Main.currentGameState);

		// In CTF, kills leave player3score at 0. Nine flags keep the match going, and the tenth
		// ends it.
		Play.StartMatch(Main1.GAMETYPE_CTF, KeyCode.A);
		for(int i = 0; i < 10; i++)
			Play.Main.PlayerKilledPlayer(3, 1);
		Assert.Equal(0, Play.Main.player3score);
		for(int i = 0; i < 9; i++)
			Play.Main.PlayerScoredFlag(3);
		Assert.Equal(Main1.GameState.Playing, Play.Main.currentGameState);
		Play.Main.PlayerScoredFlag(3);
		Assert.Equal(Main1.GameState.GameOver, Play.Main.currentGameState);
	}

	[Fact]
	public void IndexesOutsideTheCasesFallToTheLastOne()
	{
		Play.Load("prismbreak");
		Play.Hold(1);
		GUIManager gui = Play.Get<GUIManager>("GUIManager");
		// Out-of-range indexes take the last case: winner 7 shows player 4, and level -1 shows The
		// BIG RBG with a green top gradient.
		gui.ShowWinner(7);
		Assert.Equal("Player 4 Wins!", Play.Label("playerWinsLabel"));
		gui.SwitchLevelName(-1);
		Assert.Equal("The BIG RBG", Play.Label("title"));
		Assert.Equal(Color.green, gui.titleLabel.gradientTop);
		// Index 0 writes to player 4's label, and the time is shown to one decimal, so 12.34
		// becomes 12.3.
		gui.SetPlayerOddballTime(0, 12.34f);
		Assert.Equal("12.3", gui.player4ScoreLabel.text);
	}
}
