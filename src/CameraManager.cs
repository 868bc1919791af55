using UnityEngine;

/// <summary>
/// The main camera's script: orbits the marble at a distance, at a horizontal angle camX and a vertical
/// angle camY, looking at it. Drag input turns the orbit while it is enabled. A look-at zone or the
/// finish leaves the camera where it stands, only turning to look at the marble.
/// </summary>
public class CameraManager : MonoBehaviour {
	
	public Transform target;
	public float distance = 1.5f;
	public float camX = 0.0f;
	public float camY = 20.0f;
	public float orbitSpeed = 120.0f;
	
	private float curX, curY;
	private float checkpointX, checkpointY;
	private bool hasCheckpoint = false;
	private bool canOrbit = true;
	private bool lookAtOnly = false;
	
	private void Start () {
		Restart();
	}
	
	// Runs after the marble has moved this frame.
	private void LateUpdate () {
		if (!lookAtOnly) {
			if (canOrbit) {
				curX += Input.GetAxis("Mouse X") * orbitSpeed * Time.deltaTime;
			}
			transform.position = target.position + Quaternion.Euler(curY, curX, 0.0f) * new Vector3(0.0f, 0.0f, -distance);
		}
		transform.LookAt(target);
	}
	
	public void DisableOrbit () {
		canOrbit = false;
	}
	
	public void EnableOrbit () {
		canOrbit = true;
	}
	
	public void SwitchToLookAt () {
		lookAtOnly = true;
	}
	
	public void Finish () {
		SwitchToLookAt();
	}
	
	/// <summary>
	/// The angles are used from the next respawn on.
	/// </summary>
	public void SetCheckpoint (float x, float y) {
		checkpointX = x;
		checkpointY = y;
		hasCheckpoint = true;
	}
	
	public void ClearCheckpoint () {
		hasCheckpoint = false;
	}
	
	/// <summary>
	/// Back to orbiting, at the checkpoint's angles or the level's own when there is none.
	/// </summary>
	public void Restart () {
		canOrbit = true;
		lookAtOnly = false;
		if (hasCheckpoint) {
			curX = checkpointX;
			curY = checkpointY;
		} else {
			curX = camX;
			curY = camY;
		}
	}
}
