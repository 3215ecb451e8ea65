using UnityEngine;
using System.Collections.Generic;

public class EntitySpawnAreas : MonoBehaviour {
	
	public Transform spawnAreaParent;
	public bool RandomizeSpawnPoint = true;
	
	public bool EnableAdditionalTrash;
	public int addtlTrash;
	public Transform[] trashPrefabs;
	private float pctExtra = 35.0f;
	private float extraSpawns;
	
	private bool[] openSpawnPoints;
	public bool isEnemy = true;
	private bool disableExtraTrashSpawn = false;
	
	// Use this for initialization
	void Start () {
		// Spawning extra trash is forced on unless DisableExtraSpawning has already run, so the
		// Inspector value is overridden.
		if(!disableExtraTrashSpawn) {
			EnableAdditionalTrash = true;
		}
		
		if(!spawnAreaParent)
			return;
		
		int i = 0;
		Transform[] spawnLocs = new Transform[spawnAreaParent.childCount];
		
		// The transform will always have a size of 1 (parent, not includable!), so...
		if(spawnLocs.Length == 0) {
			Debug.Log("EntitySpawnAreas::Start: 'spawnLocs' has no size; you probably have no spawn location set up in the parent.");
			return;
		}
		
		foreach(Transform child in spawnAreaParent) {
			spawnLocs[i++] = child;
			// Colliders are removed from spawn markers so they don't block anything in play.
			Destroy(child.collider);
		}
		
		int selectedSpawnIndex = 0;
		
		// If we are randomizing the spawn point, we can bypass any checks here
		if(RandomizeSpawnPoint) {
			selectedSpawnIndex = Random.Range(0, spawnLocs.Length);
			transform.position = spawnLocs[selectedSpawnIndex].transform.position;
		}
		else {
			// Get the transform closest to any of the given nodes
			// in the array.
			float min_dist = Vector3.Distance(transform.position, spawnLocs[0].transform.position);
			for(int k = 0; k < spawnLocs.Length; k++) {
				if(Vector3.Distance(transform.position, spawnLocs[k].transform.position) < min_dist) {
					min_dist = Vector3.Distance(transform.position, spawnLocs[k].transform.position);
					selectedSpawnIndex = k;
				}
			}
		}
		
		if(EnableAdditionalTrash && !isEnemy && addtlTrash > 0) {
			// We will want to prime it now in the event that
			// we did randomize our spawn point.
			openSpawnPoints = new bool[spawnLocs.Length];
			for(int l = 0; l < openSpawnPoints.Length; l++) {
				openSpawnPoints[l] = true;
			}
			
			openSpawnPoints[selectedSpawnIndex] = false;
			
			List<int> freeIndices = new List<int>();
			for(int m = 0; m < openSpawnPoints.Length; m++) {
				if(openSpawnPoints[m])
					freeIndices.Add(m);
			}
			
			// Extra trash covers 35% of the markers, rounded down: 10 markers give 3. There can be
			// at most Length - 1 free slots.
			extraSpawns = Mathf.Floor(spawnLocs.Length * (pctExtra / 100.0f));
			for(int n = 0; n < extraSpawns; n++) {
				int index = -1;
				// Picks a random open spawn point
				// and then removes that spot from the open spawn list, so
				// it will only spawn *unique* points.
				int rand = Random.Range(0, freeIndices.Count);
				index = freeIndices[rand];
				freeIndices.RemoveAt(rand);
				
				openSpawnPoints[index] = false;
				
				Transform newTrash = 
					Instantiate(trashPrefabs[Random.Range(0, trashPrefabs.Length)],
						spawnLocs[index].transform.position, transform.rotation) as Transform;
				
				// Spawned litter goes on the Pathable layer.
				newTrash.gameObject.layer = LayerMask.NameToLayer("Pathable");
			}
			
			
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Called by name, since nothing here calls it. It must run before Start to take effect.
	/// </summary>
	private void DisableExtraSpawning() {
		disableExtraTrashSpawn = true;
		EnableAdditionalTrash = false;
	}
}
