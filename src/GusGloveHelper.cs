/*
 * Each LateUpdate snaps this object to location's position and rotation, then resets each direct
 * child's local rotation, giving the child named wpn_glove a fixed tilt instead.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GusGloveHelper : MonoBehaviour {

	[SerializeField] private Transform location;
	
	private Transform thisTransform;
	
	// Use this for initialization
	void Start () 
    {
		thisTransform = transform;
	}
	
	// Update is called once per frame
	void LateUpdate () 
    {
		thisTransform.position = location.position;
		thisTransform.rotation = location.rotation;
		
		foreach (Transform child in thisTransform)
		{
			if (child.name != "wpn_glove")
			{
				child.localRotation = Quaternion.identity;
			}
			else
			{
				child.localRotation = Quaternion.Euler(17.01517f, 12.51316f, 324.8293f);
			}
		}
	}
}
