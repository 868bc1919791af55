/*
 * Marks a point on a lift's path whose fields LiftManager reads when its trigger touches it; a red
 * wire box shows it in the editor.
 */
using UnityEngine;

public class LiftPointer : MonoBehaviour {
	public bool changeDir = true;
	public enum NewAxisX {x = 1, y = 2, z = 3};
	public NewAxisX newAxis = NewAxisX.x;
	public enum NewDirX {positive = 1, negative = 2};
	public NewDirX newDir = NewDirX.positive;
	
	public bool stopMove = true;
	public int stopAmmount = 2;
	
	public bool drawGizmos = true;
	
	private void OnDrawGizmos() {
		if(drawGizmos) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube(transform.position, new Vector3(0.4f, 0.25f, 0.4f));
		}
	}
}
