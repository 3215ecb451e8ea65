/*
 * Starts a combat encounter when the player's layer enters this trigger, passing the stun state
 * that MonsterStunned and MonsterRecovered toggle. Two enemies meeting make both patrols flee from
 * each other.
 */
using UnityEngine;

public class PatrolEnemyTrigger : MonoBehaviour {
	public GameObject spawnEnemy;
	public GameObject combatArena;
	private bool stunnedEnemy;
	public bool isBoss;
		
	private int PlayerLayer = 12;
	
	// Use this for initialization
	void Start () {
		// The spawned enemy stays inactive until combat uses it, and combatArena is replaced by
		// the scene object found by name.
		stunnedEnemy = false;
		spawnEnemy.SetActiveRecursively(false);
		combatArena = GameObject.Find ("CombatArenaV2");
	}
	
	void OnTriggerEnter(Collider collision) {
	
		if (collision.tag == "Enemy") {
			JunksterPatrol patrol = (JunksterPatrol)collision.GetComponent(typeof(JunksterPatrol));
		patrol.FleeFromPosition(transform.position);
			// This patrol is read from the parent, so the trigger must sit under an object with a
			// JunksterPatrol.
			patrol = (JunksterPatrol)transform.parent.GetComponent(typeof(JunksterPatrol));
			patrol.FleeFromPosition(collision.transform.position);
		return;
		}
			
		if (collision.gameObject.layer == PlayerLayer) {
			TrashersGameManager.Instance.patrolEnemyEncountered(combatArena, spawnEnemy, collision.gameObject, stunnedEnemy, isBoss);
		}					
	}
	
	public void MonsterStunned() {
		stunnedEnemy = true;
	}
	
	public void MonsterRecovered() {
		stunnedEnemy = false;
	}
}
