/*
 * Marks a trash pile that starts the sorting minigame when the player's truck drives into it
 * during normal play, then hides itself and reappears after a respawn delay. GameCompleted is
 * where the minigame returns. On success it awards garbageValue, plays the pickup animation, shows
 * a floating score and may grant a speed boost; either way it returns the game to INGAME.
 */
using UnityEngine;

public class TrashCollectionGame : MonoBehaviour {
	
	public GameObject xpTestPrefab;
	
	public bool aluminiumTypeEnabled;
	public bool glassTypeEnabled;
	public bool paperTypeEnabled;
	public bool plasticTypeEnabled;
	public bool trashTypeEnabled;
	public int maxTrash;
	public float spawnRate;
	public bool speedReward;
	public bool stunReward;
	public int garbageValue;
	
	private bool game_active;
	private bool game_complete;
	private bool isCollected;
	private float timeSinceCollected;
	private float respawnTime;
	
	private TruckAnimationController truckAnimation;
	
	
	// Use this for initialization
	void Start () {
		game_active = false;
		game_complete = false;
		isCollected = false;
		// Seconds a collected pile stays hidden before Expand shows it again.
		respawnTime = 300.0f;
	}
	
	void OnTriggerEnter(Collider collision)
	{	
		// Only the player triggers it, and not while hidden.
		if(collision.tag != "Player" || isCollected) {
			return;
		}
		
		if (!TrashersGameManager.Instance.isGameState(TrashersGameManager.GameState.INGAME)) {
			return;	
		}
		
		TapControl truck = (TapControl)collision.gameObject.GetComponent(typeof(TapControl));
		truck.StopMovement();
		// The animation controller is saved here because GameCompleted plays the pickup on it
		// later.
		truckAnimation = (TruckAnimationController)collision.gameObject.GetComponent(typeof(TruckAnimationController));
		game_active = true;
		TrashersGameManager.Instance.RegTrashCollection(gameObject);
		TrashersGameManager.Instance.ChangeGameState(TrashersGameManager.GameState.INSORTINGGAME);
		
	}
	
	// Update is called once per frame
	void Update () {
		if (isCollected)
		{
			timeSinceCollected += Time.deltaTime;
			
			// After 300 seconds, five minutes, the pile reappears and can be triggered again.
			if (timeSinceCollected >= respawnTime)
			{
				Expand();
			}
			return;
		}
	}
	
	public void GameCompleted(bool success)
	{
		game_active = false;
		if (success) {
			
			truckAnimation.PlayPickupAnimation();
			TrashersGameManager.Instance.SortingGameComplete(garbageValue);
			GameObject text = (GameObject)Instantiate(xpTestPrefab, transform.position, Quaternion.Euler(Vector3.zero));
			
			TrashExpText tempExpText = (TrashExpText)text.GetComponent(typeof(TrashExpText));
			tempExpText.expText = "+"+garbageValue;
			
			if (speedReward)
			{
				TrashersGameManager.Instance.setSpeedBoost(10);
			}
		}
		
		TrashersGameManager.Instance.ChangeGameState(TrashersGameManager.GameState.INGAME);
		
		// shrink model
		Shrink();
	}
	
	/// <summary>
	/// Shrink.
	/// </summary>
	public void Shrink()
	{
		// Only the renderer is hidden; the collider stays, and isCollected is what blocks
		// retriggering.
		renderer.enabled = false;
		isCollected = true;
		timeSinceCollected = 0;
	}
	
	/// <summary>
	/// Expand this instance.
	/// </summary>
	public void Expand()
	{
		renderer.enabled = true;
		isCollected = false;
	}
}
