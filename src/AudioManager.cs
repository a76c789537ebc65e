using UnityEngine;

/// <summary>
/// Plays the match music from its own list of songs.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public AudioClip[] songs;

	public void PlayRandomNewSong()
	{
		audio.clip = songs[Random.Range(0, songs.Length)];
		audio.Play();
	}
}
