using UnityEngine;

/// <summary>
/// Plays the bump when the marble hits something. Restart turns it off so the respawn stays silent;
/// PlayerManager turns it on again on "Go!".
/// </summary>
public class CollideDetect : MonoBehaviour {
	
	public AudioManager audioManager;
	public bool isEnabled = false;
	
	private void OnCollisionEnter () {
		if (isEnabled) {
			audioManager.PlayAudio(7);
		}
	}
	
	public void Restart () {
		isEnabled = false;
	}
}
