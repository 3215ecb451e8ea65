/*
 * Notifies the parent's HullExtenderTrigger when a collider enters, then removes this component.
 */
using UnityEngine;

public class FlipHullExtendTrigger : MonoBehaviour {
	
	void OnTriggerEnter(Collider other){
		HullExtenderTrigger ht = (HullExtenderTrigger)gameObject.transform.parent.GetComponent(typeof(HullExtenderTrigger));
		ht.FlipTriggerHit();
		
		Destroy(this);
	}
}
