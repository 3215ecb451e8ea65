using UnityEngine;

public class LevelEndTrigger : MonoBehaviour {
	
	
	public int requiredTrashCollected;
	public string nextLevel;
	
	/// <summary>
	/// The truck (the collider with a TapControl) entering ends the game; requiredTrashCollected
	/// is not checked here.
	/// </summary>
	void OnTriggerEnter (Collider collision)
	{
		TapControl p = collision.gameObject.GetComponent(typeof(TapControl)) as TapControl;
		if (p == null)
			return;
		TrashersGameManager.Instance.ChangeGameState(TrashersGameManager.GameState.GameFinished);
		p.MoveToClosestNode();
	}
}
