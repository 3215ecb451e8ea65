using UnityEngine;

/// <summary>
/// Turns on every overlay image tagged HUD in Awake, before any Start runs; each tagged object
/// needs a GUITexture or the loop fails.
/// </summary>
public class HUDInit : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
		GameObject[] hudObjs;
		hudObjs = GameObject.FindGameObjectsWithTag("HUD");
		foreach(GameObject o in hudObjs) {
			o.guiTexture.enabled = true;	
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
