using UnityEngine;

/// <summary>
/// One swipe target: trash, a toxic item or an enemy. Trash drifts toward the camera, and it pauses
/// and resumes with the game.
/// </summary>
public class SwipeableObject : MonoBehaviour
{
	
	private bool swiped;
	private int lastSwipeID = -1;
	private float inactiveTimer = 1;
	
	// Random rotation
	private Vector3 randomRotation;
	
	[SerializeField] private GameObject DestroyedFX;
	[SerializeField] private GameObject HitFX;
	[SerializeField] private bool isDangerous;
	[SerializeField] private bool isEnemy;
	
	// Used for a reference
	public CombatManager combatManager;
	
	// Pausing
	private Vector3 storedVelocity;
	public float pausedTime;
	
	// Paused state. None of this should be necessary, but the TrashersGameManager's framerate
	// is unreliable.
	private bool isPaused;
	private bool wasPaused;

	// Use this for initialization
	void Start()
	{
		if (!isEnemy)
		{
			// Add a random force
			float offset = transform.localPosition.x;
			if (offset > 0)
			{
				// An object right of center is thrown left, and one left of center is thrown
				// right, at between 0.01 and 0.035 units before the ×22 scale.
				offset = Random.Range(-0.035f, -0.01f);
			}
			else
			{
				offset = Random.Range(0.01f, 0.035f);
			}
			
			Vector3 randomForce = new Vector3(offset, Random.Range(0.21f, 0.25f), -Random.Range(0.085f, 0.095f));
			
			// Set a random rotation
			randomRotation = new Vector3(Random.Range(-45f, 45f), Random.Range(-45f, 45f), Random.Range(-45f, 45f));
			
			transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			rigidbody.velocity = randomForce * 22f;
			
			// Check if the game is paused
			if (TrashersGameManager.Instance.isPaused())
			{
				isPaused = true;
				storedVelocity = rigidbody.velocity;
				// An object spawned during a pause keeps its launch velocity in storedVelocity and
				// releases it after the pause.
				rigidbody.Sleep();
				rigidbody.useGravity = false;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Count down the inactive timer if swiped
		if (swiped)
		{
			inactiveTimer -= Time.deltaTime;
			if (inactiveTimer <= 0)
			{
				swiped = false;
				renderer.enabled = true;
			}
		}
		
		// Update the per object information
		if (!isEnemy)
		{
			if (!isPaused && !wasPaused)
			{
				transform.Rotate(randomRotation * Time.deltaTime);
				transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1, 1, 1), 0.75f * Time.deltaTime);
			}
			
			// Once the game resumes, this waits pausedTime more seconds before restoring physics,
			// which staggers the restart.
			if (isPaused && !TrashersGameManager.Instance.isPaused())
			{
				wasPaused = true;
				isPaused = false;
			}
			
			// Resume this object once the pause delay is over
			if (wasPaused)
			{
				pausedTime -= Time.deltaTime;
				if (pausedTime <= 0)
				{
					rigidbody.WakeUp();
					rigidbody.useGravity = true;
					rigidbody.velocity = storedVelocity;
					wasPaused = false;
				}
			}
		}
	}
	
	private void Pause()
	{
		if (!isEnemy)
		{
			storedVelocity = rigidbody.velocity;
			rigidbody.velocity = Vector3.zero;
			rigidbody.useGravity = false;
			rigidbody.Sleep();
		}
	}
	
	private void UnPause()
	{
		// Does nothing while Update's own pause handling is active, so the two cannot restore
		// velocity twice.
		if (isPaused || wasPaused)
		{
			return;
		}
		
		if (!isEnemy)
		{
			rigidbody.WakeUp();
			rigidbody.useGravity = true;
			rigidbody.velocity = storedVelocity;
		}
	}
	
	public bool Swiped(int swipeID)
	{
		// Rejects both the same swipe ID twice and any hit while the cooldown is running.
		if (swipeID != lastSwipeID && !swiped)
		{
			lastSwipeID = swipeID;
			
			// Enemies are hit, trash gets destroyed
			if (isEnemy)
			{
				// Enemies are not destroyed; each new swipe ID counts as one hit.
				combatManager.EnemyHit();
				return true;
			}
			
			// Spawn destruction/chained effect
			Instantiate(DestroyedFX, transform.position, Quaternion.identity);

			// Toxic objects hurt the player
			if (isDangerous)
			{
				combatManager.ToxicHit();
			}
			else
			{
				combatManager.TrashDestroy();
			}

			Destroy(gameObject);
			
			return true;
		}
		
		return false;
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Harmless trash hurts when it reaches the bag or the enemy. Toxic items only disappear at
		// the bag.
		if (!isDangerous)
		{
			// Collides with the trashbag and the enemy
			if (other.gameObject.layer == (int)CollisionLayer.TrashBag || other.gameObject.layer == (int)CollisionLayer.TrashEnemy)
			{
				Instantiate(HitFX, transform.position, Quaternion.identity);
				combatManager.TrashBagHit();
				Destroy(gameObject);
			}
		}
		else if (other.gameObject.layer == (int)CollisionLayer.TrashBag)
		{
			Destroy(gameObject);
		}
	}
}
