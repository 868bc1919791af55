/*
 * Toggles a pair of door animations and the parent's texture between open and closed on each
 * trigger, then refuses further toggles for two seconds so an animation is not cut off. Restart
 * closes the doors only if they are open.
 */
using UnityEngine;
using System.Collections;

public class DoorButton : MonoBehaviour {
	
	public GameObject doorLeft;
	public GameObject doorRight;
	public Texture2D openTexture;
	public Texture2D closeTexture;
	public GameObject parent;
	private bool isClosed = true;
	private bool canAnimate = true;
	
	/// <summary>
	/// Returns false during the two-second lockout, so the caller plays its sound only when the
	/// doors actually moved.
	/// </summary>
	public bool Triggered() {
		if (!canAnimate) {
			return false;	
		}
		
		canAnimate = false;
		
		if (isClosed) {
			doorLeft.animation.Play("doorLeftOpen");
			doorRight.animation.Play("doorRightOpen");
			parent.renderer.material.mainTexture = openTexture;
			isClosed = false;
			
		} else {
			doorLeft.animation.Play("doorLeftClose");
			doorRight.animation.Play("doorRightClose");
			parent.renderer.material.mainTexture = closeTexture;
			isClosed = true;
		}
		
		StartCoroutine(Wait());
		return true;
	}
	
	private IEnumerator Wait () {
		yield return new WaitForSeconds(2.0f);
		canAnimate = true;
	}
	
	public void Restart () {
		if (!isClosed) {
			doorLeft.animation.Play("doorLeftClose");
			doorRight.animation.Play("doorRightClose");
			parent.renderer.material.mainTexture = closeTexture;
			isClosed = true;
		}
	}
}
