using UnityEngine;

public class FollowTransform : MonoBehaviour {
	
	public Transform 	targetTransform;
	public bool			faceForward;
	
	private Transform 	thisTransform;

	// Use this for initialization
	void Start () {
		thisTransform = transform;
	}
	
	// Let this pass in even in the event of a game state (we want to be bombarded
	// if a game state is still rendering in the background, without interaction of course)
	void Update () {
		
		// Following is paused during the Cutscene state. targetTransform must be set, or Update
		// throws.
		if(TrashersGameManager.Instance.isGameState(TrashersGameManager.GameState.Cutscene))
			return;
			
		thisTransform.position = targetTransform.position;
		if(faceForward)
			thisTransform.forward = targetTransform.forward;
	}
}
