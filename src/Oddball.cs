/*
 * Shows the oddball's sprite and tint from its state and lets a free player pick it up on contact.
 * While the ball is held, the sprite follows the holder's accumulated oddballTime and the tint
 * follows the holder's color index. When it is dropped, a one-second hit sprite is shown and then
 * the idle one. Drop unparents the ball and clears the holder.
 */
using UnityEngine;

public class Oddball : Item
{

	public enum OddballState
	{
		Held,
		Dropped
	}

	const int ODDBALL_1_ID = 0;
	const int ODDBALL_2_ID = 5;
	const int ODDBALL_3_ID = 7;
	const int ODDBALL_HIT_ID = 2;
	const int ODDBALL_IDLE_ID = 10;

	public ColorPlayer holder;
	public tk2dSprite oddballSprite;
	public Oddball.OddballState currentOddballState = OddballState.Dropped;
	Oddball.OddballState lastOddballState = OddballState.Dropped;

	float lastDropTime;

	public Vector3 basePosition = Vector3.zero;
	public float maxScore = 30f;

	// Use this for initialization
	void Start()
	{
		oddballSprite.SetSprite(ODDBALL_IDLE_ID);
	}

	// Update is called once per frame
	void Update()
	{
		if(currentOddballState == OddballState.Held)
		{
			if(holder == null)
				return;
			// Thirds of maxScore pick the sprite. For example, with maxScore 30, times under 9.9
			// use the first, under 19.8 the second, and anything higher the third.
			if(holder.oddballTime < maxScore*0.33f)
				oddballSprite.SetSprite(ODDBALL_1_ID);
			else if(holder.oddballTime < maxScore*0.66f)
				oddballSprite.SetSprite(ODDBALL_2_ID);
			else
				oddballSprite.SetSprite(ODDBALL_3_ID);

			//fake tint with anim frames
			if(holder.currentColorIndex == 0)//red
			{
				renderer.material.color = new Color(0.4f, 0.1f, 0.1f, 0.8f);
			}
			else if(holder.currentColorIndex == 1)//green
			{
				renderer.material.color = new Color(0.1f, 0.4f, 0.1f, 0.8f);
			}
			else if(holder.currentColorIndex == 2)//blue
			{
				renderer.material.color = new Color(0.1f, 0.1f, 0.4f, 0.8f);
			}
		}
		if(currentOddballState == OddballState.Dropped)
		{
			// The drop moment is detected by comparing with last frame's state, which is stored at
			// the end of Update.
			if(lastOddballState == OddballState.Held)
			{
				lastDropTime = Time.time;
			}
		}

		if(currentOddballState == OddballState.Dropped)
		{
			renderer.material.color = Color.white;
			// The Time.time > 1f check stops the hit sprite from showing at scene start, when
			// lastDropTime is still 0.
			if(Time.time - lastDropTime < 1f && Time.time > 1f)
			{
				oddballSprite.SetSprite(ODDBALL_HIT_ID);
			}
			else
			{
				oddballSprite.SetSprite(ODDBALL_IDLE_ID);
			}
		}
		lastOddballState = currentOddballState;
	}

	void OnTriggerEnter2D(Collider2D c)
	{
		ColorPlayer player = c.transform.GetComponent<ColorPlayer>();
		// A pickup needs a dropped ball and a player who is neither in the Hit state nor already
		// carrying an item.
		if(player != null && currentOddballState == OddballState.Dropped && player.currentState != ColorPlayer.PlayerState.Hit && !player.isCarryingItem)
		{
			//pickup oddball
			player.PickupOddball(this);
		}
	}

	public override void Drop()
	{
		transform.parent = null;
		currentOddballState = OddballState.Dropped;
		holder = null;
	}
}
