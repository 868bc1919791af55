using UnityEngine;

/// <summary>
/// A single music object kept alive between scenes and parented under the player.
/// </summary>
public class MusicPlayer : MonoBehaviour 
{	
	void Awake()
	{
		/* Keep the music player alive across scene loads */
		DontDestroyOnLoad(gameObject);
	}
	
	public void Initialize()
	{
		/* Start playing */
		audio.volume = 0.5f;
		audio.Play();

		/* Attach the music player to the player */
		GameObject playerGO = GameObject.FindWithTag("Player");
		if(playerGO)
		{
			transform.parent = playerGO.transform;
			transform.localPosition = new Vector3(0, 0, 0);
		}
	}
	
	public void Destroy()
	{
		Destroy(gameObject);
	}
}
