/*
 * Drives the marble. FixedUpdate checks for ground with a short downward ray, turns stick input
 * into camera-relative velocity while canMove is set, and fades the rolling sound with speed.
 * Trigger contacts with obstacles, power-ups, coins, checkpoints and finish zones call into the
 * time, level, GUI, camera and audio managers. Spawn and Respawn place the marble at the last
 * checkpoint or the start, then run a countdown that grows it back and turns on movement and the
 * timer. Timed coroutines undo temporary effects such as input lockouts and power-up physics
 * changes.
 */
using UnityEngine;
using System.Collections;

public class PlayerManager : MonoBehaviour {
	
	// Game objects
	public TimeManager timeManager;
	public LevelManager levelManager;
	public GUIManager guiManager;
	public AudioManager audioManager;
	public CameraManager cameraManager;
	public CollideDetect collideDetect;
	public GameObject mainCamera;
	public Projector shadowProjector;
	public Transform startLocation;
	public GameObject laserParticle;
	public GameObject mineParticle;
	public LayerMask rayHiLayer;
	
	// Physics values
	public float maxSpeed = 2.5f;
	public float accRate = 8.0f;
	public float flySpeed = 3.0f;
	public int jumpDistY = 3;
	public int jumpDistX = 1;
	
	// Power up states
	public enum PowerUpState {none, speed, jump, antiRecoil, bouncer};
	/// <summary>
	/// Holds at most one collected power-up. Picking up another replaces it, and activating any of
	/// them sets it back to none.
	/// </summary>
	private PowerUpState powerUpState = PowerUpState.none;
	
	// Internal states
	private bool canMove = false; 
	private bool hasCheckpoint = false;
	/// <summary>
	/// Only read when hasCheckpoint is true; ClearCheckpoint sends the next spawn back to
	/// startLocation.
	/// </summary>
	private Transform checkpointPos;
	private float curSpeed = 0.0f ;
	private Vector3 velocity;
	private Vector3 camForward = new Vector3(0.0f, 0.0f, 0.0f);
	private Vector3 dir = new Vector3 (0.0f, 0.0f, 0.0f);
	private RaycastHit hit;
	private bool canJump = true;
	private bool onGround = true;
	/// <summary>
	/// Set only on reaching the finish. While it is set and input is off, FixedUpdate pulls the
	/// marble toward it; Respawn clears it.
	/// </summary>
	private GameObject FinishPosObject;

	public void Spawn () {
		StartCoroutine(SpawnEnumerator());
	}
	
	/// <summary>
	/// Hides and shrinks the marble and stops gravity and velocity before SpawnEnumerator moves it,
	/// so it neither falls nor rolls while invisible.
	/// </summary>
	public void Respawn () {
		
		//restart Collision detection
		collideDetect.Restart();
		
		//set everything to the small scale & disable graphics, disable collider for respawning
		transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		shadowProjector.fieldOfView = 0.1f;
		renderer.enabled = false;
		canMove = false;
		rigidbody.useGravity = false;
		rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
		
		//disable powerup
		powerUpState = PowerUpState.none;
		FinishPosObject = null;
	
		StartCoroutine(SpawnEnumerator());
	}
	
	public void Mute () {
		audio.volume = 0.0f;
	}
	
	/// <summary>
	/// The ray reaches only 0.078 units below the centre, on rayHiLayer, and a hit on a
	/// Player-tagged object does not count. Any other hit marks the marble as grounded and able to
	/// jump.
	/// </summary>
	private void FixedUpdate () {
		
		//check ground position
		if (Physics.Raycast(transform.position, Vector3.down, out hit, 0.078f, rayHiLayer) && hit.transform.tag != "Player") {
			onGround = true;
			canJump = true;	
		} else {
			onGround = false;
			canJump = false;	
		}
		
		if (canMove) {
			//cameras forward vector
			Vector3 forward = Camera.main.transform.forward;
			// Flattening and normalizing the camera vectors keeps input horizontal at any camera
			// pitch. camForward keeps this vector for Jump's forward push.
			forward.y = 0;
			forward = forward.normalized;
			camForward = forward;

			//cameras right vector
			Vector3 right = Camera.main.transform.right;
			right.y = 0;
			right = right.normalized;

			// On the ground below maxSpeed, input accelerates at accRate. In the air, or at or
			// above maxSpeed, it uses flySpeed instead, so the cap changes the rate rather than
			// blocking input. Example: accRate 8, a 0.02 physics step and full stick add 0.16 to
			// velocity per step.
			if (onGround && curSpeed < maxSpeed) {
				//map input to isometric world space
				dir.x = GameInput.GetMoveAxisVertical() ;
				dir.z = GameInput.GetMoveAxisHorizontal();
				dir *= accRate * Time.deltaTime;
				
				//apply force
				rigidbody.velocity += right * dir.z + forward * dir.x;
			} else {
				
				dir.x = GameInput.GetMoveAxisVertical();
				dir.z = GameInput.GetMoveAxisHorizontal();
				dir *= flySpeed * Time.deltaTime;
				
				//apply force
				rigidbody.velocity += right * dir.z + forward * dir.x;
			}
			
			//jumping 
			if (GameInput.GetButtonJump() && canJump) {
				Jump();
			}
			
			// With both axes under 0.1, horizontal velocity shrinks by 2% each physics step while
			// vertical velocity is kept. The marble coasts to a stop without damping falls or
			// jumps.
			if (Mathf.Abs(GameInput.GetMoveAxisVertical()) < 0.1f && Mathf.Abs(GameInput.GetMoveAxisHorizontal()) < 0.1f) {
				rigidbody.velocity = ( new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z) * 0.98f )
				                     + ( Vector3.up * rigidbody.velocity.y );
			}
			
		} else {
			
			//check if finish -> reset to finish
			if (FinishPosObject != null) {
				// The pull is three times the remaining distance per second, so the marble slows
				// as it nears the finish point.
				Vector3 movementVec = FinishPosObject.transform.position - transform.position;
				rigidbody.velocity = movementVec * 3;
			}
			
		}
		
		//calculate cur speed
		curSpeed = new Vector3(rigidbody.velocity.x,0, rigidbody.velocity.z).magnitude;
		//adjust sound speed
		if (onGround) {
			// Volume rises linearly and reaches full at a horizontal speed of 5, so a speed of 2.5
			// gives 0.5.
			audio.volume = Mathf.Clamp01(curSpeed/5.0f);
		} else {
			audio.volume = 0.0f;
		} 
		
		
		//check for activate keypress -> checks for a powerup
		if (GameInput.GetActivateAxis() > 0 && powerUpState != PowerUpState.none) {
			// The axis is polled every physics step. Each pickup still fires only once, because
			// ActivatePowerUp sets the state back to none.
			ActivatePowerUp ();
		}
	}
	
	private void ActivatePowerUp () {
		
		//do particular activate thing depnding on current power up
		
		audioManager.PlayAudio (12);
		
		switch (powerUpState) {
			
		case PowerUpState.speed:
			//reset GUI
			powerUpState = PowerUpState.none;
			guiManager.powerUp = string.Empty;
			
			//calculate direction from input relative to camera
			Vector3 forward = Camera.main.transform.forward;
			forward.y = 0;
			forward = forward.normalized;
			
			Vector3 right = Camera.main.transform.right;
			right.y = 0;
			right = right.normalized;
			
			// The boost is 600 units of force along the camera-relative input. With no input,
			// Normalize yields a zero vector and no force is added.
			Vector3 dir = ( right * GameInput.GetMoveAxisHorizontal()) + (forward * GameInput.GetMoveAxisVertical());
			dir.y = 0;
			
			//apply
			rigidbody.AddForce(Vector3.Normalize(dir) * 600.0f);
			break;
			
		case PowerUpState.jump:
			//reset GUI
			powerUpState = PowerUpState.none;
			guiManager.powerUp = string.Empty;
			
			//add force upwards
			rigidbody.AddForce(Vector3.up * 450.0f);
			break;
			
		// Bounciness goes to zero now, and Recoil sets it to 0.9 five seconds later.
		case PowerUpState.antiRecoil:
			//reset GUI
			powerUpState = PowerUpState.none;
			guiManager.powerUp = string.Empty;
			
			//disable bounciness
			gameObject.collider.material.bounciness = 0.0f;
			//wait 5 seconds then enable again
			StartCoroutine(Recoil());
			break;
			
		case PowerUpState.bouncer:
			//reset GUI
			powerUpState = PowerUpState.none;
			guiManager.powerUp = string.Empty;
			
			// The current drag is passed to NormalBounce, which restores it and Average combining
			// after five seconds. Until then, Maximum combining uses the higher bounciness of the
			// two touching materials.
			float drag = rigidbody.drag;
			rigidbody.drag = 0.01f;
			
			gameObject.collider.material.bounceCombine = PhysicMaterialCombine.Maximum;
			
			StartCoroutine(NormalBounce(drag));
			break;
			
		}	
	}
	
	/// <summary>
	/// Input stays off for 0.55 seconds, until Enable turns it back on.
	/// </summary>
	private void Disable () {		
		canMove = false;
		StartCoroutine(Enable ());
	}
	
	//method for playerjump
	private void Jump () {
		canJump = false;
		audioManager.PlayAudio(9);
		// Vertical velocity is set to jumpDistY rather than added, so jump height does not depend
		// on prior falling speed. The forward push scales with horizontal speed: speed 2 and
		// jumpDistX 1 give a force of 2 along camForward.
		rigidbody.velocity = new Vector3(rigidbody.velocity.x, jumpDistY, rigidbody.velocity.z);
		rigidbody.AddForce(camForward*curSpeed * jumpDistX);
		
	}
	
	public void ClearCheckpoint () {
		hasCheckpoint = false;	
	}
	
	private void OnTriggerEnter (Collider other) {
		
		//Obstacles
		if(other.tag == "Obstacle"){
			//Mine
			if(other.transform.name == "Mine") {
				//change to mine
				audioManager.PlayAudio(10);
				// The knockback direction is taken before any force is applied and points against
				// the current motion. ForceMode.Acceleration then applies it regardless of mass.
				Vector3 moveaway = (-rigidbody.velocity.normalized) * 400.0f;
				Instantiate (mineParticle, other.transform.position, other.transform.rotation);
				
				//disable input
				Disable();
				
				//move player away
				rigidbody.AddForce(moveaway, ForceMode.Acceleration);
				
				//disable mine and then re-enable
				levelManager.DisableObject(other.gameObject, 5.0f);
				
			//Laserbeam
			} else if (other.transform.name == "LaserBeam") {
				// The marble is frozen and shrunk out of sight, and RestartByObstacle restarts the
				// level one second later.
				audioManager.PlayAudio(6);
				canMove = false;
				cameraManager.DisableOrbit ();
				rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
				rigidbody.useGravity = false;				
				transform.localScale = new Vector3 (0.01f, 0.01f, 0.01f);
				Instantiate (laserParticle, transform.position, transform.rotation);
				StartCoroutine (RestartByObstacle());			
				
			//Fan
			} else if (other.transform.name == "FanForce") {
				// Input stays off while the fan pushes against its own forward axis, until Enable
				// restores it after 0.55 seconds.
				audioManager.PlayAudio(5);
				//disable move for 1/2 second
				canMove = false;
				//apply a backwards force based on the fan direction
				rigidbody.AddForce(-other.transform.forward*300.0f, ForceMode.Force);
				StartCoroutine(Enable());
			
			//Door button
			} else if (other.name == "DoorButtonTriggerer") {
				// Triggered returns false during the door's lockout, so the sound plays only on a
				// real toggle.
				if (other.GetComponent<DoorButton>().Triggered()) {
					audioManager.PlayAudio(4);
				}
				
			} else if (other.name == "ColliderBack" || other.name == "ColliderFront" ) {
				
				//disable input
				Disable();
				
				//play sound
				audioManager.PlayAudio(2);
				
				//apply force
				rigidbody.AddForce(-other.transform.right * 5.0f, ForceMode.VelocityChange);
				// Both impulses use VelocityChange and ignore mass: 5 along the collider's
				// negative right axis and 25 along its up axis, with input briefly disabled.
				rigidbody.AddForce(other.transform.up * 25.0f, ForceMode.VelocityChange);
				
			}
		}
		
		//powerUps
		if(other.tag == "PowerUp") {
			audioManager.PlayAudio (11);
			
			// The time pickup takes effect at once, pausing the timer for five seconds. It is
			// deactivated directly rather than through DisableObject like the other pickups.
			if(other.transform.name == "TimeModifier"){
				//disable trigger
				other.gameObject.SetActive(false);
				StartCoroutine(timeManager.TimeModifier());
			} else if (other.transform.name == "ExtraSpeed") {
				// The remaining pickups only store a state and a GUI label and take effect when
				// activated. LevelManager disables them for ten seconds.
				powerUpState = PowerUpState.speed;
				levelManager.DisableObject(other.gameObject, 10.0f);
				guiManager.powerUp = "Speed";
			} else if (other.transform.name == "ExtraJump") {
				powerUpState = PowerUpState.jump;
				levelManager.DisableObject(other.gameObject, 10.0f);
				guiManager.powerUp = "Jump";
			} else if (other.transform.name == "AntiRecoil") {
				powerUpState = PowerUpState.antiRecoil;
				levelManager.DisableObject(other.gameObject, 10.0f);
				guiManager.powerUp = "Recoil";
			} else if (other.transform.name == "Bouncer") {
				powerUpState = PowerUpState.bouncer;
				levelManager.DisableObject(other.gameObject, 10.0f);
				guiManager.powerUp = "Bounce";
			}		
		}
		
		//coins
		if(other.tag == "Coin") {
			levelManager.CoinCollected();
			audioManager.PlayAudio (3);
			other.gameObject.SetActive(false);
		}
		
		//checkpoints
		if(other.tag == "Checkpoint") {
			//save location for respawn
			checkpointPos = other.transform;		
			
			Checkpoint otherCheckpoint = other.GetComponent<Checkpoint>();
			
			//set new camera offsets from next checkpoint save around here
			cameraManager.SetCheckpoint(otherCheckpoint.newCamX, otherCheckpoint.newCamY);
			
			// The checkpoint banner is shown only while input is on.
			if (canMove) {
				guiManager.DrawCheckpoint ();
			}
			
			// A checkpoint can replace the starting time that TimeManager.Restart returns to.
			if (other.GetComponent<Checkpoint>().setGameTime) {
				timeManager.SetStartingGameTime(otherCheckpoint.restartGameTime);
			}
			
			hasCheckpoint = true;
		}
		
		//camera colliders
		if(other.tag == "CamCollider") {
			audioManager.PlayAudio(8);
			cameraManager.SwitchToLookAt();
		}
		
		//ocean colliders
		if(other.tag == "OceanCollider") {
			StartCoroutine(RestartByObstacle());
		}
		
		//finish triggers
		if(other.tag == "Finish") {
			
			// Until the level allows finishing, the finish trigger does nothing at all.
			if (!levelManager.CanFinish()) {
				return;
			}
			
			//disable all input fields
			timeManager.PauseCounting();
			cameraManager.Finish();
			guiManager.InFinish();
			canMove = false;
			rigidbody.useGravity = false;
			rigidbody.velocity = new Vector3 (0.0f, 0.0f, 0.0f);
			
			StartCoroutine(FinishEnumerator());
			// The target is looked up by name each time. Because canMove is now false, FixedUpdate
			// pulls the marble toward it.
			FinishPosObject = GameObject.Find("FinishPos");
		}
		
	}
	
	/// <summary>
	/// Timeline: the marble is placed at once, 0.25 above the start marker when there is no
	/// checkpoint. "3" shows at 2 s, and the marble appears and grows over 1.5 s from 2.5 s. "2"
	/// shows at 3 s and "1" at 4 s. At 5 s, "Go!" appears with gravity, movement and the timer
	/// turned on, and the text clears at 6 s.
	/// </summary>
	private IEnumerator SpawnEnumerator () {
		//set position
		if(hasCheckpoint) {
			transform.position = checkpointPos.position;
		} else {
			transform.position = new Vector3(startLocation.position.x, startLocation.position.y + 0.25f, startLocation.position.z);
		}
		
		//Wait then do countdown up to Go
		yield return new WaitForSeconds(2.0f);
		guiManager.countdown = "3";
		audioManager.PlayAudio(1);
		//Count
		yield return new WaitForSeconds(.5f);
		renderer.enabled = true;
		StartCoroutine(ReScale(transform, new Vector3(0.14f, 0.14f, 0.14f), 1.5f));
		StartCoroutine(ScaleProjection(shadowProjector, 30.0f, 1.5f));
		yield return new WaitForSeconds(.5f);
		guiManager.countdown = "2";
		yield return new WaitForSeconds(1.0f);
		guiManager.countdown = "1";
		yield return new WaitForSeconds(1.0f);
		guiManager.countdown = "Go!";
		//re-enable
		collideDetect.isEnabled = true;
		rigidbody.useGravity = true;
		canMove = true;
		//start counting Time meanwhile
		timeManager.StartCounting();
	
		yield return new WaitForSeconds(1.0f);
		guiManager.countdown = string.Empty;
	}
	
	/// <summary>
	/// t grows by deltaTime/time each frame and Lerp clamps it to 1, so the scale lands exactly on
	/// the target. Example: time 1.5 gives a rate of about 0.667 per second.
	/// </summary>
	private IEnumerator ReScale (Transform thisTransform, Vector3 scale, float time) {
		Vector3 startScale = thisTransform.localScale;
		float rate = 1.0f/time;
		float t =0.0f;
			
		while (t < 1.0f)
		{
			t += Time.deltaTime * rate;
			thisTransform.localScale = Vector3.Lerp(startScale, scale, t);
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Uses the same clamped interpolation as ReScale, applied to the projector's field of view.
	/// </summary>
	private IEnumerator ScaleProjection (Projector thisProjection, float scaleTo, float time) {
		float startValue = thisProjection.fieldOfView;
		float rate = 1.0f/time;
		float t =0.0f;
		
		while (t < 1.0f)
		{
			t += Time.deltaTime * rate;
			thisProjection.fieldOfView = Mathf.Lerp(startValue, scaleTo, t);
			yield return new WaitForEndOfFrame();
		}
	}
	
	private IEnumerator Enable () {
		yield return new WaitForSeconds(.55f);
		canMove = true;
	}
	
	private IEnumerator RestartByObstacle () {
		yield return new WaitForSeconds(1.0f);
		levelManager.Restart();
	}
	
	private IEnumerator Recoil () {
		yield return new WaitForSeconds(5.0f);
		gameObject.collider.material.bounciness = 0.9f;
	}
	
	private IEnumerator NormalBounce (float drag) {
		yield return new WaitForSeconds(5.0f);
		gameObject.collider.material.bounceCombine = PhysicMaterialCombine.Average;
		rigidbody.drag = drag;
	}
	
	/// <summary>
	/// Waits 2.5 s, shrinks the marble and its shadow over 1.5 s, then hides it and reports the
	/// finish to LevelManager 2.5 s later.
	/// </summary>
	private IEnumerator FinishEnumerator () {
		//wait 2.5 seconds, then
		yield return new WaitForSeconds(2.5f);		
		StartCoroutine(ReScale(transform, new Vector3(0.01f, 0.01f, 0.01f), 1.5f));
		StartCoroutine(ScaleProjection(shadowProjector, 0.1f, 1.5f));
		yield return new WaitForSeconds(2.5f);
		renderer.enabled = false;
		levelManager.Finished();
	}
	
};
