/*
 * Parents the player to the lift while inside this trigger so it rides along, restoring the
 * earlier parent on exit and reporting contact to LiftManager.
 */
using UnityEngine;

public class LiftTriggerer : MonoBehaviour {
	public LiftManager parent;
	private GameObject oldParent;
	
	private void OnTriggerEnter (Collider other) {
		
		if (other.tag == "Player") {
			oldParent = other.transform.parent.gameObject;
			other.transform.parent = parent.transform;
			parent.Contact();
		}
	}
	
	private void OnTriggerExit (Collider other) {
		if (other.tag == "Player") {
			other.transform.parent = oldParent.transform;
			parent.LostContact();	
		}
	}
}
