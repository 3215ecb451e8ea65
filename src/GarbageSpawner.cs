/*
 * Every spawnTime seconds, spawns a burst of random prefabs at this object's position and adds
 * each to spawnedObjects; the burst size then rises by quantityGrowthRate.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarbageSpawner : MonoBehaviour {

    [SerializeField] GameObject[]           types;

    public List<GameObject>                 spawnedObjects;

    private float spawnQuantity;
    private float spawnTimer;

    [SerializeField] private float quantityGrowthRate = 2f;
    [SerializeField] private float quantityFlux = 2f;
    [SerializeField] private float initSpawnQuantity = 2f;
    [SerializeField] private float spawnTime = 1f;

	// Use this for initialization
	void Start () {

        spawnQuantity = initSpawnQuantity;
        spawnTimer = spawnTime;
	}
	
	// Update is called once per frame
	void Update () {

        spawnTimer -= Time.deltaTime;

        if(spawnTimer <= 0)
        {
            Spawn();
            spawnTimer = spawnTime;
            spawnQuantity += quantityGrowthRate;
        }
	}

    void Spawn()
    {
        // The count is the current quantity plus a random offset between -2 and 2, rounded:
        // quantity 4 with offset -1.6 gives round(2.4) = 2, and at quantity 2 it can be 0.
        int n = Mathf.RoundToInt(spawnQuantity + Random.Range(-2f, 2f));
        
        spawnedObjects.TrimExcess();
        for (int i = 0; i < n; ++i)
        {
            GameObject obj = (GameObject)Instantiate(types[Random.Range(0, types.Length)],
                        this.transform.position, Quaternion.identity);
            spawnedObjects.Add(obj);
        }

    }
}
