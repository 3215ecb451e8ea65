/*
 * Handles a truck reaching an obstacle trigger. A collider with a TapControl is told it met an
 * obstacle, and OnGUI then shows a centred button naming the upgrade that the obstacle type needs.
 * Pressing the button releases the game manager's modal dialog and tells the player the obstacle
 * is complete. While removing_obstacle is set, LateUpdate moves the obstacle animation's root each
 * frame and destroys this object when that animation stops.
 */
using UnityEngine;

public class ObstacleTrigger : MonoBehaviour {
	public Animation obstacleAnimation;
	public Vector3 rootOffset;

	public enum ObstacleType {
		Lifter,
		SuperLifter,
		Crane
	};

	public ObstacleType typeOfObstacle;

	bool removing_obstacle;
	bool display_dialog;
	TapControl playerControl;
	// Use this for initialization
	void Start () {
		removing_obstacle = false;
		display_dialog = false;
	}

	void OnGUI() {
		if (display_dialog) {
			string message = string.Empty;
			switch (typeOfObstacle) {
			case ObstacleType.Lifter:
				message = "Need the Lifter upgrade\nto clear obstacle.";
				break;
			case ObstacleType.SuperLifter:
				message = "Need the Super Lifter upgrade\nto clear obstacle.";
				break;
			case ObstacleType.Crane:
				message = "Need the Crane upgrade\nto clear obstacle.";
				break;
			}

			// The 200x200 button is centred on screen: on a 1024x768 screen its corner is at (412,
			// 284).
			if (GUI.Button(new Rect(Screen.width/2 - 100, Screen.height/2 - 100, 200, 200), message)) {
				display_dialog = false;
				TrashersGameManager.Instance.ModalDialogRelease();
				playerControl.ObstacleComplete();
			}			
		}
	}

	void OnTriggerEnter(Collider other) {
		// If we're already removing the obstacle, get OUT of here!
		if (removing_obstacle)
			return;
		
		// GetComponent gives null for colliders without a TapControl, so only the player path
		// below reacts.
		playerControl = (TapControl)other.gameObject.GetComponent(typeof(TapControl));
		TruckAnimationController animationController = (TruckAnimationController)other.gameObject.GetComponent(typeof(TruckAnimationController));
		int animIndex = -1;

		if (playerControl != null) {
			Debug.Log("ObstalceScript - Collision with player detected!");
			playerControl.ObstacleEncounter();
			display_dialog = true;

			// Every case returns: the truck has no upgrade, so the dialog asks for it and the
			// removal below is not reached.
			switch (typeOfObstacle) {
				case ObstacleType.Lifter: {
					animIndex = 0;
					return;
				}
				case ObstacleType.SuperLifter: {
					animIndex = 1;
					return;
				}
				case ObstacleType.Crane: {
					animIndex = 2;
					return;
				}
			}

				SoundManager sndMgr = (SoundManager)(GameObject.FindWithTag("SoundMgr")).GetComponent("SoundManager");
				sndMgr.PlaySound(SoundManager.TruckSounds.Obstacle);

				if (sndMgr.ClipIsPlaying(SoundManager.TruckSounds.Move))
					sndMgr.StopPlaying(SoundManager.TruckSounds.Move);

				if (!sndMgr.ClipIsPlaying(SoundManager.TruckSounds.Idle))
					sndMgr.PlaySound(SoundManager.TruckSounds.Idle, true);

				animationController.PlayObstacleAnimation(animIndex);
				transform.parent = animationController.transform;
				Vector3 trashPanRelative = animationController.gameObject.transform.position - transform.position;
				transform.rotation = Quaternion.LookRotation(trashPanRelative);
				animationController.gameObject.transform.rotation = Quaternion.LookRotation(-trashPanRelative);
				obstacleAnimation.Play();
				removing_obstacle = true;
		}
	}

	// Update is called once per frame
	void LateUpdate () {
		if (removing_obstacle) {
			// The offset is added once per frame, so it accumulates: (0,0.01,0) moves the root 0.6
			// units over 60 frames.
			obstacleAnimation.transform.localPosition += rootOffset;

			// Completion is reported before this obstacle destroys itself, using the playerControl
			// stored at trigger time.
			if (!obstacleAnimation.isPlaying) {
				playerControl.ObstacleComplete();
				Destroy(gameObject);
			}
		}
	}
}
