/*
 * Grows a decal from zero scale, holds it and then shrinks it until it is destroyed, timing each
 * phase against its own timer.
 */
using UnityEngine;

public class PoopDecalScript : MonoBehaviour {
	private float internalTimer;
	private Transform thisTransform;
	public float expandTill;
	public float startShrinkAt;
	public float expandRate;
	public float maxSize;
	public float shrinkRate;
	private float currentScale;
	// Use this for initialization
	void Start () {
		thisTransform = transform;
		internalTimer = 0.0f;
		thisTransform.localScale = Vector3.zero;
		currentScale = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Example: with expandRate 2 and maxSize 1, the scale is capped at 1 after 0.5 s. Between
		// expandTill and startShrinkAt, the scale holds.
		internalTimer += Time.deltaTime;
		if (internalTimer < expandTill) {
			currentScale += expandRate * Time.deltaTime;
			if (currentScale >= maxSize) {
				currentScale = maxSize;
			}
			thisTransform.localScale = new Vector3(currentScale, currentScale, currentScale);
		}
		else if (internalTimer > startShrinkAt) {
			currentScale -= shrinkRate * Time.deltaTime;
			// The object is destroyed on the first frame the scale goes below zero, so it is never
			// set to a negative scale.
			if (currentScale < 0.0f) {
				Destroy(this.gameObject);
			}
			else {
				thisTransform.localScale = new Vector3(currentScale, currentScale, currentScale);			
			}
		}
	}
}
