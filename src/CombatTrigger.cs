/*
 * Starts a combat encounter the first time the truck enters this trigger while the game is
 * exploring. OnTriggerEnter saves the collider and either hands off to a tutorial or sets the
 * activation flag. On the next frame, Update runs activateTrigger, switches to battle music, stops
 * the truck engine sounds and destroys this object. activateTrigger can also be called directly,
 * as the C key handler in DebugCombat does.
 */
using UnityEngine;

public class CombatTrigger : MonoBehaviour {
	public GameObject combatArenaRef;
	public Camera combatCamera;
	public GameObject[] Enemies;
	public Camera returnToCamera;
	public bool upgrade_reward;
	public Transform TutorialToUse;

	private bool canActivateTrigger;
	private bool triggeredOnce = false;
	private Collider savedCollider;

	void OnTriggerEnter(Collider collision){
		if (!TrashersGameManager.Instance.isGameState ((TrashersGameManager.GameState)TrashersGameManager.GameState.exploring))
            return;        
		// Only the truck, which carries a TapControl, sets the zone off.
		if (collision.gameObject.GetComponent(typeof(TapControl)) == null)
			return;
		// Only the first qualifying entry is handled, and any later entry is ignored.
		if(triggeredOnce == false) {
			savedCollider = collision;
			// With a tutorial assigned, the activation flag is not set on this path, so this entry
			// does not start combat from Update.
			if(TutorialToUse) {
				if(transform)
					TutorialToUse.gameObject.SendMessage("ActivateTutorial", transform);
				else
					TutorialToUse.gameObject.SendMessage("ActivateTutorialNull");
			}
			else {
				SetCanActivate( true );
			}

			triggeredOnce = true;
		}
	}

	void Update() {
		if (canActivateTrigger == true) {
			activateTrigger ();

			// The entering collider is the truck, so it carries a TapControl.
			TapControl tapC = (TapControl)savedCollider.gameObject.GetComponent(typeof(TapControl));
			tapC.ObstacleEncounter();
			GameObject.FindWithTag ("MusicMgr").gameObject.SendMessage ("SetMusic", "battle");
            SoundManager soundManager = GameObject.FindWithTag("SoundMgr").GetComponent("SoundManager") as SoundManager;
            if (soundManager.ClipIsPlaying(SoundManager.TruckSounds.Idle))
            {
                soundManager.StopPlaying(SoundManager.TruckSounds.Idle);
            }
            if (soundManager.ClipIsPlaying(SoundManager.TruckSounds.Move))
            {
                soundManager.StopPlaying(SoundManager.TruckSounds.Move);
            }
			// Destroying the trigger keeps Update from starting combat again on the next frame.
			Destroy (gameObject);
		}
	}

	public void activateTrigger(){

		// The game manager sets up combat state first; the arena's CombatScript then receives the
		// enemies and the reward flag.
		TrashersGameManager.Instance.initCombat(combatArenaRef, combatCamera, returnToCamera);

		CombatScript combCamScript = (CombatScript)combatArenaRef.GetComponent (typeof(CombatScript));
		combCamScript.setupCombat (Enemies, upgrade_reward);
	}

	private void SetCanActivate(bool activate) {
		canActivateTrigger = true;
	}
}
