/*
 * Drives the on-screen labels across the menu screens and play. Each screen method toggles label
 * groups and blanks texts, and the level and game-type switchers restyle the title. Scoring runs
 * through an iTween animation: PointScored stores the player in lastPointPlayerIndex and moves the
 * point label toward that player's score label. When the move ends, DonePointTweenCallback reads
 * the same field to raise the matching counter, so a call that overwrites lastPointPlayerIndex
 * before then changes which score rises. Start must run before SwitchLevelName, because it
 * captures the title's original gradient.
 */
using UnityEngine;
using System.Collections;

public class GUIManager : MonoBehaviour {
	
	public string currentGameTypeName = "";
	
	public GameObject title;
	public UILabel titleLabel;
	
	public GameObject playerInputLabels;
	public UILabel player1InputLabel;
	public UILabel player2InputLabel;
	public UILabel player3InputLabel;
	public UILabel player4InputLabel;
	
	public GameObject playerLabels;
	public UILabel player1Label;
	public UILabel player2Label;
	public UILabel player3Label;
	public UILabel player4Label;
	
	public GameObject playerScoreLabels;
	public UILabel player1ScoreLabel;
	public UILabel player2ScoreLabel;
	public UILabel player3ScoreLabel;
	public UILabel player4ScoreLabel;
	
	public UILabel playerWinsLabel;
	public UILabel pointScoredLabel;
	public UILabel pressStartLabel;
	
	/// <summary>
	/// Shared by PointScored, SetPlayerOddballTime, ShowWinner and both tween callbacks; any value
	/// other than 1, 2 or 3 is treated as player 4.
	/// </summary>
	private int lastPointPlayerIndex;
	private int player1score;
	private int player2score;
	private int player3score;
	private int player4score;
	private Color originalGradientBottom;
	private Color originalGradientTop;
	
	
	void Start () {
	
		// Saved so that SwitchLevelName can restore the default gradient before styling a level.
		originalGradientBottom = titleLabel.gradientBottom;
		originalGradientTop = titleLabel.gradientTop;
	}
	
	void Update () {
	
	}
	
	public void InputSelectionScreen()
	{
		
		titleLabel.text = "/* Battle  Prism */";
		title.SetActive(true);
		
		playerLabels.SetActive(true);
		
		playerInputLabels.SetActive(true);
		
		playerScoreLabels.SetActive(false);
	}
	
	public void StartGame()
	{
		pressStartLabel.text = "";
		playerWinsLabel.text = "";
		// Every counter resets and every score text blanks each time a game or a selection screen
		// starts.
		player1score = player2score = player3score = player4score = 0;
		player1ScoreLabel.text = "";
		player2ScoreLabel.text = "";
		player3ScoreLabel.text = "";
		player4ScoreLabel.text = "";
		
		titleLabel.text = "";
		title.SetActive(false);
		playerLabels.SetActive(false);
		
		playerInputLabels.SetActive(false);
		
		playerScoreLabels.SetActive(true);
	}
	
	public void StartLevelSelection()
	{	
		// Unlike StartGame, this leaves the title object's active state unchanged, so
		// SwitchLevelName can show arena names on it.
		pressStartLabel.text = "Right and Left Bumper changes arena.\n\nPress start to advance.";
		playerWinsLabel.text = "";
		player1score = player2score = player3score = player4score = 0;
		player1ScoreLabel.text = "";
		player2ScoreLabel.text = "";
		player3ScoreLabel.text = "";
		player4ScoreLabel.text = "";
		
		titleLabel.text = "";
		playerLabels.SetActive(false);
		
		playerInputLabels.SetActive(false);
		
		playerScoreLabels.SetActive(true);
	}
	
	public void SwitchLevelName(int levelIndex)
	{
		titleLabel.gradientBottom = originalGradientBottom;
		titleLabel.gradientTop = originalGradientTop;
		
		switch(levelIndex)
		{
		case 0:
			titleLabel.text = "The Colorarium";
			titleLabel.gradientBottom = Color.blue;
			titleLabel.gradientTop = Color.red;
			break;
		case 1:
			titleLabel.text = "The Spectromomeater";
			titleLabel.gradientBottom = Color.red;
			titleLabel.gradientTop = Color.blue;
			break;
		case 2:
			titleLabel.gradientBottom = Color.blue;
			titleLabel.gradientTop = new Color(0.1f, 0.1f, 0.4f);
			titleLabel.text = "The Colar Vortex";
			break;
		// Index 3 and any unknown index, such as -1 or 7, fall through to the last arena.
		case 3:
		default:
			titleLabel.gradientBottom = Color.red;
			titleLabel.gradientTop = Color.green;
			titleLabel.text = "The BIG RBG";
			break;
		}
	}

	public void StartGameTypeSelection()
	{	
		pressStartLabel.text = "Right and Left Bumper changes game type. \n\nPress start to play.";
		playerWinsLabel.text = "";
		player1score = player2score = player3score = player4score = 0;
		player1ScoreLabel.text = "";
		player2ScoreLabel.text = "";
		player3ScoreLabel.text = "";
		player4ScoreLabel.text = "";
		
		titleLabel.text = "Battle";
		playerLabels.SetActive(false);
		
		playerInputLabels.SetActive(false);
		
		playerScoreLabels.SetActive(true);
	}
	
	public void ChangeGameType(string gameTypeName)
	{
		currentGameTypeName = gameTypeName;
		titleLabel.text = currentGameTypeName;
	}
	
	public void PointScored(int playerIndex)
	{
		lastPointPlayerIndex = playerIndex;
		
		// The scale is reset to 1 because StartPointScoredTween shrinks the label to 0.5.
		pointScoredLabel.transform.localScale = new Vector3(1f, 1f, 1f);
		pointScoredLabel.text = "Point Player " + playerIndex;
		
		// With islocal set, the target is the score label's local position. The move waits 1 s and
		// lasts 0.5 s. It calls StartPointScoredTween when it begins and DonePointTweenCallback
		// when it ends, both sent to this object by name.
		Hashtable hash = new Hashtable();
		hash.Add("islocal", true);
		Vector3 lerpPos;
		if (playerIndex == 1)
			lerpPos = player1ScoreLabel.transform.localPosition;
		else if (playerIndex == 2)
			lerpPos = player2ScoreLabel.transform.localPosition;
		else if (playerIndex == 3)
			lerpPos = player3ScoreLabel.transform.localPosition;
		else 
			lerpPos = player4ScoreLabel.transform.localPosition;
		hash.Add("position", lerpPos);
		hash.Add("time", 0.5f);
		hash.Add("delay", 1f);
		hash.Add("onstarttarget", this.gameObject);
		hash.Add("onstart", "StartPointScoredTween");
		hash.Add("oncompletetarget", this.gameObject);
		hash.Add("oncomplete", "DonePointTweenCallback");
		iTween.MoveTo(pointScoredLabel.gameObject, hash);	
	}

    public void SetPlayerOddballTime(int playerIndex, float timeHeld)
    {
        // F1 keeps one decimal place, so 3.456 shows as 3.5; the label shows time held rather than
        // a point count.
        string timeHeldString = timeHeld.ToString("F1");

        lastPointPlayerIndex = playerIndex;
		
		if (lastPointPlayerIndex == 1)
			player1ScoreLabel.text = (timeHeldString);
		else if (lastPointPlayerIndex == 2)
			player2ScoreLabel.text = (timeHeldString);
		else if (lastPointPlayerIndex == 3)
			player3ScoreLabel.text = (timeHeldString);
		else 
			player4ScoreLabel.text = (timeHeldString);

    }
	
	public void StartPointScoredTween()
	{
		// Only the player number shows while the label shrinks from 1 to 0.5 over 0.4 s during the
		// move.
		pointScoredLabel.text = "" + lastPointPlayerIndex;
		
		Hashtable hash = new Hashtable();
		hash.Add("scale", new Vector3(0.5f, 0.5f, 0.5f));
		hash.Add("time", 0.4f);
		iTween.ScaleTo(pointScoredLabel.gameObject, hash);
	}
	
	public void ShowWinner(int winnerIndex)
	{
		lastPointPlayerIndex = winnerIndex;
		
		if (lastPointPlayerIndex == 1)
		    playerWinsLabel.text = "Player 1 Wins!";
		else if (lastPointPlayerIndex == 2)
		    playerWinsLabel.text = "Player 2 Wins!";
	    else if (lastPointPlayerIndex == 3)
		    playerWinsLabel.text = "Player 3 Wins!";
		else
		    playerWinsLabel.text = "Player 4 Wins!";
	}
	
	public void DonePointTweenCallback()
	{
		// Runs when the move tween ends and raises the counter of whichever player
		// lastPointPlayerIndex holds at that moment; for example, 2 raises player2score from 0 to
		// 1 and shows "1".
		if (lastPointPlayerIndex == 1)
		{
			player1score++;
			player1ScoreLabel.text = ("" + player1score);
		}
		else if (lastPointPlayerIndex == 2)
		{
			player2score++;
			player2ScoreLabel.text = ("" + player2score);
		}
		else if (lastPointPlayerIndex == 3)
		{
			player3score++;
			player3ScoreLabel.text = ("" + player3score);
		}
		else // player 4
		{
			player4score++;
			player4ScoreLabel.text = ("" + player4score);
		}
		
		// Clearing and recentring the label makes it ready for the next PointScored.
		pointScoredLabel.text = "";
		pointScoredLabel.transform.localPosition = Vector3.zero;
		pointScoredLabel.transform.localScale = new Vector3(1f, 1f, 1f);
	}
}
