/*
 * Moves a piece of sortable trash under simple gravity until it is grabbed, sorted or lost. The
 * sorting game supplies the velocity, gravity and activation through the setters. The button's
 * input delegate latches the trash while it is pressed, which pauses the fall. A matching bin
 * calls dunkIntoBin, after which Update shrinks the trash and reports it as sorted; if it falls
 * below the kill plane, it is reported as lost instead.
 */
using UnityEngine;

public class EZDraggableTrash : MonoBehaviour {
	public bool active;
	public bool dunking;
	
	UIButton thisButton;
	EZTrashCollectionGame sortingGame;
	Transform trashBin;
	
	public enum dragTrashType {ALUM, PAPER, PLASTIC, GLASS, TRASH};
	public dragTrashType trashType;
	public float physicsModifier = 1.0f;
	
	private Transform thisTransform;
	
	private bool latched;
	private Vector3 velocity;
	private float gravity;
	private float killPlaneY;
	
	IUIObject thisUIobject;
	
	// Use this for initialization
	void Start () {
		thisButton = (UIButton)gameObject.GetComponent(typeof(UIButton));
		
		thisButton.AddDragDropDelegate(this.OnEZDragDrop);
		thisButton.AddInputDelegate(this.InputDelegate);
		
		thisTransform = transform;
		killPlaneY = -115f;
		latched = false;
		dunking = false;
	}
	
	public void RegisterSortingGame(EZTrashCollectionGame script)
	{
		sortingGame = script;
	}
	
	// Update is called once per frame
	void Update () 
	{	
		if(active == false)
			return;
		
		// Dunking is checked before falling, so trash that is being sorted stops moving while it
		// shrinks.
		if(dunking) {
			ShrinkTransformToZero(thisTransform);
			return;
		}
		
		if(latched == false)
		{
			// physicsModifier scales time for both the velocity step and the position step. At
			// 0.5, the trash falls as if time ran at half speed.
			velocity.y += gravity*(Time.deltaTime*physicsModifier);
			thisTransform.position += velocity*(Time.deltaTime*physicsModifier);
		}
		
		// The kill plane is tested against localPosition, not world position. The loss is reported
		// on each frame the trash stays active and below the plane.
		if(thisTransform.localPosition.y < killPlaneY) 
		{
            sortingGame.trashLost(gameObject);
		}
	}
	
	void InputDelegate(ref POINTER_INFO ptr) {
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			latched = true;
			// Zeroing velocity means released trash starts falling again from rest.
			velocity = Vector3.zero;
		}
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			latched = false;
		}
	}

	void OnEZDragDrop(EZDragDropParams parms)
	{
		if(parms.evt == EZDragDropEvent.CancelDone)
		{
			IEZDragDrop ez = (IEZDragDrop)parms.dragObj;
			ez.DropHandled = true;
			latched = false;
		}
	}
	
	public void dunkIntoBin(EZTrashBin bin, IUIObject uiobject) {
		trashBin = bin.transform;
		dunking = true;
		
		thisButton.isDraggable = false;
		
		thisUIobject = uiobject;
	}
	
	public void setActive() {
		active = true;
	}
	
	public void setVelocity(Vector3 velo) {
		velocity = velo;
	}
	
	public void setGravity(float grav) {
		gravity = grav;
	}
	
	private void ShrinkTransformToZero(Transform obj) {
		// over 0.5 second
		float shrinkRate = 2.0f;
		// Only the x scale is read, and all three axes are set from it. Starting at scale 1, a
		// 0.016 s frame removes 0.032, so the scale reaches zero in 0.5 s.
		float frameScale = obj.localScale.x;
		frameScale -= shrinkRate * Time.deltaTime;
		
		// fully shrunk: hand the trash back to the sorting game
		if(frameScale <= 0f) {
			IEZDragDrop ez = (IEZDragDrop)thisUIobject;
			ez.CancelDrag();
            sortingGame.trashSorted(gameObject);
			return;
		}
		
		Vector3 scales = new Vector3(frameScale, frameScale, frameScale);
		obj.localScale = scales;
	}
}
