using UnityEngine;

/// <summary>
/// Plays the game's sound effects once each on its AudioSource. Indices: 1 countdown, 2 ram, 3 coin,
/// 4 door, 5 fan, 6 laser, 7 bump, 8 camera zone, 9 jump, 10 mine, 11 pick-up, 12 activate.
/// </summary>
public class AudioManager : MonoBehaviour {
	
	public AudioClip[] clips;
	
	public void PlayAudio (int index) {
		audio.PlayOneShot(clips[index]);
	}
	
	public void Pause () {
		AudioListener.pause = true;
	}
	
	public void Resume () {
		AudioListener.pause = false;
	}
}
