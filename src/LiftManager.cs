/*
 * Moves a lift along one signed axis at speed units per second, either at once or a second after
 * the marble touches it. LiftPointer triggers on its path stop the lift, may change its axis and
 * direction, and restart it after a pause. Reset puts back the start position and the settings
 * saved in Start.
 */
using UnityEngine;
using System.Collections;

public class LiftManager : MonoBehaviour {
	
	public enum StartAxis {x, y, z};
	public StartAxis startingAxis = StartAxis.x;

	public enum StartDirection {positive, negative};
	public StartDirection startingDirection = StartDirection.positive;
	
	public float speed = 1.5f;
	public bool startOnContact = true;
	
	public bool lockOnStop = true;
	
	private bool canMove = false;
	private bool hasMarble = false;
	private Vector3 startPosition;
	public Vector3 dir;
	
	//original values
	private StartAxis originalAxis;
	private StartDirection originalDir;
	private bool originalStart;
	
	public void Start () {
		startPosition = transform.position;
		originalAxis = startingAxis;
		originalDir = startingDirection;
		originalStart = startOnContact;
		// CalculateDirection is the only place that sets canMove to true, so every start or
		// restart of movement goes through it.
		CalculateDirection();
	}
	
	private void FixedUpdate() {
		if (canMove) {
			transform.Translate(dir);	
		}
	}
	
	/// <summary>
	/// Builds dir as a unit vector on the chosen axis, flipped when the direction is negative.
	/// Example: axis y, negative, speed 1.5 and a fixed step of 0.02 give (0, -0.03, 0) per physics
	/// step. The lift then moves unless it waits for contact and no marble is on it.
	/// </summary>
	private void CalculateDirection() {
		if (startingAxis == StartAxis.x) {
			dir.x = 1;
			dir.y = 0;
			dir.z = 0;
		} else if (startingAxis == StartAxis.y) {
			dir.x = 0;
			dir.y = 1;
			dir.z = 0;
		} else if (startingAxis == StartAxis.z) {
			dir.x = 0;
			dir.y = 0;
			dir.z = 1;
		}
		
		if (startingDirection == StartDirection.negative) {
			dir *= -1;
		}
		
		// The step is computed once for the physics step it is reused on, so the lift moves speed
		// units per second.
		dir *= Time.fixedDeltaTime;
		dir *= speed;
		
		if (!startOnContact || (startOnContact && hasMarble)) {
			canMove = true;	
		} else {
			canMove = false;	
		}  
	}
	
	public void Contact () {
		// The !canMove check stops a marble landing on a lift that is already moving from queueing
		// another delayed start.
		if (startOnContact && !canMove) {
			hasMarble = true;
			StartCoroutine(EnableMove());
		}
	}
	
	public void LostContact () {
		hasMarble = false;
	}
	
	public void Reset () {
		canMove = false;
		hasMarble = false;
		transform.position = startPosition;
		startingAxis = originalAxis;
		startingDirection = originalDir;
		startOnContact = originalStart;
		CalculateDirection();
	}
	
	private void OnTriggerEnter(Collider other) {
		 if (other.tag == "Pointer") {
			StartCoroutine(PointerContact(other));
		}
	}

	private IEnumerator EnableMove () {
		yield return new WaitForSeconds(1.0f);
		CalculateDirection();
	}	
	
	private IEnumerator PointerContact(Collider other) {
		
		LiftPointer pointer = other.GetComponent<LiftPointer>();
		
		canMove = false;
		
		// With changeDir off, the axis and direction are left as they are and only the stop rules
		// below apply.
		if (pointer.changeDir) {
			switch (pointer.newAxis) {
				case LiftPointer.NewAxisX.x:
					startingAxis = StartAxis.x;
					break;
				case LiftPointer.NewAxisX.y:
					startingAxis = StartAxis.y;
					break;
				case LiftPointer.NewAxisX.z:
					startingAxis = StartAxis.z;
					break;	
			}
			
			switch (pointer.newDir) {
				case LiftPointer.NewDirX.positive:
					startingDirection = StartDirection.positive;
					break;
				case LiftPointer.NewDirX.negative:
					startingDirection = StartDirection.negative;
					break;
			}
		}
		
		// A nonzero stopAmmount pauses for that many seconds, then recomputes direction and
		// resumes. Zero stops the lift for good. With lockOnStop it also clears startOnContact, so
		// Contact ignores the marble until Reset restores the setting. Without stopMove, the lift
		// resumes at once.
		if (pointer.stopMove && pointer.stopAmmount != 0) {
			yield return new WaitForSeconds(pointer.stopAmmount);		
		} else if (pointer.stopMove && pointer.stopAmmount == 0) {
			if(lockOnStop) {
				startOnContact = false;
			}
			yield break;
		} 
		
		CalculateDirection();
	}
}
