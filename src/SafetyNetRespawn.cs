/*
 * Respawns colliders named with Player that enter this trigger.
 */
using UnityEngine;

public class SafetyNetRespawn : MonoBehaviour
{

	void OnTriggerEnter2D(Collider2D c)
	{
		if(c.transform.name.Contains("Player"))
		{
			ColorPlayer player = c.transform.GetComponent<ColorPlayer>();

			player.Respawn();
		}
	}
}
