/*
 * Turns drags on a frame control into one of four diagonal stick directions. While the frame is
 * dragged, Update measures its offset from the rest position, clamps that offset to
 * maxDragDistance, moves the visible stick toward the target and classifies the direction. When
 * the frame is released, the rest position follows the frame and the stick returns to it.
 * CaptureDragFrame sets the dragging state, and getDpadInput returns the result.
 */
using UnityEngine;

public class EZThumbstick : MonoBehaviour {
	public enum ActiveThumbDir {NOTACTIVE, NORTHWEST, SOUTHWEST, NORTHEAST, SOUTHEAST};

	public Transform ThumbStick, DragFrame;
	private Vector3 dragFrameOffset;
	private Vector3 ThumbDesiredPosition;
	private float toler;
	
	public float inputThreshold;
	public float maxDragDistance;
	private float maxSqr;
	
	private float smoothingRate;
	
	private bool dragging;
	
	private IUIObject control;
	private Transform dragFrameTrans;
	
	private Vector3 origPos;
	
	private ActiveThumbDir activeThumbDir;
	
	// Use this for initialization
	void Start () {
		control = (IUIObject)DragFrame.GetComponent(typeof(IUIObject));
		control.SetInputDelegate(this.CaptureDragFrame);
		dragFrameTrans = DragFrame.gameObject.transform;
		origPos = dragFrameTrans.position;
		
		// inputThreshold is also compared against a squared length, so a threshold of 25 gives a
		// 5-unit dead zone.
		maxSqr = maxDragDistance * maxDragDistance;
		smoothingRate = 4f;
		toler = 1f;
		dragging = false;
	}
	
	public ActiveThumbDir getDpadInput() {
		return activeThumbDir;
	}
	
	void Update () {
		if(dragging == true)
		{
			Vector3 thumbBoundDist = origPos - dragFrameTrans.position;
			
			thumbBoundDist += dragFrameOffset;
			if(thumbBoundDist.sqrMagnitude > inputThreshold)
			{
				if(thumbBoundDist.sqrMagnitude > maxSqr)
				{
					// scale back onto boundary
					thumbBoundDist.Normalize();
					// Example with zero offset: maxDragDistance is 50 and the drag goes 80 units
					// right. That gives (-80,0,0), which is clamped to (-50,0,0), so the target
					// becomes origPos plus 50 on x.
					thumbBoundDist *= maxDragDistance;
					
					// compute offset back from orig position
					thumbBoundDist = origPos-thumbBoundDist;
					
					ThumbDesiredPosition = thumbBoundDist;
				}
				else
				{
					ThumbDesiredPosition = dragFrameTrans.position - dragFrameOffset;
				}
				UpdateActiveDir();	
			}
			else
			{
				// Back inside the dead zone the stick rests and gives no input.
				activeThumbDir = ActiveThumbDir.NOTACTIVE;
				ThumbDesiredPosition = origPos;
			}
		}
		else
		{
			// While idle, the rest position tracks the frame, so a moved frame becomes the new
			// centre.
			origPos = dragFrameTrans.position;
			activeThumbDir = ActiveThumbDir.NOTACTIVE;
			ThumbDesiredPosition = dragFrameTrans.position;
		}
			
		
		// desired position always in center of drag frame
		ThumbDesiredPosition.z = 10f;
		Vector3 desVect = ThumbDesiredPosition - ThumbStick.position;
		
		if(desVect.sqrMagnitude > toler)
		{
			// MoveTowards steps at most smoothingRate units per axis each frame, not each second,
			// so the glide speed depends on the frame rate.
			desVect.x = Mathf.MoveTowards(ThumbStick.position.x, ThumbDesiredPosition.x, smoothingRate);
			desVect.y = Mathf.MoveTowards(ThumbStick.position.y, ThumbDesiredPosition.y, smoothingRate);
			desVect.z = 10f;
			ThumbStick.position = desVect;
		}
		
		// update z to always be in front of dragframe
		desVect = ThumbStick.position;
		desVect.z = DragFrame.position.z+10f;
		ThumbStick.position = desVect;
	}
	
	public void CaptureDragFrame(ref POINTER_INFO ptr){
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			dragging = true;
			dragFrameOffset = dragFrameTrans.position - ptr.hitInfo.point;
		}
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			dragging = false;
		}
	}
	
	private void UpdateActiveDir(){
		Vector3 temp = ThumbDesiredPosition - origPos;
		if(temp.x > 0)
		{
			// A zero x counts as west and a zero y counts as south. A target straight above
			// origPos therefore reads as NORTHWEST.
			if(temp.y > 0)
			{
				activeThumbDir = ActiveThumbDir.NORTHEAST;
			}
			else
			{
				activeThumbDir = ActiveThumbDir.SOUTHEAST;
			}
		}
		else
		{
			if(temp.y > 0)
				activeThumbDir = ActiveThumbDir.NORTHWEST;
			else
				activeThumbDir = ActiveThumbDir.SOUTHWEST;
		}
	}
}
