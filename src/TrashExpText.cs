/*
 * Floating score text that starts at height yOffset tilted 60 degrees, rises at risingSpeed and
 * fades out over duration seconds before destroying itself.
 */
using UnityEngine;

public class TrashExpText : MonoBehaviour {

	private SpriteText myText;
	public string expText;
	public float duration;
	public float risingSpeed;
	public float yOffset;
	
	private float startingDuraction;
	
	private Transform thisTransform;
	
	private Color colorAlpha;
	
	// Use this for initialization
	void Start () {
	
		myText = (SpriteText)GetComponent(typeof(SpriteText));
		thisTransform = transform;
		
		Vector3 newPos = thisTransform.position;
		newPos.y = yOffset;
		thisTransform.position = newPos;
		
		thisTransform.rotation = Quaternion.Euler(new Vector3(60.0f, 0, 0));
		startingDuraction = duration;
		
		colorAlpha = myText.color;
	}
	
	// Update is called once per frame
	void Update () {
	
		// Reassigned every frame, so a value set right after Instantiate is shown.
		myText.Text = expText;
		
		if (duration > 0) {
			duration -= Time.deltaTime;
			// Alpha is the remaining fraction: duration 2 after 0.5 seconds gives 0.75.
			colorAlpha.a = duration/startingDuraction;
			renderer.material.SetColor("_Color", colorAlpha);
			
			Vector3 newPos = thisTransform.position;
			newPos.y += risingSpeed*Time.deltaTime;
			thisTransform.position = newPos;
		}
		else {
			Destroy (gameObject);
		}
	}
}
