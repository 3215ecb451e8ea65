/*
 * Applies a random rotation to the object once, at start, with optional snapping to fixed steps.
 */
using UnityEngine;

public class RandomizeRotation : MonoBehaviour {
	public bool RotateY = true;
	public bool RotateX = false;
	public bool RotateZ = false;
	public int LockToX = 0;
	public int LockToY = 0;
	public int LockToZ = 0;
	
	void Start () {
		float RotAmount = 0;
		
		if(RotateX == true) {
			if(LockToX > 0){
				// Random.Range with int arguments excludes its maximum: with a lock of 90, it
				// picks 0 to 3, giving 0, 90, 180 or 270.
				RotAmount = Random.Range(0, 360/LockToX) * LockToX;
			} else {
				RotAmount = Random.Range(0f, 359f);
			}
			
			// When RotateX is set, this turns the object about its local Y axis.
			transform.Rotate(new Vector3(0, RotAmount, 0));
		}
		
		if(RotateY == true) {
			
			if(LockToY > 0){
				RotAmount = Random.Range(0, 360/LockToY) * LockToY;
			} else {
				RotAmount = Random.Range(0f, 359f);
			}
			
			// When RotateY is set, this turns the object about its local Z axis.
			transform.Rotate(new Vector3(0, 0, RotAmount));
		}
		
		if(RotateZ == true){
			
			
			if(LockToZ > 0){
				RotAmount = Random.Range(0, 360/LockToZ) * LockToZ;
			} else {
				RotAmount = Random.Range(0f, 359f);
			}
			
			// When RotateZ is set, this turns the object about its local X axis.
			transform.Rotate(new Vector3(RotAmount, 0, 0));
		}
	}
	
	
	
	void Update () {
	}
}
