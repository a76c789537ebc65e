/*
 * Holds the level objects, keeps one of them shown, and animates switching between them while the
 * four players are frozen. SwitchLevel updates the index and starts a chain: TweenInLevel moves
 * the old level out, OldLevelTweenOutCallback swaps to the new level and moves it in, and
 * NewLevelInTweenCallback returns control. GetPlayerFlagPosition looks up each player's flag in
 * the shown level.
 */
using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour {

	public Transform levelPosition;
	public Transform tweenOutPosition;

	public int currentLevelIndex;
	public GameObject currentLevel;
	public GameObject[] levels;

	public ColorPlayer player1;
	public ColorPlayer player2;
	public ColorPlayer player3;
	public ColorPlayer player4;
	// Use this for initialization
	void Start () {
		// Start treats levels[0] as the shown level and deactivates every other one.
		currentLevel = levels[0];

		for(int i = 0; i < levels.Length; i ++)
		{
			if(i > 0)
				levels[i].SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Takes the first direct child of the flags object whose lowercased name contains p1 to p4 for
	/// the index, stores it as that player's flagBase and returns its position; with no match, or
	/// an index outside 1 to 4, it returns Vector3.zero and sets nothing.
	/// </summary>
	public Vector3 GetPlayerFlagPosition(int index)
	{
		// this is kind of wonky, the names are case sensitive.
		Transform flagTransform = currentLevel.transform.FindChild("flags");
		
		foreach(Transform flag in flagTransform)
		{
			string flagName = flag.transform.name.ToLower().Trim();
				
			if(index == 1 && flagName.Contains("p1"))
			{
				player1.flagBase = flag;
				return flag.position;
			}
			else if(index == 2 && flagName.Contains("p2"))
			{
				player2.flagBase = flag;
				return flag.position;
			}
			else if(index == 3 && flagName.Contains("p3"))
			{
				player3.flagBase = flag;
				return flag.position;
			}
			else if(index == 4 && flagName.Contains("p4"))
			{
				player4.flagBase = flag;
				return flag.position;
			}			
		}
		return Vector3.zero;
	}
	public void RemoveFlags()
	{
		Transform flagTransform = currentLevel.transform.FindChild("flags");
		flagTransform.gameObject.SetActive(false);
	}

	// this just removes clutter from the Data (as a convenience). 
	public void RemoveUnusedLevels()
	{
		// Afterwards only levels[currentLevelIndex] stays non-null.
		for(int i = levels.Length - 1; i > -1; i --)
		{
			if(i != currentLevelIndex)
			{
				Object.Destroy(levels[i]);
				levels[i] = null;
			}
		}
	}

	/// <summary>
	/// Wraps around the array: with three levels, forward from index 2 gives 0 and back from 0
	/// gives 2.
	/// </summary>
	public void SwitchLevel(bool forward)
	{
		if(forward)
		{
			currentLevelIndex += 1;
			if(currentLevelIndex >= levels.Length)
			{
				currentLevelIndex = 0;
			}
		}
		else
		{
			currentLevelIndex -= 1;
			if(currentLevelIndex < 0)
			{
				currentLevelIndex = levels.Length - 1;
			}
		}
		TweenInLevel();
	}

	void TweenInLevel()
	{
		if(player1 != null)
		{
			player1.playerHasControl = false;
			player1.rigidbody2D.isKinematic = true;
		}

		if(player2 != null)
		{
			player2.playerHasControl = false;
			player2.rigidbody2D.isKinematic = true;
		}
		
		if(player3 != null)
		{
			player3.playerHasControl = false;
			player3.rigidbody2D.isKinematic = true;
		}

		if(player4 != null)
		{
			player4.playerHasControl = false;
			player4.rigidbody2D.isKinematic = true;
		}
		Hashtable args2 = new Hashtable();
		args2.Add("position", tweenOutPosition);
		args2.Add("time", 0.3f);
		args2.Add("oncompletetarget", gameObject);
		// iTween calls this method on this object by name, so the string must match the method's
		// name; each move takes 0.3 seconds.
		args2.Add("oncomplete", "OldLevelTweenOutCallback");
		iTween.MoveTo(currentLevel, args2);
	}
	public void OldLevelTweenOutCallback()
	{
		// Until this point currentLevel is still the old level, even though currentLevelIndex
		// already points at the new one.
		currentLevel.SetActive(false);
		levels[currentLevelIndex].SetActive(true);
		currentLevel = levels[currentLevelIndex];

		Hashtable args2 = new Hashtable();
		args2.Add("position", levelPosition);
		args2.Add("time", 0.3f);
		args2.Add("oncompletetarget", gameObject);
		args2.Add("oncomplete", "NewLevelInTweenCallback");
		iTween.MoveTo(currentLevel, args2);
	}

	public void NewLevelInTweenCallback()
	{
		if(player1 != null)
		{
			player1.playerHasControl = true;
			player1.rigidbody2D.isKinematic = false;
		}
		
		if(player2 != null)
		{
			player2.playerHasControl = true;
			player2.rigidbody2D.isKinematic = false;
		}
		
		if(player3 != null)
		{
			player3.playerHasControl = true;
			player3.rigidbody2D.isKinematic = false;
		}
		
		if(player4 != null)
		{
			player4.playerHasControl = true;
			player4.rigidbody2D.isKinematic = false;
		}
	}
}
