using UnityEngine;

/// <summary>
/// Trash pellet on a tile. The truck collects it for TrashVal points; an enemy crossing it can put
/// collected trash back.
/// </summary>
public class TrashPellet : MonoBehaviour {
	public GameObject collectTextPrefab;
	public int TrashVal;
	private Transform thisTransform;
	private bool shrinking;
	private bool expanding;
	private float shrinkRate;
	private bool triggerActive;
	private Transform lookAtTransform;
	private TruckAnimationController truckAnimation;
	private bool isCollected;
	private SoundManager sm;
	
	// Use this for initialization
	void Start () {
		shrinking = false;
		expanding = false;
		shrinkRate = 0.05f;
		triggerActive = true;
		thisTransform = transform;
		
		// Sound manager
		sm = GameObject.FindWithTag("SoundMgr").GetComponent("SoundManager")
			as SoundManager;
	}

	void OnTriggerEnter(Collider collision)
	{
		if (collision.tag != "Player") {
			// Any non-player collider is assumed to carry JunksterPatrol.
			JunksterPatrol jp = collision.GetComponent<JunksterPatrol>();
			jp.TileHit();
			// Only an enemy ready to drop can refill a collected pellet; it then resets its drop.
			if (jp.canPoop() && isCollected) {
				jp.ResetPoop();
				TrashersGameManager.Instance.trashReplaced(this.gameObject);
				Expand();
			}
			return;
		}
		
		if (isCollected) {
			return;
		}
		truckAnimation = (TruckAnimationController)collision.gameObject.GetComponent(typeof(TruckAnimationController));
		truckAnimation.PlayPickupAnimation();
		TrashersGameManager.Instance.trashCollected(this.gameObject, TrashVal);
		GameObject text = (GameObject)Instantiate(collectTextPrefab, transform.position, Quaternion.Euler(Vector3.zero));
		TrashExpText tempExpText = (TrashExpText)text.GetComponent(typeof(TrashExpText));
		tempExpText.expText = "+"+TrashVal;
		
		sm.PlaySound(SoundManager.TruckSounds.Pickup, false);
		
		Shrink();
		
		triggerActive = false;
	}
	
	/// <summary>
	/// Shrink this instance.
	/// </summary>
	public void Shrink()
	{
		renderer.enabled = false;
		isCollected = true;
	}
	
	/// <summary>
	/// Expand the pellet. It will now be collectable again. To be called when a tile is recycled and the trash in it is reset to its original state.
	/// </summary>
	public void Expand()
	{
		renderer.enabled = true;
		isCollected = false;
	}
}
