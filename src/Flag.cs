/*
 * A capturable flag tracks its owner, its carrier and its stand position. On trigger contact it
 * either sends a dropped flag home for its owner or hands it through PickupFlag to any other
 * player who is not hit and carries nothing.
 */
using UnityEngine;

public class Flag : Item {

	public enum FlagState {
		AtBase,
		Taken,
		Dropped
	}
	
	public ColorPlayer owner;
	public ColorPlayer holder;
	public Vector3 basePosition;
	/// <summary>
	/// AtBase and Dropped both allow a rival pickup, but only Dropped lets the owner return the
	/// flag.
	/// </summary>
	public FlagState currentFlagState;

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D c)
    {
		// Return the flag when touching the flag in stand
		// Owner return
		if(c.transform.gameObject.Equals(owner.gameObject)) {
			// An owner in the Hit state cannot return the flag.
			if (owner.currentState != ColorPlayer.PlayerState.Hit) {
				if (currentFlagState == FlagState.Dropped) {
					Return();
				}
			}
		// Flag taking
		} else if(!c.transform.gameObject.Equals(owner.gameObject)) {
			ColorPlayer tempColorPlayer = c.transform.GetComponent<ColorPlayer>();
				if(tempColorPlayer != null) {
					if (currentFlagState == FlagState.AtBase || currentFlagState == FlagState.Dropped) {
						if(tempColorPlayer.currentState != ColorPlayer.PlayerState.Hit 
							&& tempColorPlayer.isCarryingItem == false) {
							tempColorPlayer.PickupFlag(this);
						}
					}
				}
		}
	}
	
	public override void Drop() {
		// Unparenting leaves the flag where the carrier was, and a null holder marks it free.
		transform.parent = null;
		currentFlagState = FlagState.Dropped;
		holder = null;
	}
	
	public void Return() {
		transform.parent = null;
		transform.position = basePosition;
		Debug.Log("position should be " + basePosition);
		holder = null;
		currentFlagState = FlagState.AtBase;
	}
	
}
