using UnityEngine;

public class LevelEndTrigger : MonoBehaviour {
	
	
	public int requiredTrashCollected;
	public string nextLevel;
	
	/// <summary>
	/// Any collider entering ends the game; requiredTrashCollected is not checked here, and p is
	/// null when the collider has no TapControl.
	/// </summary>
	void OnTriggerEnter (Collider collision)
	{
		TapControl p = collision.gameObject.GetComponent(typeof(TapControl)) as TapControl;
		TrashersGameManager.Instance.ChangeGameState(TrashersGameManager.GameState.GameFinished);
		p.MoveToClosestNode();
	}
}
