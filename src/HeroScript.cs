/*
 * Holds one combatant's stats, copied from per-level tables into private fields at Start, and
 * exposes health queries, clamped damage and randomized attack rolls.
 */
using UnityEngine;

public class HeroScript : MonoBehaviour
{	
	public float[] health1;
	public float[] baseDmg1;
	public float[] baseDmg2;
	public float[] baseDmg3;
	public float[] randDmg1;
	public float[] randDmg2;
	public float[] randDmg3;
	
	// Player Stats tracking
	private string myName;
	private int myLevel;
	private float myHealth;
	private float myMaxHealth;
	private float myBaseDmg1;
	private float myBaseDmg2;
	private float myBaseDmg3;
	private float myRandDmg1;
	private float myRandDmg2;
	private float myRandDmg3;
	
	void Start ()
	{
		AssignStats();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void AssignStats() {
		// Every table is indexed by myLevel, so each must have more than myLevel entries or
		// indexing throws.
		myHealth = health1[myLevel];
		myMaxHealth = myHealth;
		myBaseDmg1 = baseDmg1[myLevel];
		myBaseDmg2 = baseDmg2[myLevel];
		myBaseDmg3 = baseDmg3[myLevel];
		myRandDmg1 = randDmg1[myLevel];
		myRandDmg2 = randDmg2[myLevel];
		myRandDmg3 = randDmg3[myLevel];
	}
	
	public float getHealth() {
		return myHealth;	
	}
	
	public float getMaxHealth() {
		return myMaxHealth;	
	}
	
	public bool isDead() {
		return (myHealth <= 0) ? true : false;
	}
	
	/// <summary>
	/// Health is clamped at 0, so getHealth never goes negative and isDead turns true.
	/// </summary>
	public void damage(float dmg) {
		myHealth -= dmg;
		if(myHealth < 0) {
			myHealth = 0;	
		}
	}
	
	/// <summary>
	/// Checks without changing health; health 10 and dmg 10 give true since 0 &lt;= 0.
	/// </summary>
	public bool willKO(float dmg) {
		return (myHealth - dmg <= 0) ? true : false;
	}
	
	public float rollAttack1() {
		// Random.value lies in 0..1, so base 5 and rand 3 roll between 5 and 8.
		return myBaseDmg1 + Random.value*myRandDmg1;	
	}
	
	public float rollAttack2() {
		return myBaseDmg2 + Random.value*myRandDmg2;	
	}
	
	public float rollAttack3() {
		return myBaseDmg3 + Random.value*myRandDmg3;	
	}
}
