using UnityEngine;

/// <summary>
/// Rams back and forth along its up axis. Only the collider on the moving face acts as a trigger,
/// so only that face pushes the marble.
/// </summary>
public class Rammer : MonoBehaviour {

	public GameObject colliderFront;
	public GameObject colliderBack;
	private float lastOffset;
	private float offset;
	
	public float speed = 5.0f;
	public float distance = 1.0f;
	
	private Vector3 originalPos = new Vector3(0, 0, 0);
	
	// Use this for initialization
	void Start () {
		originalPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		lastOffset = offset;
		// The offset swings between 0 and distance; comparing it with the previous frame tells
		// whether the ram is retracting or extending.
		offset = (1+Mathf.Sin(Time.time * speed)) * distance/2;
		transform.position = originalPos + transform.up * offset;
		
		
		//determine wich collider is acitve
		if(lastOffset > offset) {
			//back
			colliderFront.collider.isTrigger = false;
			colliderBack.collider.isTrigger = true;
		} else {
			//front
			colliderFront.collider.isTrigger = true;
			colliderBack.collider.isTrigger = false;
		}
	}

}
