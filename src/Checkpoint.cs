using UnityEngine;

/// <summary>
/// Sits on a checkpoint trigger; PlayerManager reads it when the marble passes. The camera angles are
/// used for respawns here, and setGameTime makes a restart give restartGameTime seconds.
/// </summary>
public class Checkpoint : MonoBehaviour {
	public float newCamX;
	public float newCamY;
	public bool setGameTime = false;
	public int restartGameTime;
}
