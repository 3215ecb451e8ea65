/*
 * Moves a CharacterController along random paths requested from the Pathfinding Seeker. Update
 * asks for a RandomPath whenever needPath is set and no request is outstanding. PathComplete
 * stores the waypoints, and MoveCharacter walks them only while the game state is GameOn; reaching
 * the last waypoint sets needPath again. StunMonster halts all of this for timeStunned seconds,
 * counted only during GameOn, and tells patrolTrigger when the stun starts and ends.
 * FleeFromPosition swaps in a flee path through the same callback, and a tile counter decides when
 * canPoop returns true.
 */
using UnityEngine;
using Pathfinding;

public class JunksterPatrol : MonoBehaviour
{		
	public float movementSpeed;
	/// <summary>
	/// Random.Range with ints excludes its upper bound, so 4 gives path lengths of 1000, 2000 or
	/// 3000, and 2 always gives 1000.
	/// </summary>
	public int randomPathDist;
	
	private Transform thisTransform;
	private CharacterController character;
	private Seeker seeker;
	private Vector3 targetLocation;
	private Vector3[] waypoints;
	/// <summary>
	/// Index of the waypoint to take after the current targetLocation.
	/// </summary>
	private int waypointNumber;
	/// <summary>
	/// True while a Seeker request is outstanding; PathComplete clears it.
	/// </summary>
	private bool waitingForPath;
	private bool moving;
	/// <summary>
	/// Starts true so the first Update requests a path.
	/// </summary>
	private bool needPath = true;
	private Vector3 velocity;
	
	public AnimationClip patrol_anim;
	public AnimationClip stun_anim;
	public float timeStunned = 25.0f;
	
	public GameObject fxStarsPrefab;
	private GameObject activeStars;
	
	private bool isStunned;
	private float stunTime;
	public PatrolEnemyTrigger patrolTrigger;
	private bool awaitingPath;
	
	public int tilesBetweenPooping = 3;
	private int tilesTilPoop;
	
	public void ResetPoop()
	{
		tilesTilPoop = tilesBetweenPooping;
	}
	
	public void TileHit()
	{
		tilesTilPoop--;
	}
	
	/// <summary>
	/// With tilesBetweenPooping at 3, three TileHit calls after a reset bring the count to 0 and
	/// this returns true; it stays true until ResetPoop.
	/// </summary>
	public bool canPoop()
	{
		return tilesTilPoop <= 0;
	}
	
	void Start ()
	{
		thisTransform = transform;
		character = GetComponent(typeof(CharacterController)) as CharacterController;
		seeker = GetComponent(typeof(Seeker)) as Seeker;
		awaitingPath = false;
		waitingForPath = false;
		tilesTilPoop = tilesBetweenPooping;
	}
	
	void Update()
	{
		if(isStunned)
		{
			if(TrashersGameManager.Instance.isGameState(TrashersGameManager.GameState.GameOn))
			{
				// The timer runs only during GameOn, so a pause or other state freezes the stun.
				stunTime -= Time.deltaTime;
				if(stunTime <= 0)
				{
					isStunned = false;
					patrolTrigger.MonsterRecovered();
					Destroy(activeStars);
					// Stopping the stun loop lets the next Update see nothing playing and restart
					// patrol_anim.
					animation.Stop();
				}
			}
			// While stunned, animation, path requests and movement are all skipped.
			return;
		}
		
		
		if(patrol_anim != null)
		{
			if(!animation.isPlaying)
			{
				animation.Play(patrol_anim.name);
			}
		}
		
		// Paths are requested in any game state, but movement happens only during GameOn.
		if (needPath && !waitingForPath) 
		{
			int roundOff = Random.Range(1, randomPathDist);
			RandomPath path = new RandomPath(thisTransform.position, roundOff*1000, null);
			waitingForPath = true;
			needPath = false;
			seeker.StartPath(path, PathComplete, -1);
		} 
		else if(TrashersGameManager.Instance.isGameState(TrashersGameManager.GameState.GameOn))
		{
			MoveCharacter();
			FaceMovementDirection();
		}
		
	}//END OF UPDATE
	
	//turns the object to face the direction of movement
	public void FaceMovementDirection()
	{
		//I'm lerping them individually for slower rotation, had to take out Y first to prevent weirdness
		float rLerpSpeed = 0.9f;
		Vector3 pClean = character.velocity;
		pClean.y = 0;
		Vector3 r = pClean;
		Debug.DrawLine(thisTransform.position, thisTransform.position + r, Color.yellow);
		
		// Below this speed the facing is left unchanged, so standing still does not turn the
		// object.
		if(r.magnitude > 0.01)
		{
			r.x = Mathf.LerpAngle(thisTransform.forward.x,r.x,rLerpSpeed * Time.deltaTime);
			r.z = Mathf.LerpAngle(thisTransform.forward.z,r.z,rLerpSpeed * Time.deltaTime);
			Debug.DrawLine(thisTransform.position, thisTransform.position + r, Color.red);
			thisTransform.forward = r;
		}
	}
	
	public void PathComplete(Path p)
	{
		waitingForPath = false;
		
		// After an error a new random path is asked for on the next Update.
		if(p.error)
		{
			needPath = true;
			return;
		}
		
		// The local shadows the field, which is assigned only at the end.
		Vector3[] waypoints = p.vectorPath;
		moving = true;
		
		// Movement heads to the first waypoint, and index 1 is next in line.
		targetLocation = waypoints[0];
		waypointNumber = 1;
		
		this.waypoints = waypoints;
	}
	
	
	public void MoveCharacter()
	{
		if (waypoints == null)
			return;
		
		Vector3 d = Vector3.zero;
		d = targetLocation - thisTransform.position;
		// Only horizontal distance counts toward reaching a waypoint.
		d.y = 0;
		float distToWaypoint = d.magnitude;
		
		
		if(distToWaypoint < 1f)
		{
			if(waypointNumber < waypoints.Length) 
			{
				targetLocation = waypoints[waypointNumber];
				waypointNumber++;
			} 
			else 
			{
				moving = false;
				// The next Update sees needPath and asks for a fresh random path.
				needPath = true;
			}
		} 
		else
		{
			d = d.normalized * movementSpeed;
		}
		
		d += velocity;
		
		d += Physics.gravity;
		// Gravity is added fresh each frame and then scaled by deltaTime, so it acts as a constant
		// downward speed rather than building up.
		d *= Time.deltaTime;
		character.Move(d);
		
		if(character.isGrounded)
		{
			velocity = Vector3.zero;
		}
	}
	
	public void StunMonster()
	{
		isStunned = true;
		patrolTrigger.MonsterStunned();
		stunTime = timeStunned;
		
		animation.wrapMode = WrapMode.Loop;
		// stun_anim loops until recovery stops it in Update.
		animation.CrossFade(stun_anim.name);
		
	}
	
	public void SpawnStars()
	{
		// Any earlier stars are destroyed first, so at most one set is tracked.
		if(activeStars != null)
		{
			Destroy(activeStars);
			activeStars = null;
		}
		activeStars = (GameObject)Instantiate(fxStarsPrefab, thisTransform.position, thisTransform.rotation);
		activeStars.transform.parent = thisTransform;
		Vector3 p = new Vector3(0,1,0);
		// Parented one unit above the pivot, so the stars follow the monster; Update destroys them
		// on recovery.
		activeStars.transform.localPosition = p;
	}
	
	public void FleeFromPosition(Vector3 pos)
	{
		// Ignored while any request is outstanding, including a random patrol path.
		if(waitingForPath)
		{
			return;
		}
		
		waitingForPath = true;
		
		// Clearing waypoints halts MoveCharacter until PathComplete supplies the flee path.
		waypoints = null;
		
		int roundOff = Random.Range(1, randomPathDist);
		FleePath p = new FleePath(thisTransform.position,pos, roundOff*1000, null);
		// Keeps Update from requesting a random path meanwhile; if the flee path errors,
		// PathComplete sets needPath again.
		needPath = false;
		seeker.StartPath(p, PathComplete, -1);
	}
}
