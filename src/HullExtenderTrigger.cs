/*
 * Trigger volume that, when an object with TapControl enters, plays an extender clip chosen by
 * typeOfExtend and a matching truck animation, and turns the truck toward the trigger. While the
 * clip plays, LateUpdate shifts the extender by rootOffset each frame. When it stops, LateUpdate
 * releases the player through ObstacleComplete and destroys the BoxCollider. OnGUI shows a
 * dismissible message while display_dialog is set.
 */
using UnityEngine;

public class HullExtenderTrigger : MonoBehaviour
{
	public enum ExtendType {
		Single,
		Double,
		Triple,
		Quad
	}
	
	// Animation object
	public Animation extenderObject = null;
	public Vector3 rootOffset;
	
	// The trigger that activates the obstacle
	private BoxCollider triggerVolume = null;
	
	public ExtendType typeOfExtend = ExtendType.Single;
	
	private bool deploying_extend = false;
	private bool deploy_complete = false;
	
	private bool display_dialog = false;
	private TapControl playerControl = null;
	
	// Use this for initialization
	void Start ()
	{
		deploying_extend = false;
		deploy_complete = false;
		display_dialog = false;
	}
	
	void OnGUI() {
		if(display_dialog) {
			string buttontext = string.Empty;
			switch(typeOfExtend) {
			case ExtendType.Single:
				buttontext = "Need the Hull Extender upgrade\nto cross gap.";
				break;
			case ExtendType.Double:
				buttontext = "Need the Double Hull Extender upgrade\nto cross gap.";
				break;
			case ExtendType.Triple:
				buttontext = "Need the Triple Hull Extender upgrade\nto cross gap.";
				break;
			default:
				break;
			}
			// 200x200 button centered on screen; a click clears the dialog, releases the game
			// manager's modal lock and ends the obstacle for the player.
			if(GUI.Button(new Rect(Screen.width/2 - 100, Screen.height/2-100, 200, 200), buttontext)) {
				display_dialog = false;
				TrashersGameManager.Instance.ModalDialogRelease();
				playerControl.ObstacleComplete();
			}		
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		// Ignores further entries while a deploy is running.
		if(deploying_extend) {
			return;	
		}
		
		// tac is used without a null check, so an entering object with TapControl must also carry
		// a TruckAnimationController.
		playerControl = other.gameObject.GetComponent(typeof(TapControl)) as TapControl;
		TruckAnimationController tac = other.gameObject.GetComponent(typeof(TruckAnimationController)) as TruckAnimationController;
		triggerVolume = GetComponent(typeof(BoxCollider)) as BoxCollider;
		// Index passed to the truck's extender animation; it stays -1 if no case matches.
		int i = -1;
		
		if(playerControl != null) {
			Debug.Log("Hull Extender Script - Collision with player detected!");
			playerControl.ObstacleEncounter();
			switch(typeOfExtend) {
				case ExtendType.Single: {	// Single extender
					i = 0;
					extenderObject.Play("he1_extend");
					break;
				}
				case ExtendType.Double: { // Double extender
					i = 1;
					extenderObject.Play("he2_extend");
					break;
				}
				case ExtendType.Triple: { // Triple extender
					i = 2;
					extenderObject.Play("he3_extend");
					break;
				}
				case ExtendType.Quad: { // Quad extender
					i = 2;
					extenderObject.Play("he4_extend");
					break;
				}
			}
			tac.PlayExtenderAnimation(i);
			// LookRotation of trigger position minus truck position turns the truck to face this
			// trigger.
			tac.gameObject.transform.rotation = Quaternion.LookRotation( -tac.gameObject.transform.position + transform.position );
			
			deploying_extend = true;
		}
	}
	
	void LateUpdate() {
		if(deploying_extend) {
			// Added every late frame, so the shift accumulates: three frames with (0,0,0.1) move
			// it 0.3.
			extenderObject.transform.localPosition += rootOffset;
			if(!extenderObject.isPlaying) {
				deploying_extend = false;
				extenderObject.Stop();
				playerControl.ObstacleComplete();
				// Removing the collider keeps the trigger from firing again.
				Destroy(triggerVolume);
				deploy_complete = true;
			}
		}
	}
	
	/// <summary>
	/// Turns the trigger 180 degrees about Y, only until a deploy has completed.
	/// </summary>
	public void FlipTriggerHit() {
		if(!deploy_complete)
			transform.rotation *= Quaternion.Euler(0.0f, 180.0f, 0.0f);
	}
}
