using UnityEngine;

public class CardFaceCam : MonoBehaviour 
{
	private Transform thisTransform;
	// Use this for initialization
	void Start () 
	{
		thisTransform = this.transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Camera camera = Camera.main;
		
		if(camera != null)
		{
			thisTransform.LookAt(camera.transform.position);
			
			//we have to manually rotate so the card doesn't look away from whats seen through the camera
			Vector3 cardCamEuler = thisTransform.rotation.eulerAngles;
			
            // Only the Y rotation is overwritten to 180 degrees. The X and Z tilt toward the
            // camera is kept.
            thisTransform.rotation = Quaternion.Euler( new Vector3(cardCamEuler.x, 180.0f, cardCamEuler.z));
		}
	}
}
