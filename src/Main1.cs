/*
 * Runs a match through six states: joining, level choice, game type choice, a one-frame pregame
 * setup, play, and game over. Update handles only the current state each frame. It leaves the
 * three menu states when the matching public advance flag is true. Four fixed player slots carry
 * joined flags, scores and references, which other scene managers also hold. Battle and CTF end
 * when a slot reaches 10 points, and Oddball ends on accumulated hold time. Camera pans, zooms and
 * shakes are iTween calls built from hashtables, and their callbacks are method names resolved on
 * this GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InControl;

public class Main1 : MonoBehaviour
{
	/// <summary>
	/// These values are used as indexes into gameTypes and must match the switch cases in
	/// InitGameType, SwitchGameType, HandleGameTypeLogic and PlayerKilledPlayer.
	/// </summary>
	public const int GAMETYPE_BATTLE = 0;
	public const int GAMETYPE_CTF = 1;
	public const int GAMETYPE_ODDBALL = 2;

	public GameObject playerPrefab;
	public ColorPlayer player1;
	public ColorPlayer player2;
	public ColorPlayer player3;
	public ColorPlayer player4;
	/// <summary>
	/// Counts slots that joined during InputSelection. Each slot adds at most once because its own
	/// joined flag is checked first.
	/// </summary>
	public int numPlayersJoined;
	public bool player1Joined = false;
	public bool player2Joined = false;
	public bool player3Joined = false;
	public bool player4Joined = false;
	/// <summary>
	/// Points per slot for Battle kills and CTF captures. Reaching 10 calls EndGame.
	/// </summary>
	public int player1score;
	public int player2score;
	public int player3score;
	public int player4score;
	public InControlInputManager inputManager;
	public AudioManager audioManager;
	public GUIManager guiManager;
	public LevelManager levelManager;
	public CameraFollowPlayers cameraFollowPlayersScript;
	public GameObject flagPrefab;
	public GameObject oddballPrefab;

	/// <summary>
	/// Camera position and size are saved in Start. They are the values MoveCameraToOrigin and
	/// StartNextRound return the camera to.
	/// </summary>
	Vector3 cameraOrigin;
	/// <summary>
	/// Set by every Battle kill, flag capture and Oddball hold frame. The GameOver state passes it
	/// to ShowWinner.
	/// </summary>
	int lastPointScoredPlayerIndex;
	float startGameTime;
	float winTime;
	float lastDeathTime;
	float lastMenuChangeTime;
	int lastPlayerDeathIndex;

	float originalOrthoSize;
	/// <summary>
	/// CameraShowDeathSlowMoPan tweens the orthographic size from originalOrthoSize to this value,
	/// and StartNextRound tweens it back.
	/// </summary>
	float zoomOrthoSize = 8f;

	int lastWinnerPlayerIndex;

	public GameState currentGameState;
	/// <summary>
	/// Update reads these to leave LevelSelection, GameTypeSelection and InputSelection. In this
	/// class they are only reset in Start.
	/// </summary>
	public bool advanceToLevelSelection = false;
	public bool advanceToGameTypeSelection = false;
	public bool advanceToPregame = false;

	/// <summary>
	/// Only its Length is read, to wrap currentGameType in SwitchGameType.
	/// </summary>
	public int[] gameTypes;
	public int currentGameType = 0;

	public Oddball oddball;
	/// <summary>
	/// The win threshold for Oddball. HandleGameTypeLogic clamps the holder's time to it when the
	/// game ends.
	/// </summary>
	public float oddballSecondsToWin = 30f;

	public enum GameState
	{
		InputSelection,
		LevelSelection,
		GameTypeSelection,
		Pregame,
		Playing,
		GameOver
	}

	void Awake()
	{
		// Awake runs before Start, so the lookup fills inputManager before Start or Update use it
		// when the inspector left it empty.
		if(inputManager == null)
			inputManager = GameObject.Find("InputManager").GetComponent<InControlInputManager>();
	}

	// Use this for initialization
	void Start()
	{
		GameObject audioManagerObject = GameObject.Find("audioManager");
		if(audioManagerObject != null)
			audioManager = audioManagerObject.GetComponent<AudioManager>();

		currentGameState = Main1.GameState.InputSelection;

		player1.isPlaying = false;
		player2.isPlaying = false;
		player3.isPlaying = false;
		player4.isPlaying = false;

		player1score = player2score = 0;

		if(audioManager != null)
			audioManager.PlayRandomNewSong();

		// Saved before any tween moves the camera, so later restores return to the scene's
		// starting view.
		cameraOrigin = Camera.main.transform.position;
		originalOrthoSize = Camera.main.orthographicSize;

		numPlayersJoined = 0;

		guiManager.currentGameTypeName = "Battle";

		// The order matches the constant values, so an index into this array equals the game type
		// id.
		gameTypes = new int[3] { GAMETYPE_BATTLE, GAMETYPE_CTF, GAMETYPE_ODDBALL };

		advanceToPregame = advanceToLevelSelection = advanceToGameTypeSelection = false;
	}

	// Update is called once per frame
	void Update()
	{
		// Escape reloads the scene in any state, which discards all match progress.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel(Application.loadedLevelName);
		}

		switch(currentGameState)
		{
			case Main1.GameState.InputSelection:
				inputManager.currentInputState = InControlInputManager.InputState.WaitingForPlayers;
				cameraFollowPlayersScript.enabled = false;
				guiManager.InputSelectionScreen();
				// input selection logic:
				if(inputManager.Player1Joined == true && player1Joined == false)
				{
					player1Joined = true;
					numPlayersJoined++;
					player1.SetPlayerControl(true);
				}
				if(inputManager.Player2Joined == true && player2Joined == false)
				{
					player2Joined = true;
					numPlayersJoined++;
					player2.SetPlayerControl(true);
				}
				if(inputManager.Player3Joined == true && player3Joined == false)
				{
					player3Joined = true;
					numPlayersJoined++;
					player3.SetPlayerControl(true);
				}
				if(inputManager.Player4Joined == true && player4Joined == false)
				{
					player4Joined = true;
					numPlayersJoined++;
					player4.SetPlayerControl(true);
				}

				if(numPlayersJoined < 1)
				{
					guiManager.pressStartLabel.text = "Waiting for at least 2 players.";
				}
				else if(numPlayersJoined < 2)
				{
					guiManager.pressStartLabel.text = "Waiting for at least 1 player.";
				}
				else
				{
					guiManager.pressStartLabel.text = "Press Start";
				}


				//check input and see if players have joined
				// set guimanager labels for each
				if(advanceToLevelSelection && numPlayersJoined > 1)
				{
					RemoveInactivePlayers();
					guiManager.pressStartLabel.text = string.Empty;
					guiManager.StartLevelSelection();
					guiManager.SwitchLevelName(0);
					currentGameState = Main1.GameState.LevelSelection;
					inputManager.currentInputState = InControlInputManager.InputState.LevelSelection;
					lastMenuChangeTime = Time.time;
				}
				break;
			case Main1.GameState.LevelSelection:
				if(advanceToGameTypeSelection)
				{
					currentGameState = Main1.GameState.GameTypeSelection;
					guiManager.StartGameTypeSelection();
					inputManager.currentInputState = InControlInputManager.InputState.GameTypeSelection;
				}
				break;
			case Main1.GameState.GameTypeSelection:
				if(advanceToPregame)
				{
					currentGameState = Main1.GameState.Pregame;
					guiManager.StartGame();
					inputManager.currentInputState = InControlInputManager.InputState.ActivePlayerInput;
				}
				break;
			// Pregame lasts a single frame: it builds the mode, enables camera following, marks
			// joined slots as playing, and moves straight to Playing.
			case Main1.GameState.Pregame:
				InitGameType();
				startGameTime = Time.time;
				cameraFollowPlayersScript.enabled = true;
				if(player1Joined)
				{
					player1.isPlaying = true;
				}
				if(player2Joined)
				{
					player2.isPlaying = true;
				}
				if(player3Joined)
				{
					player3.isPlaying = true;
				}
				if(player4Joined)
				{
					player4.isPlaying = true;
				}

				currentGameState = Main1.GameState.Playing;
				break;
			case Main1.GameState.Playing:
				HandleGameTypeLogic();
				break;
			case Main1.GameState.GameOver:
				// The winner screen appears once half a second has passed since EndGame, and it is
				// re-shown every frame after that.
				if(Time.time - winTime > 0.5f)
				{
					guiManager.ShowWinner(lastPointScoredPlayerIndex);
					inputManager.currentInputState = InControlInputManager.InputState.GameOver;
				}
				break;
		}
	}

	public void GameOverAdvance()
	{
		Application.LoadLevel(Application.loadedLevelName);
	}

	public void SwitchLevel(bool forward)
	{
		levelManager.SwitchLevel(forward);
		// Reads the index back from levelManager after the switch, so the label follows whatever
		// index levelManager settled on.
		guiManager.SwitchLevelName(levelManager.currentLevelIndex);
	}

	void InitGameType()
	{
		// Respawns are read from levelManager.currentLevel, which must already be the chosen
		// level, before RemoveUnusedLevels runs.
		AssignRespawnPoints();
		levelManager.RemoveUnusedLevels();

		switch(currentGameType)
		{
			case GAMETYPE_BATTLE:
				InitBattle();
				break;
			case GAMETYPE_CTF:
				CreateAndPlaceFlags();
				break;
			case GAMETYPE_ODDBALL:
				levelManager.RemoveFlags();
				CreateAndPlaceOddball();
				break;
		}
	}


	void InitBattle()
	{
		levelManager.RemoveFlags();
	}

	/// <summary>
	/// Spawns one flag per joined slot at that slot number's flag position. basePosition records
	/// the spawn point.
	/// </summary>
	void CreateAndPlaceFlags()
	{
		if(player1Joined)
		{
			GameObject flag = (GameObject)Instantiate(flagPrefab, levelManager.GetPlayerFlagPosition(1), Quaternion.identity);
			Flag flagScript = flag.GetComponent<Flag>();
			flagScript.owner = player1;
			flagScript.basePosition = flag.transform.position;
		}
		if(player2Joined)
		{
			GameObject flag = (GameObject)Instantiate(flagPrefab, levelManager.GetPlayerFlagPosition(2), Quaternion.identity);
			Flag flagScript = flag.GetComponent<Flag>();
			flagScript.owner = player2;
			flagScript.basePosition = flag.transform.position;
		}
		if(player3Joined)
		{
			GameObject flag = (GameObject)Instantiate(flagPrefab, levelManager.GetPlayerFlagPosition(3), Quaternion.identity);
			Flag flagScript = flag.GetComponent<Flag>();
			flagScript.owner = player3;
			flagScript.basePosition = flag.transform.position;
		}
		if(player4Joined)
		{
			GameObject flag = (GameObject)Instantiate(flagPrefab, levelManager.GetPlayerFlagPosition(4), Quaternion.identity);
			Flag flagScript = flag.GetComponent<Flag>();
			flagScript.owner = player4;
			flagScript.basePosition = flag.transform.position;
		}
	}

	void CreateAndPlaceOddball()
	{
		GameObject go = (GameObject)Instantiate(oddballPrefab);
		oddball = go.GetComponent<Oddball>();
	}

	/// <summary>
	/// Wraps in both directions. With three types, forward from 2 gives 0 and back from 0 gives 2,
	/// and the GUI label is then updated to the new type.
	/// </summary>
	public void SwitchGameType(bool forward)
	{
		if(forward)
		{
			currentGameType++;
			if(currentGameType >= gameTypes.Length)
			{
				currentGameType = 0;
			}
		}
		else
		{
			currentGameType--;
			if(currentGameType < 0)
			{
				currentGameType = gameTypes.Length - 1;
			}
		}

		if(currentGameType == GAMETYPE_BATTLE)
		{
			guiManager.ChangeGameType("Battle");
		}
		if(currentGameType == GAMETYPE_CTF)
		{
			guiManager.ChangeGameType("CTF");
		}
		if(currentGameType == GAMETYPE_ODDBALL)
		{
			guiManager.ChangeGameType("ODDBALL");
		}
	}

	void HandleGameTypeLogic()
	{
		// Only Oddball has per-frame scoring. Battle and CTF score through PlayerKilledPlayer and
		// PlayerScoredFlag.
		switch(currentGameType)
		{
			case GAMETYPE_BATTLE:
				break;
			case GAMETYPE_CTF:
				break;
			case GAMETYPE_ODDBALL:
				if(oddball != null && oddball.holder != null)
				{
					// Time accumulates on the holder's ColorPlayer rather than on the ball. For
					// example, with a 30 s threshold, 29.99 plus a 0.02 s frame gives 30.01, which
					// is clamped to 30 before EndGame.
					oddball.holder.oddballTime += Time.deltaTime;
					guiManager.SetPlayerOddballTime(oddball.holder.playerIndex, oddball.holder.oddballTime);
					lastPointScoredPlayerIndex = oddball.holder.playerIndex;

					if(oddball.holder.oddballTime >= oddballSecondsToWin)
					{
						oddball.holder.oddballTime = oddballSecondsToWin;
						EndGame(lastPointScoredPlayerIndex);
					}
				}
				break;
		}
	}

	void AssignRespawnPoints()
	{
		//find assign spawn points to new instantiated players
		GameObject respawn_container = levelManager.currentLevel.transform.FindChild("respawns").gameObject;
		List<Transform> respawnPoints = new List<Transform>(respawn_container.transform.childCount);
		foreach(Transform tr in respawn_container.transform)
		{
			respawnPoints.Add(tr);
		}
		// Each joined player gets its own array from ToArray over the same Transforms.
		if(player1Joined)
		{
			player1.respawns = respawnPoints.ToArray();
		}
		if(player2Joined)
		{
			player2.respawns = respawnPoints.ToArray();
		}
		if(player3Joined)
		{
			player3.respawns = respawnPoints.ToArray();
		}
		if(player4Joined)
		{
			player4.respawns = respawnPoints.ToArray();
		}
	}

	void RemovePlayer(ColorPlayer playerToRemove)
	{
		Debug.Log("Remove Player "+playerToRemove.transform.name);
		// References are cleared before Destroy, so the input manager, level manager and camera
		// follower stop pointing at this player.
		RemovePlayerReferences(playerToRemove);
		Destroy(playerToRemove.gameObject);
	}

	void RemoveInactivePlayers()
	{
		if(!player1Joined)
			RemovePlayer(player1);
		if(!player2Joined)
			RemovePlayer(player2);
		if(!player3Joined)
			RemovePlayer(player3);
		if(!player4Joined)
			RemovePlayer(player4);
	}

	void RemovePlayerReferences(ColorPlayer playerToRemove)
	{
		// The match uses the player's playerIndex, not the field it was passed from.
		if(playerToRemove.playerIndex == 1)
		{
			inputManager.player1 = null;
			inputManager.player1Device = null;
			levelManager.player1 = null;
		}
		if(playerToRemove.playerIndex == 2)
		{
			inputManager.player2 = null;
			inputManager.player2Device = null;
			levelManager.player2 = null;
		}
		if(playerToRemove.playerIndex == 3)
		{
			inputManager.player3 = null;
			inputManager.player3Device = null;
			levelManager.player3 = null;
		}
		if(playerToRemove.playerIndex == 4)
		{
			inputManager.player4 = null;
			inputManager.player4Device = null;
			levelManager.player4 = null;
		}

		cameraFollowPlayersScript.RemovePlayer(playerToRemove);
	}


	/// <summary>
	/// Pans linearly over 0.1 s to the last killed player's current x and y, keeping the camera's
	/// z. At the same time it zooms from originalOrthoSize to zoomOrthoSize through
	/// UpdateCameraOrtho.
	/// </summary>
	public void CameraShowDeathSlowMoPan()
	{
		int playerIndex = lastPlayerDeathIndex;

		ColorPlayer deadPlayer = null;

		if(playerIndex == 1)	deadPlayer = player1;
		if(playerIndex == 2)	deadPlayer = player2;
		if(playerIndex == 3)	deadPlayer = player3;
		if(playerIndex == 4)	deadPlayer = player4;


		//pan camera
		Hashtable ht = new Hashtable();
		float destX = deadPlayer.transform.position.x;
		float destY = deadPlayer.transform.position.y;
		float destZ = Camera.main.transform.position.z;
		Vector3 dest = new Vector3(destX, destY, destZ);
		float time = 0.1f;
		ht.Add("position", dest);
		ht.Add("time", time);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "DoneSlowMoCameraPan");
		iTween.MoveTo(Camera.main.gameObject, ht);

		float from = originalOrthoSize;
		float to = zoomOrthoSize;

		ht = new Hashtable();
		ht.Add("from", from);
		ht.Add("to", to);
		ht.Add("time", 0.1f);
		ht.Add("onupdate", "UpdateCameraOrtho");
		iTween.ValueTo(gameObject, ht);
	}

	/// <summary>
	/// The target of the iTween onupdate callbacks, found by this method name string.
	/// </summary>
	public void UpdateCameraOrtho(float orthoSize)
	{
		Camera.main.orthographicSize = orthoSize;
	}

	public void DoneSlowMoCameraPan()
	{
	}

	/// <summary>
	/// Moves the camera back to its origin and zooms back out. When the zoom tween ends, iTween
	/// calls RespawnPlayers by name.
	/// </summary>
	void StartNextRound()
	{
		//pan back to origin
		MoveCameraToOrigin();

		Hashtable ht = new Hashtable();
		float from = zoomOrthoSize;
		float to = originalOrthoSize;
		ht.Add("from", from);
		ht.Add("to", to);
		ht.Add("time", 0.1f);
		ht.Add("onupdate", "UpdateCameraOrtho");
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "RespawnPlayers");
		iTween.ValueTo(gameObject, ht);
	}

	public void RespawnPlayers()
	{
		// Unity's bool test is false for a destroyed object, so the slots removed by
		// RemoveInactivePlayers are skipped.
		if(player1)
		{
			player1.Respawn();
		}
		if(player2)
		{
			player2.Respawn();
		}
		if(player3)
		{
			player3.Respawn();
		}
		if(player4)
		{
			player4.Respawn();
		}
		currentGameState = Main1.GameState.Playing;
	}

	/// <summary>
	/// Every kill shakes the camera and records the death, but only Battle turns it into a point.
	/// For example, player 2's tenth kill makes player2score 10 and calls EndGame(2).
	/// </summary>
	public void PlayerKilledPlayer(int killingPlayer, int killedPlayer)
	{
		CameraShake();
		lastPlayerDeathIndex = killedPlayer;
		lastDeathTime = Time.time;

		switch(currentGameType)
		{
			case GAMETYPE_BATTLE:
				lastPointScoredPlayerIndex = killingPlayer;
				guiManager.PointScored(killingPlayer);

				if(killingPlayer == 1)
				{
					player1score++;
					if(player1score >= 10)
					{
						EndGame(lastPointScoredPlayerIndex);
					}
				}
				else if(killingPlayer == 2)
				{
					player2score++;
					if(player2score >= 10)
					{
						EndGame(lastPointScoredPlayerIndex);
					}
				}
				else if(killingPlayer == 3)
				{
					player3score++;
					if(player3score >= 10)
					{
						EndGame(lastPointScoredPlayerIndex);
					}
				}
				else if(killingPlayer == 4)
				{
					player4score++;
					if(player4score >= 10)
					{
						EndGame(lastPointScoredPlayerIndex);
					}
				}
				break;
		}
	}

	/// <summary>
	/// The same 10-point threshold as Battle. An index outside 1 to 4 still updates the GUI and the
	/// last scorer, but adds no score.
	/// </summary>
	public void PlayerScoredFlag(int scoringPlayer)
	{
		lastPointScoredPlayerIndex = scoringPlayer;
		guiManager.PointScored(scoringPlayer);

		if(scoringPlayer == 1)
		{
			player1score++;
			if(player1score >= 10)
			{
				EndGame(lastPointScoredPlayerIndex);
			}
		}
		else if(scoringPlayer == 2) 
		{
			player2score++;
			if(player2score >= 10)
			{
				EndGame(lastPointScoredPlayerIndex);
			}
		}
		else if(scoringPlayer == 3) 
		{
			player3score++;
			if(player3score >= 10)
			{
				EndGame(lastPointScoredPlayerIndex);
			}
		}
		else if(scoringPlayer == 4) 
		{
			player4score++;
			if(player4score >= 10)
			{
				EndGame(lastPointScoredPlayerIndex);
			}
		}
	}

	public void CameraShake()
	{
		Hashtable ht = new Hashtable();
		// Shakes by a random amount of up to 2 units on each axis, lasting 0.1 to 0.2 s.
		float amtx = Random.value * 2f;
		float amty = Random.value * 2f;
		float amtz = Random.value * 2f;
		Vector3 amt = new Vector3(amtx, amty, amtz);
		float time = Random.Range(0.1f, 0.2f);
		ht.Add("amount", amt);
		ht.Add("time", time);
		ht.Add("oncompletetarget", gameObject);
		iTween.ShakePosition(Camera.main.gameObject, ht);
	}

	void MoveCameraToOrigin()
	{
		Hashtable ht = new Hashtable();
		float time = 0.25f;
		ht.Add("position", cameraOrigin);
		ht.Add("time", time);
		iTween.MoveTo(Camera.main.gameObject, ht);
	}

	/// <summary>
	/// Stops all four slots from playing. winTime starts the half-second delay that Update waits
	/// before showing the winner.
	/// </summary>
	void EndGame(int winnerIndex)
	{
		lastWinnerPlayerIndex = winnerIndex;

		currentGameState = Main1.GameState.GameOver;
		player1.isPlaying = false;
		player2.isPlaying = false;
		player3.isPlaying = false;
		player4.isPlaying = false;

		winTime = Time.time;
	}
}
