/*
 * Accepts dropped trash whose type matches this bin's type: it marks the drop as handled and
 * starts the trash's dunk. Mismatched drops are not acted on here.
 */
using UnityEngine;

public class EZTrashBin : MonoBehaviour {
	UIButton thisButton;
	public EZDraggableTrash.dragTrashType binType;
	
	// Use this for initialization
	void Start () {
		thisButton = (UIButton)gameObject.GetComponent(typeof(UIButton));
		thisButton.AddDragDropDelegate(this.OnEZDragDrop);
	}
	
	// Update is called once per frame
	void Update () {}
	
	void OnEZDragDrop(EZDragDropParams parms)
	{
		if(parms.evt == EZDragDropEvent.Dropped)
		{
			// check trash type
			EZDraggableTrash trash = (EZDraggableTrash)parms.dragObj.gameObject.GetComponent(typeof(EZDraggableTrash));
			if(trash.trashType == binType)
			{
				// do feedback
				parms.evt = EZDragDropEvent.CancelDone;
				
				IEZDragDrop ez = (IEZDragDrop)parms.dragObj;
				ez.DropHandled = true;
				
				// The trash keeps the dragged object so it can cancel the drag once it has fully
				// shrunk.
				trash.dunkIntoBin(this, parms.dragObj);
			}
		}
	}
}
