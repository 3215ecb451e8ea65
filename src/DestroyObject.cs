using UnityEngine;

public class DestroyObject : MonoBehaviour {

    // if this object has children in the hierarchy
	public bool waitForChildren = false;

    // delayed frame count in case children have not yet been initialised,
    // or to wait for a specified number of frames before destroying this object
	int frameCount = 0;
	public int frameCountDelay = 10;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		frameCount++;

		// With the default delay of 10, destruction can first happen on the 11th Update.
		if( frameCount > frameCountDelay ) { // give time for children to count
			if( waitForChildren ) {
				// Stays alive until every child has removed itself; if children never go, this
				// object never goes.
				if( transform.childCount == 0 ) {
					Destroy( gameObject );
				}
			} else {
				Destroy( gameObject );
			}
		}
	}
}
