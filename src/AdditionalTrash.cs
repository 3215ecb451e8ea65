using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Scatters extra copies of random trash prefabs on about 35% of this object's child transforms,
/// which act as spawn points.
/// </summary>
public class AdditionalTrash : MonoBehaviour
{
	
	public bool EnableAdditionalTrash;
	public int addtlTrash;
	public Transform[] trashPrefabs;
	
	private float pctExtra = 35.0f;
	private float extraSpawns;
	private bool[] openSpawnPoints;
	
	private bool disableExtraTrashSpawn = false;
    /// <summary>
    /// EnableAdditionalTrash is forced on while disableExtraTrashSpawn is false, so the inspector
    /// value only matters once that flag is true.
    /// </summary>
    void Start()
	{
		if (!disableExtraTrashSpawn)
		{
			EnableAdditionalTrash = true;
		}
		
		if(EnableAdditionalTrash)
		{
			if(addtlTrash > 0)
			{
				int iteratorInt = 0;
				Transform[] spawnLocs = new Transform[transform.childCount];
				
				// With no children there is nothing to spawn on, so it stops before the bool and
				// index lists are built.
				if(spawnLocs.Length == 0)
				{
					Debug.Log("AdditionalTrash::Start: 'spawnLocs' has no size; you probably have no spawn location set up in this gameobject.");
					
					return;
				}
				
				foreach(Transform child in transform)
				{
					spawnLocs[iteratorInt] = child;
					// The spawn point children lose their colliders, so only the spawned trash is
					// physical.
					Destroy(child.collider);
					iteratorInt++;
				}
				
				//the BoolList to keep track of which points are open.
                openSpawnPoints = new bool[spawnLocs.Length];
				
				// Every point starts open. Each pick below closes one, so no point gets two
				// pieces.
				for(int j = 0; j < openSpawnPoints.Length; j++)
				{
					openSpawnPoints[j] = true;
				}
				
				//calculate the number of extra trash points.
				extraSpawns = Mathf.Floor(spawnLocs.Length * (pctExtra / 100.0f));
				
                // List to store available position for spawning 
                List<int> availableSpawnPoints = new List<int>();
                for (int j = 0; j < openSpawnPoints.Length; j++)
                {
                    if (openSpawnPoints[j])
                    {
                        availableSpawnPoints.Add(j);
                    }
                }

				// The count is floored. For example, 10 children times 0.35 gives 3.5, so 3 pieces
				// spawn. With 2 children it gives 0.7, so none spawn.
				for(int i = 0; i < extraSpawns; i++)
				{
					int index = -1;
					//generate the index of the trash spot we are gonna spawn new trash in
                    int selectIndex = UnityEngine.Random.Range(0, availableSpawnPoints.Count);
                    index = availableSpawnPoints[selectIndex];
                    // Remove index after generating so it is not picked again
                    availableSpawnPoints.RemoveAt(selectIndex);

                    openSpawnPoints[index] = false;
                    
					// The integer Random.Range excludes its upper bound. Y rotation is therefore
					// 90, 180 or 270 degrees, and the X rotation of 270 stands the prefab upright.
					Transform newObj = Instantiate(trashPrefabs[UnityEngine.Random.Range(0,(trashPrefabs.Length))], spawnLocs[index].transform.position, Quaternion.Euler(270, UnityEngine.Random.Range(1,4) * 90, 0)) as Transform;
					// The spawned trash is moved to the "Pathable" layer.
					newObj.gameObject.layer = LayerMask.NameToLayer("Pathable");
				
				}
			}
		}
	}
	
	void Update ()
	{
	
	}
	
	private void DisableExtraSpawning()
	{
		disableExtraTrashSpawn = true;
		EnableAdditionalTrash = false;
	}
}
