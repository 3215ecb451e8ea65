/*
 * Hands a level's settings to TrashersGameManager once at play start and then removes its own
 * object. Start treats the children of the pellet parent as the level's trash and randomly marks
 * some of them as already collected. It then passes those pellets to the manager together with the
 * level numbers, names, battle targets, medal times, boss data and meter data, so
 * TrashersGameManager.Instance must already exist when Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TrashersLevelData : MonoBehaviour
{
    public int WorldNumber;
    public int LevelNumber;
    public string WorldName;
    public string LevelDisplayName;
    public string LevelFileName;
    private int maxTrash = 0;
    public int collectToBattle;
    public int numEnemiesToDefeat;
    public bool levelHasBoss;
    public GameObject bossEncounter;
    public float bronzeCompleteTime;
	public float silverCompleteTime;
	public float goldCompelteTime;
	public float levelTrashMultiplier = 0.5f; //preset to 50%
    private List<GameObject> precollectedTrash;
	public Transform pelletParent;

	void Start()
	{
        // The class also runs in edit mode, so this guard keeps the editor from randomizing
        // pellets, calling the manager or destroying the object.
        if (Application.isPlaying == true)
        {
            if (pelletParent == null)
            {
                pelletParent = GameObject.Find("new_pellets").transform;
            }
            // maxTrash counts every pellet, including the ones hidden below, and this full count
            // is what SetMeterData receives.
            maxTrash = pelletParent.childCount;

            precollectedTrash = new List<GameObject>();
            int pellCount = 0;
            foreach (Transform t in pelletParent)
            {

                t.renderer.enabled = true;
                if(Random.Range(0f, 1f) <= 0.2f)
                {
                    pellCount++;
                    t.renderer.enabled = false;
                    t.GetComponent<TrashPellet>().Shrink();
                    precollectedTrash.Add(t.gameObject);
                }
                // Each pellet has a 20% chance of being precollected, and the loop stops once the
                // count passes a quarter of the total: with 20 pellets the limit is 5, so it ends
                // after the 6th. Pellets after the break keep their current renderer state.
                if (pellCount > (maxTrash / 4f))
                {
                    break;
                }
            }
            TrashersGameManager.Instance.UpdateLevelData(WorldNumber, LevelNumber, WorldName, LevelDisplayName, LevelFileName, collectToBattle, numEnemiesToDefeat, precollectedTrash);
            TrashersGameManager.Instance.UpdateLevelTimes(bronzeCompleteTime, silverCompleteTime, goldCompelteTime);
            TrashersGameManager.Instance.LevelHasBoss(levelHasBoss);
            if (levelHasBoss == true)
            {
                TrashersGameManager.Instance.UpdateBossEncounter(bossEncounter);
            }
			TrashersGameManager.Instance.SetMeterData(maxTrash, numEnemiesToDefeat, levelTrashMultiplier);
        	Destroy(gameObject);
        }
	}
}
