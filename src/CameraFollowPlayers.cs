using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the camera's x and y on the average position of the players it still holds. The camera's
/// z stays.
/// </summary>
public class CameraFollowPlayers : MonoBehaviour
{
	public List<ColorPlayer> players;

	void Update()
	{
		Vector3 average = GetAveragePlayerPosition();
		transform.position = new Vector3(average.x, average.y, transform.position.z);
	}

	/// <summary>
	/// With no players left, the camera's own position.
	/// </summary>
	public Vector3 GetAveragePlayerPosition()
	{
		if(players.Count == 0)
			return transform.position;

		Vector3 sum = Vector3.zero;
		foreach(ColorPlayer player in players)
		{
			sum += player.transform.position;
		}
		return sum / players.Count;
	}

	public void RemovePlayer(ColorPlayer player)
	{
		players.Remove(player);
	}
}
