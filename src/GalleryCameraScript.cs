using UnityEngine;

public class GalleryCameraScript : MonoBehaviour {
	
	public Transform[] targets; //Array for the targets, drag and drop from inspector or hierarchy view
	public int currentTarget; //Index for the current target
	public string[] targetNames;
	public Vector3[] targetOffset;
	public bool doRotate;
	public bool doZoom;
	
	public float height = 20.0f; //Initialized at the start of the game but changeable on fly
	public float distance = 20.0f;
	
	public float min = 10.0f;
	public float max = 60.0f;
	public float rotateSpeed = 1.5f;
	public float zoomStep = 1.0f;
	public float zoomSpeed = 5.0f;
	
	private float heightWanted;
	private float distanceWanted;
	private Vector3 zoomResult;
	private Quaternion rotationResult;
	private Vector3 targetAdjustedPosition;
	
	private Vector3 currentLookAt;
		
	void Start(){
		heightWanted = height;
		distanceWanted = distance;
		zoomResult = new Vector3(0.0f, height, -distance);	
		
		// Must exist to be able to hijack our lookAt function in LateUpdate Time.deltaTime
		// functionality
		currentLookAt = targets[currentTarget].position + targetOffset[currentTarget];
	}
	
	void OnGUI(){
		
		if (GUI.Button (new Rect (0,0,100,100), "Zoom In")) {
			// Buttons change heightWanted only, and in steps of a tenth of zoomStep. It is clamped
			// to min and max only when doZoom is on.
			heightWanted -= (zoomStep * 0.1f);
		}
		
		if (GUI.Button (new Rect (Screen.width - 100,0,100,100), "Zoom Out")) {
			heightWanted += (zoomStep * 0.1f);
		}
			
		if (GUI.Button (new Rect (0,Screen.height - 100,100,100), "Prev")) {
			currentTarget--;
			if (currentTarget < 0){
				currentTarget	= targets.Length - 1;
			}
		}
		
		if (GUI.Button (new Rect (Screen.width - 100,Screen.height - 100,100,100), "Next")) {
			currentTarget++;
			if (currentTarget >= targets.Length){
				currentTarget = 0;
			}
		}
		
		if (GUI.Button (new Rect (Screen.width/2 + 150,Screen.height - 100,100,100), "Main Menu")) {
			TrashersGameManager.Instance.LevelLoad("mainmenu");
		}
		
		// targetNames and targetOffset must be at least as long as targets, since all three share
		// currentTarget.
		GUI.Label(new Rect (Screen.width/2f - 150,Screen.height - 30,500,30), "Target Name: " + targetNames[currentTarget]);

	}
	
	void LateUpdate() { //LateUpdate is called after Update() process is done
		if(!targets[currentTarget]) {
			//If no target is assigned, give error
			Debug.LogError("This camera has no target, you need to assign a target in the inspector.");
			return;
		} else {
			
			if(doZoom){
				//MOUSE WHEEL SCROLL UP/DOWN
				float wheel = Input.GetAxis("Mouse ScrollWheel");
						
				heightWanted -= zoomStep * wheel;
				distanceWanted -= zoomStep * wheel;
				heightWanted = Mathf.Clamp(heightWanted,min,max);
				distanceWanted = Mathf.Clamp(distanceWanted,min,max);
				
				// Exponential easing: at 60 fps with zoomSpeed 5, about 8% of the gap closes each
				// frame.
				height = Mathf.Lerp(height, heightWanted, Time.deltaTime * zoomSpeed);
				distance = Mathf.Lerp(distance, distanceWanted, Time.deltaTime * zoomSpeed);
				//Distance variable is a multiplier of other axis
			
				zoomResult = new Vector3(0.0f, height, -distance);
			}
			
			if(doRotate){
				float currAngle = transform.eulerAngles.y;
				float wantedAngle = transform.eulerAngles.y;
			
				//ROTATE
				wantedAngle +=  rotateSpeed;
				
				// currAngle is never used. The camera turns by a fixed rotateSpeed degrees each
				// frame, so the spin rate depends on frame rate.
				currAngle = Mathf.LerpAngle(currAngle, wantedAngle, rotateSpeed * Time.deltaTime); //Lerp rotation
			
				// If doRotate is off, rotationResult stays a default all-zero quaternion.
				rotationResult = Quaternion.Euler(0f, wantedAngle, 0f);
			}
			
			//Current position will change depeneding on the target and rotation
			//This way, you have a camera following a target and rotating around it
			// styley
			targetAdjustedPosition = rotationResult * zoomResult;
			
			Vector3 resultPosition = targets[currentTarget].position + targetAdjustedPosition;
			
			Vector3 resultMovePosition = new Vector3();
			
			//	We have a position, we have a wanted position, they will be different because of the
				// above calculations extrapolating the current rotation and zoom value from that
				// result (the lookAt)
				
				// Damping of the camera allows for it to glide in position from wherever it was as we select to move
				// our zoom/rotation, it works by selecting the X, Y, Z component separatly from the position itself
				// and it uses a constant speed of the distance between the current position and the wanted position,
				// with a smooth function on it
				float shift_speed = Vector3.Distance(resultPosition, transform.position);
				
				// Since this distance obviously slows once it gets closer to its destination,
				// we need to add a constant factor in the event that it goes too slow.
				if(shift_speed < 5)
					shift_speed = 5;
				
				// Call Damping on an X,Y,Z basis, using the resultPosition vector as the 'destination'
				resultMovePosition.x = Mathf.MoveTowards(transform.position.x, resultPosition.x, shift_speed * Time.deltaTime);
				resultMovePosition.y = Mathf.MoveTowards(transform.position.y, resultPosition.y, shift_speed * Time.deltaTime);
				resultMovePosition.z = Mathf.MoveTowards(transform.position.z, resultPosition.z, shift_speed * Time.deltaTime);
				
				// Set the position of the camera as it is damping...
				transform.position = resultMovePosition;
				
				// Hijacking the 'LookAt' function so that we can interpolate our Lookat values
				// rather than just snapping to the new target (That would be jarring)
				Vector3 currTarget = targets[currentTarget].transform.position;
				
				currTarget += targetOffset[currentTarget];
				
				// Uses Time.deltaTime alone as the factor, so the look point drifts toward a new
				// target over a few seconds.
				currentLookAt.x = Mathf.Lerp(currentLookAt.x, currTarget.x, Time.deltaTime);
				currentLookAt.y = Mathf.Lerp(currentLookAt.y, currTarget.y, Time.deltaTime);
				currentLookAt.z = Mathf.Lerp(currentLookAt.z, currTarget.z, Time.deltaTime);
				
				// Now just set this lerped lookat function
				transform.LookAt(currentLookAt);
				
				
			
		}
	}
	
	void Update() {
		//Check horizontal key arrow input to Change target by going through each of the array elements
		if(Input.GetKeyDown(KeyCode.RightArrow)) {
			currentTarget++;
			if(currentTarget >= targets.Length) {
				currentTarget = 0;
			}
		} else if(Input.GetKeyDown(KeyCode.LeftArrow)) {
			currentTarget--;
			if(currentTarget < 0) {
				currentTarget = targets.Length - 1;
			}
			
		}
		
		// The gallery (for now) will have its zoom/rotation functionality tied into
		// what the user wants, through the mouse scroll wheel.  This calculation
		// is done in the late_update function above
	}
}
