using UnityEngine;

public class LaserBeam : MonoBehaviour {
	
	public float height = 3.2f;
	public float speed = 2.0f;
	
	Vector3 originalPosition = new Vector3 (0, 0, 0);
	Vector3 offset = new Vector3 (0, 0, 0);
	
	// Use this for initialization
	void Start () {
		originalPosition = transform.position;
		GetComponent<LineRenderer>().SetPosition(1, Vector3.forward);
	}
	
	// Update is called once per frame
	void Update () {
		// Moves the beam up and down between originalPosition and height above it; (1+sin)/2 stays
		// between 0 and 1.
		offset.y = (1+Mathf.Sin(Time.time * speed)) * height/2;
		transform.position = originalPosition + offset;
	}
}
