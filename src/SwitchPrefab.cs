/*
 * When the object starts, may replace itself with another prefab. CheckLevel first sets a switch
 * chance from the loaded scene name, rising by 0.05 per listed scene from 0.05 to 0.9. Start then
 * rolls Random.value against that chance and, on success, spawns Prefab at this object's position
 * and rotation and destroys this object.
 */
using UnityEngine;

public class SwitchPrefab : MonoBehaviour {
	
	public bool SwapToIncludedPrefab;
	public GameObject Prefab;
	public float ChanceToSwitch;
	
	// Use this for initialization
	void Start () {

		CheckLevel();



		// Scenes not listed in CheckLevel keep the inspector values of both fields.
		if(SwapToIncludedPrefab)
		{
			if (Prefab) {

			// Random.value lies in 0 to 1 inclusive, so a chance of 0.3 swaps about three times in
			// ten.
			if(Random.value <= ChanceToSwitch){
				Instantiate (Prefab, transform.position, transform.rotation);
				// Runs only after the replacement exists, so the spot is never left empty.
				Destroy(gameObject);
			}

			}
			
		}
	}
	
	// Update is called once per frame
	void Update () {

	}



	/// <summary>
	/// Exact, case-sensitive name matches; it must run before the roll in Start so the scene's
	/// chance is used.
	/// </summary>
	void CheckLevel ( ) {

		string LocationType = Application.loadedLevelName;

		if (LocationType.Equals ( "s1" ) ) {

			ChanceToSwitch = .05f;
			SwapToIncludedPrefab = true;

		}

		else if (LocationType.Equals ( "s2" ) ) {
			
			ChanceToSwitch = .1f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "s3" ) ) {
			
			ChanceToSwitch = .15f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "s4" ) ) {
			
			ChanceToSwitch = .2f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "s5" ) ) {
			
			ChanceToSwitch = .25f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "u1" ) ) {
			
			ChanceToSwitch = .3f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "u2" ) ) {
			
			ChanceToSwitch = .35f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "u3" ) ) {
			
			ChanceToSwitch = .4f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "u4" ) ) {
			
			ChanceToSwitch = .45f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "u5" ) ) {
			
			ChanceToSwitch = .5f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "u6" ) ) {
			
			ChanceToSwitch = .55f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "f1" ) ) {
			
			ChanceToSwitch = .6f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "f2" ) ) {
			
			ChanceToSwitch = .65f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "f3" ) ) {
			
			ChanceToSwitch = .7f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "f4" ) ) {
			
			ChanceToSwitch = .75f;
			SwapToIncludedPrefab = true;
			
		}

		else if (LocationType.Equals ( "f5" ) ) {
			
			ChanceToSwitch = .8f;
			SwapToIncludedPrefab = true;
			
		}
		
		else if (LocationType.Equals ( "f6" ) ) {
			
			ChanceToSwitch = .85f;
			SwapToIncludedPrefab = true;
			
		}
		
		else if (LocationType.Equals ( "f7" ) ) {
			
			ChanceToSwitch = .9f;
			SwapToIncludedPrefab = true;
			
		}
		
	}
}
