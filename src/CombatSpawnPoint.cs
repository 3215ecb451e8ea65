/*
 * Marks the spawn point in the editor with a raised yellow sphere.
 */
using UnityEngine;

public class CombatSpawnPoint : MonoBehaviour {

	void OnDrawGizmos () {
		Gizmos.color = Color.yellow;
		Vector3 spawnPoint = this.transform.position;
		spawnPoint.y += 0.5f;
		Gizmos.DrawSphere( spawnPoint, 0.5f );
	}
}
