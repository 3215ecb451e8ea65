using UnityEngine;

public class DestroyWhenNoChildren : MonoBehaviour {
	private Transform thisTranform;

	// Use this for initialization
	void Start () {
		thisTranform = transform;
	}
	
	// Update is called once per frame
	void Update () {
	
		// Zero children also covers an object spawned empty, destroyed on its first frame.
		if (thisTranform.GetChildCount () == 0) {
			Destroy (gameObject);
		}
	}
}
