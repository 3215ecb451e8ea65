/*
 * Moves the player truck along A* paths toward tapped or clicked grid cells and plays its sounds.
 * It also drives a companion skiff that follows the truck, hovers over the destination marker, or
 * flies a path to the nearest enemy dropping decals. Each frame Update advances the skiff first;
 * then WaypointCharacterControl consumes queued input, steps through the waypoint array filled by
 * PathComplete, and moves the CharacterController with gravity. The awaitingPath flag is shared by
 * truck and skiff route requests, so only one Seeker request is started at a time. Cutscenes and
 * trash piles pause, release or halt the truck through the Obstacle methods and StopMovement.
 */
using UnityEngine;
using Pathfinding;

public class TapControl : MonoBehaviour {
	public enum FacingDir
	{
		NORTHWEST = 0,
		NORTHEAST = 1,
		SOUTHWEST = 2,
		SOUTHEAST = 3
	}
	
	public GameObject cameraObject;
	
	public GameObject arrowIndicator;
	Transform arrowTrans;
	
	public GameObject skiffWaypoint;
	bool waypointActive;
	
	Transform skiffTrans;
	public Animation skiffAnimation;
	public enum SkiffWayAnimState
	{
		CIRCLETRUCK = 0,
		CIRCLEWAYPOINT = 1,
		FLYFORWARD = 2
	}
	SkiffWayAnimState skiffState;
	
	bool skiff_pooping;
	/// <summary>
	/// Route for the skiff's flight to an enemy, filled by PoopPathComplete; currentPoopWaypoint
	/// indexes it and currentPoopTarget is the point being flown to.
	/// </summary>
	Vector3[] poopWaypoints;
	Vector3 currentPoopTarget;
	int currentPoopWaypoint;
	public GameObject poopDecalPrefab;
	GameObject enemyToBePoopedOn;
	
	public ParticleEmitter speedBoostEmitter;
	public Transform cameraPivot;
	public float speed;
	public float gridSize = 10.0f;
	public float minimumDistanceToMove = 1f;
	public float minimumTimeUntilMove = 0.25f;
	/// <summary>
	/// Only raycast hits on objects in layer 8 are accepted as destinations by MoveBasedOnRay.
	/// </summary>
	private int PathableLayer = 8;
	public InGameGUI ingameGUI;
	
	// internal members
	Camera cam;
	Transform thisTransform;
	CharacterController character;
	Seeker seeker;
	/// <summary>
	/// targetLocation is the point currently steered toward; waypointNumber is the index of the
	/// waypoint to take once it is reached, so after PathComplete it is 1 with path[0] as target.
	/// </summary>
	Vector3 targetLocation;
	Vector3[] waypoints;
	int waypointNumber;
	bool moving;
	Vector3 velocity;
	private bool handling_obstacle;
	/// <summary>
	/// Set when a tap or click is seen; the stored ray is acted on in the next call, so detection
	/// and the path request happen on separate frames.
	/// </summary>
	private bool inputQueued;
	Ray ray;
	float invulnerableTime;
	
	FacingDir curFacing;
	Vector3 curRotation;
	float turnDelay;
	float firstTouchTime;
	private bool awaitingPath;
	private bool tryingToPoop;
	
	private SoundManager sm;
	
	// Use this for initialization
	public void Start () 
	{
		thisTransform = transform;
		cam = cameraObject.camera;
		character = GetComponent(typeof(CharacterController)) as CharacterController;
		seeker = (Seeker)GetComponent(typeof(Seeker));
		inputQueued = false;
		tryingToPoop = false;
		
		// Sound manager
		sm = GameObject.FindWithTag("SoundMgr").GetComponent("SoundManager")
			as SoundManager;
		
		curFacing = FacingDir.NORTHEAST;
		curRotation = Vector3.zero;
		
		arrowTrans = arrowIndicator.transform;
		waypointActive = false;
		skiff_pooping = false;
		skiffTrans = skiffWaypoint.transform;
		skiffState = SkiffWayAnimState.CIRCLETRUCK;
		
		awaitingPath = false;
		
		turnDelay = 0.0f;
	}
	
	public void OnEndGame()
	{
		// Disabling the component stops Update, so truck, skiff and input all freeze.
		this.enabled = false;
	}
	
	/// <summary>
	/// Turns the truck toward its horizontal velocity by interpolating the forward vector's x and z
	/// at 0.9 per second; below a speed of 0.01 the facing is kept so an idle truck does not snap
	/// around.
	/// </summary>
	public void FaceMovementDirection()
	{
		float turnSpeed = 0.9f;
		
		// ignore vertical component
		Vector3 velocotiy = character.velocity;
		velocotiy.y = 0;
		
		// heading
		Vector3 heading = velocotiy;
		if (heading.magnitude > 0.01f)
		{
			// smoothly slerp between
			heading.x = Mathf.LerpAngle(thisTransform.forward.x, heading.x, turnSpeed * Time.deltaTime);
			heading.z = Mathf.LerpAngle(thisTransform.forward.z, heading.z, turnSpeed * Time.deltaTime);
			thisTransform.forward = heading;
		}
	}
	
	/// <summary>
	/// Same turn for the skiff at 45 per second, with the direction negated so its forward points
	/// opposite its travel; at 60 frames per second each call covers 0.75 of the gap.
	/// </summary>
	public void SkiffFaceMovementDirection(Vector3 direction)
	{
		float turnSpeed = 45.0f;
		direction.y = 0;
		
		// heading
		Vector3 heading = -direction;
		if (heading.magnitude > 0.01f)
		{
			// smoothly slerp between
			heading.x = Mathf.LerpAngle(skiffTrans.forward.x, heading.x, turnSpeed * Time.deltaTime);
			heading.z = Mathf.LerpAngle(skiffTrans.forward.z, heading.z, turnSpeed * Time.deltaTime);
			skiffTrans.forward = heading;
		}
	}
	
	
	public void WaypointCharacterControl()
	{
		// While an obstacle or cutscene holds the truck, input, movement and gravity are all
		// skipped.
		if (handling_obstacle)
		{
			return;
		}
		
		if (TrashersGameManager.Instance.isGameState(TrashersGameManager.GameState.INGAME))
		{
			// New input is polled only when nothing is queued, so queued input is always consumed
			// before more is read.
			if (inputQueued == false)
			{
				CheckForTouchInput();
				CheckForMouseInput();
			}
			else 
			{
				MoveBasedOnRay();
				inputQueued = false;
			}
		}
		else
		{
			moving = false;
			return;
		}
		
		Vector3 moveDir = Vector3.zero;
		if (!moving)
		{
			// When idle the pending-path flag is cleared every frame, so a failed request cannot
			// block later taps.
			awaitingPath = false;
		}
		if (moving)
		{
			if (waypoints == null)
			{
				return;
			}
			if(sm.ClipIsPlaying(SoundManager.TruckSounds.Idle))
			{
				sm.StopPlaying(SoundManager.TruckSounds.Idle);	
			}
			
			if (!sm.ClipIsPlaying(SoundManager.TruckSounds.Move))
			{
				sm.PlaySound(SoundManager.TruckSounds.Move, true);	
			}
			moveDir = targetLocation - thisTransform.position;
			moveDir.y=0;	//clear vertical component
			float distSqrd = moveDir.sqrMagnitude;
			
			// May retarget when a waypoint further along lies within 10 units; distance is then
			// recomputed for the new target.
			if (isNextWaypointCloser(distSqrd))
			{
				// update moveDir and distSqrd
				moveDir = targetLocation - thisTransform.position;
				moveDir.y=0;	//clear vertical component
				distSqrd = moveDir.sqrMagnitude;
			}
			
			// Within 5 units horizontally (25 squared) the next waypoint becomes the target, or
			// movement ends after the last; moveDir then stays the raw offset instead of being
			// scaled to speed.
			if (distSqrd < 25f)
			{
				if (waypointNumber < waypoints.Length)
				{
					targetLocation = waypoints[waypointNumber];
					++waypointNumber;			
				}
				else
				{
					moving = false;
				}
			}
			else 
			{
				moveDir = moveDir.normalized * speed;
			}
		}
		else
		{
			// playedIdleImmediately is true only when no move sound was stopped this frame.
			bool playedIdleImmediately = false;
			if (sm.ClipIsPlaying(SoundManager.TruckSounds.Move))
			{
				sm.StopPlaying(SoundManager.TruckSounds.Move);	
			}
			else
			{
				playedIdleImmediately = true;
			}
			if (!sm.ClipIsPlaying(SoundManager.TruckSounds.Idle))
			{
				sm.PlaySound(SoundManager.TruckSounds.Idle, true, playedIdleImmediately);	
			}
			// Idle: the arrow is parked 100 units below the truck to hide it, the skiff is sent
			// back to the truck, and the truck eases onto the nearest grid node.
			Vector3 tempPos = transform.position;
			tempPos.y = -100;
			speedBoostEmitter.emit = false;
			arrowTrans.position = tempPos;
			waypointActive = false;
			
			SlideIntoWaypoint();
		}
		
		// A positive speed boost doubles the velocity term and shows the boost particles.
		if (TrashersGameManager.Instance.getSpeedBoost() > 0) {
			moveDir += velocity*2;
			// show emitter 
			speedBoostEmitter.emit = true;
		} else {
			moveDir += velocity;
			speedBoostEmitter.emit = false;
		}
		
		// Gravity
		moveDir += Physics.gravity;
		
		// apply translation
		moveDir *= Time.deltaTime;
		character.Move(moveDir);
		
		// reset velocity if grounded
		if (character.isGrounded)
			velocity = Vector3.zero;
		
		FaceMovementDirection();
	}
	
	/// <summary>
	/// Looks at the waypoint at waypointNumber+1, two past the current target; if it is within 10
	/// units (3D distance) it becomes the target. Example: target path[0], waypointNumber 1,
	/// path[2] 8 units away gives target path[2] and waypointNumber 2.
	/// </summary>
	public bool isNextWaypointCloser(float curDist)
	{
		int nextWP = waypointNumber+1;
		Vector3 nextMd = Vector3.zero;
		float nextDist = curDist; 
		if (nextWP< waypoints.Length)
		{
			nextMd = waypoints[nextWP];
			
			float dist = Vector3.Distance(nextMd, thisTransform.position);
			
			if (dist < 10f)
			{
				Debug.Log("TapControl::isNextWaypointCloser - You are closer to the next waypoint than your current waypoint. Switching target to next waypoint. ");
				waypointNumber = waypointNumber + 1;
				targetLocation = waypoints[waypointNumber];
				return true;
			}
		}
		return false;
	}
	
	public void Update()
	{
		// A pending enemy-path request is retried here every frame until the Seeker is free.
		if (TrashersGameManager.Instance.isGameState(TrashersGameManager.GameState.INGAME))
		{
			if (skiff_pooping)
				UpdateSkiffPoopMovement();
			else
				UpdateSkiffMovement();
			
			WaypointCharacterControl();
			if (tryingToPoop)
			{
				GeneratePoopPath();
			}
		}
	}
	
	/// <summary>
	/// Flies the skiff at 25 units per second; within 5 units it plays a splat, drops a decal at y
	/// 0.01 on the point reached and targets the next, and after the last point ends the run and
	/// sends SpawnStars. A path of n points leaves n-1 decals.
	/// </summary>
	public void UpdateSkiffPoopMovement()
	{
		Vector3 moveDir = currentPoopTarget - skiffTrans.position;
		float checkDistance = 5.0f;
		float moveSpeed = 25.0f;
		
		if (moveDir.magnitude > checkDistance)
		{
			moveDir.Normalize();
			moveDir *= moveSpeed*Time.deltaTime;
			skiffTrans.position += moveDir;
			SkiffFaceMovementDirection(moveDir);
		}
		else
		{
			// unable to play skiff_poop animation because it boucnes the skiff in the air
			// instead, play flyforward animation until we arrive buth waypoints
			currentPoopWaypoint++;
			
			if (currentPoopWaypoint >= poopWaypoints.Length)
			{
				skiff_pooping = false;
				if(enemyToBePoopedOn != null) {
					enemyToBePoopedOn.SendMessage("SpawnStars");
				}
			}
			else 
			{
				currentPoopTarget.y = 0.01f;
				sm.PlaySound(SoundManager.CombatSounds.Splat, false);
				GameObject decal = (GameObject)Instantiate(poopDecalPrefab, currentPoopTarget, Quaternion.Euler(Vector3.zero));
				currentPoopTarget = poopWaypoints[currentPoopWaypoint];
			}
		}
	}
	
	
	/// <summary>
	/// Skiff flies flat at 30 units per second toward the arrow while a route is active, otherwise
	/// toward the truck; within 1 unit it switches to the matching circling animation.
	/// </summary>
	public void UpdateSkiffMovement()
	{
		float checkDistance = 1.0f;
		float moveSpeed = 30.0f;
		
		if (waypointActive)
		{
			// fly to arrow
			Vector3 moveDir = arrowTrans.position - skiffTrans.position;
			moveDir.y = 0;
			
			if (moveDir.sqrMagnitude > checkDistance)
			{
				moveDir.Normalize();
				SkiffFaceMovementDirection(moveDir);
				moveDir *= moveSpeed*Time.deltaTime;
				
				Vector3 pos = skiffTrans.position;
				pos += moveDir;
				skiffTrans.position = pos;
				
				PlaySkiffFlyForward();
			}
			else
			{
				PlaySkiffCircleWaypoint();
			}
		}
		else 
		{
			// fly to player
			Vector3 moveDir = thisTransform.position - skiffTrans.position;
			moveDir.y = 0;
			
			if (moveDir.sqrMagnitude > checkDistance)
			{
				moveDir.Normalize();
				SkiffFaceMovementDirection(moveDir);
				moveDir *= moveSpeed*Time.deltaTime;
				
				Vector3 pos = skiffTrans.position;
				pos += moveDir;
				skiffTrans.position = pos;
				
				PlaySkiffFlyForward();
			}
			else
			{
				PlaySkiffCircleTruck();
			}
		}
		
	}
	
	/// <summary>
	/// A failed path changes nothing; success starts at path[0] and puts the arrow on the ground at
	/// the route's last point, which also draws the skiff there.
	/// </summary>
	public void PathComplete(Path p)
	{
		if (p.error) {
			return;	
		}
	
		Vector3[] path = p.vectorPath;
		
		moving = true;
		awaitingPath = false;
		targetLocation = path[0];
		waypointNumber = 1;
		waypoints = path;
		
		// show waypoint marker
		Vector3 arrowPos = waypoints[waypoints.Length-1];
		arrowPos.y = 0.01f;
		arrowTrans.position = arrowPos;
		waypointActive = true;
		
	}
	
	public void CheckForMouseInput()
	{
		if (UIManager.instance.DidAnyPointerHitUI())
		{
			return;	
		}
		
		if (Input.GetKeyDown("mouse 0") && !TrashersGameManager.Instance.isModalActive())
		{
			ray = cam.ScreenPointToRay(Input.mousePosition);
			inputQueued = true;
		}
	}
	
	/// <summary>
	/// Only the first touch in its Began phase counts, so holding or dragging does not queue
	/// repeated moves.
	/// </summary>
	public void CheckForTouchInput()
	{
		if (UIManager.instance.DidAnyPointerHitUI())
		{
			return;	
		}
		
		if (Input.touchCount > 0 && !TrashersGameManager.Instance.isModalActive())
		{
			Touch primaryTouch = Input.GetTouch(0);
			
			//down when phase begins
			if(primaryTouch.phase != TouchPhase.Began)
			  return;
					
			Vector3 vec = new Vector3(primaryTouch.position.x,primaryTouch.position.y,0);
			ray  = cam.ScreenPointToRay(vec);
			inputQueued = true;
		}
	}
	
	/// <summary>
	/// Every pathable hit beyond minimumDistanceToMove is snapped to the grid, but only the first
	/// starts a request since awaitingPath is then set; later hits just overwrite targetLocation,
	/// which PathComplete replaces.
	/// </summary>
	public void MoveBasedOnRay()
	{
		// was the object hit a pathable layer?
		RaycastHit[] hit_una = Physics.RaycastAll(ray);
		foreach (RaycastHit hit in hit_una)
		{
		if (hit.collider.gameObject.layer == PathableLayer)
		{
			// is the destination far enough away for the character to move?
			float dist = (this.transform.position - hit.point).magnitude;
			if (dist > minimumDistanceToMove)
			{
				targetLocation = ClosetNodeTo(hit.point);
				
				// Calculate path from current location to destination
				Vector3 truckPos = Vector3.zero;
				truckPos = thisTransform.position;
				truckPos.y = 0;
				
				if (awaitingPath == false) {
					seeker.StartPath(truckPos, targetLocation, PathComplete);
					awaitingPath = true;
				}
			}
		}
		}
	}
	
	/// <summary>
	/// Picks the Enemy-tagged object nearest the truck; if a request is pending it sets
	/// tryingToPoop so Update retries. With no enemies, nothing changes.
	/// </summary>
	public void GeneratePoopPath()
	{
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		GameObject closestEnemy = null;
		float closestDist = float.MaxValue;
		Vector3 toEnemy = Vector3.zero;
		
		if (enemies.Length == 0) {
			return;
		}
		
		for (int ii=0; ii < enemies.Length; ii++)
		{
			toEnemy = enemies[ii].transform.position;
			toEnemy -= thisTransform.position;
			
			if (toEnemy.magnitude < closestDist)
			{
				closestEnemy = enemies[ii];
				closestDist = toEnemy.magnitude;
			}
		}
		
		enemyToBePoopedOn = closestEnemy;
		if (awaitingPath == false) {
			seeker.StartPath(thisTransform.position, closestEnemy.transform.position, PoopPathComplete);
			awaitingPath = true;
			tryingToPoop = false;
		}
		else {
			tryingToPoop = true;
		}
	}
	
	/// <summary>
	/// Starts the skiff flight at path[0] and stuns the chosen enemy as soon as the route arrives.
	/// </summary>
	public void PoopPathComplete(Path p)
	{
		if (p.error) {
			return;	
		}
	
		Vector3[] path = p.vectorPath;
		
		awaitingPath = false;
		skiff_pooping = true;
		currentPoopTarget = path[0];
		currentPoopWaypoint = 0;
		poopWaypoints = path;
		if (enemyToBePoopedOn)
			enemyToBePoopedOn.SendMessage("StunMonster");
		
		PlaySkiffFlyForward();
	}
	
	void IncreaseSpeed(float speed_)
	{
		speed += speed_;
	}
	
	/// <summary>
	/// Blocks WaypointCharacterControl until ObstacleComplete, which leaves the truck idle, or
	/// ObstacleResume, which continues the remaining waypoints.
	/// </summary>
	public void ObstacleEncounter()
	{
		moving = false;
		handling_obstacle = true;
	}
	
	public void ObstacleComplete()
	{
		handling_obstacle = false;
	}
	
	public void ObstacleResume()
	{
		handling_obstacle = false;
		moving = true;
	}
	
	/// <summary>
	/// Moving waypointNumber past the end means a later resume stops at the current target instead
	/// of following the old route.
	/// </summary>
	public void StopMovement()
	{
		moving = false;
		if (waypoints != null)
			waypointNumber = waypoints.Length;
	}
	
	/// <summary>
	/// Snaps x and z to the nearest multiple of 10; C# % keeps the dividend's sign, so 17 becomes
	/// 20, -17 becomes -20, and exactly 15 rounds toward zero to 10.
	/// </summary>
	public void MoveToClosestNode()
	{
		Vector3 temp = thisTransform.position;
		
		float xMod = temp.x %10f;
		float zMod = temp.z % 10f;
		
		if (xMod <= 5f && xMod >= -5f) {
			temp.x -= xMod;
		} else {
			if (xMod > 5f) {
				temp.x += (10f - xMod);
			} else {
				temp.x -= (10f + xMod);
			}
		}
		
		if (zMod <= 5f && zMod >= -5f) {
			temp.z -= zMod;
		} else {
			if (zMod > 5f) {
				temp.z += (10f - zMod);
			} else {
				temp.z -= (10f + zMod);
			}
		}
		
		Debug.Log ("MoveToClosestNode(): current postion - " + thisTransform.position + " moveTarget - " + temp);
		thisTransform.position = temp;
	}
	
	private Vector3 ClosetNodeTo(Vector3 inVec3)
	{
		Vector3 temp = inVec3;
		
		float xMod = temp.x %10f;
		float zMod = temp.z % 10f;
		
		if (xMod <= 5f && xMod >= -5f) {
			temp.x -= xMod;
		} else {
			if (xMod > 5f) {
				temp.x += (10f - xMod);
			} else {
				temp.x -= (10f + xMod);
			}
		}
		
		if (zMod <= 5f && zMod >= -5f) {
			temp.z -= zMod;
		} else {
			if (zMod > 5f) {
				temp.z += (10f - zMod);
			} else {
				temp.z -= (10f + zMod);
			}
		}
		
		return temp;
	}
	
	/// <summary>
	/// Same rounding as ClosetNodeTo, y unchanged; used by SlideIntoWaypoint.
	/// </summary>
	public Vector3 closestNodeTo(Vector3 target)
	{
		Vector3 temp = target;
		
		float xMod = temp.x %10f;
		float zMod = temp.z % 10f;
		
		if (xMod <= 5f && xMod >= -5f) {
			temp.x -= xMod;
		} else {
			if (xMod > 5f) {
				temp.x += (10f - xMod);
			} else {
				temp.x -= (10f + xMod);
			}
		}
		
		if (zMod <= 5f && zMod >= -5f) {
			temp.z -= zMod;
		} else {
			if (zMod > 5f) {
				temp.z += (10f - zMod);
			} else {
				temp.z -= (10f + zMod);
			}
		}
		
		return temp;
	}
	
	/// <summary>
	/// Moves 4 times deltaTime of the remaining offset per frame, stopping within 0.1 units; 2
	/// units away at deltaTime 0.02 moves 0.16.
	/// </summary>
	void SlideIntoWaypoint()
	{
		Vector3 target = closestNodeTo(thisTransform.position);
		Vector3 moveDir = target-thisTransform.position;
		float minimumDistance = 0.1f;
		float lerpFactor = 4.0f;
		
		if (moveDir.magnitude > minimumDistance)
		{
			thisTransform.position = thisTransform.position + (moveDir)*(Time.deltaTime*lerpFactor);
		}
	}
	
	/// <summary>
	/// Each Play method crossfades only on a state change, since they are called every frame.
	/// </summary>
	public void PlaySkiffCircleWaypoint()
	{
		if (skiffState != SkiffWayAnimState.CIRCLEWAYPOINT) 
		{
			skiffState = SkiffWayAnimState.CIRCLEWAYPOINT;
			skiffAnimation.wrapMode = WrapMode.Loop;
			skiffAnimation.CrossFade("fly_overtarget");
		}
	}
	
	public void PlaySkiffCircleTruck()
	{
		if (skiffState != SkiffWayAnimState.CIRCLETRUCK) 
		{
			skiffState = SkiffWayAnimState.CIRCLETRUCK;
			skiffAnimation.wrapMode = WrapMode.Loop;
			skiffAnimation.CrossFade("fly_overtruck");
		}
	}
	
	public void PlaySkiffFlyForward()
	{
		if (skiffState != SkiffWayAnimState.FLYFORWARD) 
		{
			skiffState = SkiffWayAnimState.FLYFORWARD;
			skiffAnimation.wrapMode = WrapMode.Loop;
			skiffAnimation.CrossFade("fly_fwd");
		}
	}
	
	public bool isSkiffPooping(){
		return skiff_pooping;
	}
}
