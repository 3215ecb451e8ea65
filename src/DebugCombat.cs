using UnityEngine;


public class DebugCombat : MonoBehaviour {
	public GameObject combatTrigger;
	
	private bool fired = false;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Fires once per scene load; later presses of C are ignored.
		if(fired == false && Input.GetKeyDown(KeyCode.C)) {
			Debug.Log("Activating Combat Trigger");
			CombatTrigger trigger = (CombatTrigger)combatTrigger.GetComponent(typeof(CombatTrigger));
			trigger.activateTrigger();
			fired = true;
		}
	}
}
