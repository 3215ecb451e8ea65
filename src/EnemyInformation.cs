using UnityEngine;

/// <summary>
/// Per-enemy tuning data, read by other scripts; this class holds no logic.
/// </summary>
public class EnemyInformation : MonoBehaviour 
{
    public string EnemyDisplayName;
    public string EnemyAnimName;
    public Transform[] SwipeableGameObject;
    public int EnemyHealth;
    //Amount of time between waves of trash
    public float timeBetweenTrashWaves;
    //Waves of trash sent at one time
    public int wavesOfTrashPerDefend;
    //Amount of trash objects in a wave
    public int amountOfTrashPerWave;
    //Variance in the amount of trash objects in a wave
    public int amountOfTrashPerWaveVariance;
    //Amount of toxic objects in a wave
    public int amountOfBombsPerWave;
    //Variance in the amount of toxic objects in a wave
    public int amountOfBombsPerWaveVariance;
    //Particle Effects
    public Transform stunnedFX;
    public GameObject hitFX;
    public GameObject explosionFX;
    public GameObject impactFX;
    //Time enemy stays in attack state.
    public float TimeInAttackState;
    //Only 1 of the following variables may be "true", depending upon the enemy.
    public bool isDregon;
    public bool isGolemuck;
    public bool isDrFilth;
}
