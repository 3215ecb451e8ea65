using UnityEngine;

public class EnemyScript : MonoBehaviour {
	
	public string enemy_name;
	public int[] levelDist;
	public float[] health1;
	public float[] health2;
	public float[] baseDmg1;
	public float[] baseDmg2;
	public float[] baseDmg3;
	public float[] randDmg1;
	public float[] randDmg2;
	public float[] randDmg3;
	public int[] expVal;
	public int[] rarity;
	
	private int 	curLevel;
	private int  	myIndex;
	private int		myLevel;
	private float 	myHealth;
	private float 	myMaxHealth;
	private float	myBaseDmg1;
	private float	myBaseDmg2;
	private float	myBaseDmg3;
	private float	myRandDmg1;
	private float   myRandDmg2;
	private float	myRandDmg3;
	private	int 	myExpValue;
	private int		myExpMultiplier;
	
	// Use this to specify where the enemy appears on the field
	// corresponds with S1, S2, and S3 levels...
	// IN: must be 1, 2, or 3
	// OUT: may be set to 0 if not set in Inspector
	public int 		spawnLocation;
	
	
	
	// Use this for initialization
	void Start () {
		// Figure out what global level we are playing...
		curLevel = GetGlobalLevel();
		
		// Get the data for our entity
		myIndex = curLevel - 1;
	
		// Assign stat upgrades vs level
		AssignStats();
		
	}
	
	/// <summary>
	/// Maps the scene name to a global level: s1 to 1, u1 to 6, f1 to 12. Only the first and last
	/// characters are read, so names with more than one digit fail. Returns -1 for an unknown
	/// prefix, which makes myIndex -2 and the array lookups throw.
	/// </summary>
	int GetGlobalLevel(){
		string level = Application.loadedLevelName;
		string level_name = level.Substring(0,1);
		string level_num = level.Substring(level.Length -1,1);
		
		if (level_name.Equals("s")){
			return System.Convert.ToInt32(level_num);
		}
		else if (level_name.Equals("u")){
			return System.Convert.ToInt32(level_num) + 5;
		}
		else if (level_name.Equals("f")){
			return System.Convert.ToInt32(level_num) + 11;
		}
		
		Debug.Log("EnemyScript::GetGlobalLevel(): level name not a 2-digit alphanumeric combo, fix plz");
		
		return -1;
	}
	
	// Made for the preview script
	string GetEntityName(){
		string obj_name = this.name;

		
		// Assumes names look like "Enemy X(" or "Boss " with a nine-character prefix. With no "("
		// IndexOf returns -1 and Substring throws.
		int NameEnd = obj_name.IndexOf("Boss");
	
		// Cut off "Enemy " from the string:
		if (NameEnd == -1){
			obj_name = obj_name.Substring(6);
		}
		// Also cut off "Boss " from the string:
		else{
			obj_name = obj_name.Substring(9);
		}
		
		
		// This will always be the end of the name
		NameEnd = obj_name.IndexOf("(");
		
		// Chop off the tiiiiail
		obj_name = obj_name.Substring(0, NameEnd);
		
		
		return obj_name;
	}
	
	void AssignStats(){
		
		// myIndex picks a row per global level. levelDist then gives the stat level used to index
		// the health and damage arrays, so those arrays must be longer than the largest levelDist
		// value.
		myLevel = levelDist[myIndex];
		myExpValue = expVal[myIndex];
		myExpMultiplier = rarity[myIndex];
		
		// Assign the health depending on what happens to be in the array (if anything)
		if (health2.Length > 0){
			myHealth = health1[myLevel] + health2[myLevel];
		}
		else{
			myHealth = health1[myLevel];
		}
		
		myMaxHealth = myHealth;
		
		// Assign the base damage depending on what happens to be in the array (if anything)
		// Attack1 always must exist
		myBaseDmg1 = baseDmg1[myLevel];
		
		// Attack2 might not exist
		if (baseDmg2.Length > 0){
			myBaseDmg2 = baseDmg2[myLevel];
		}
		else{
			myBaseDmg2 = 0.0f;
		}
		
		// Attack3 might not exist
		if (baseDmg3.Length > 0){
			myBaseDmg3 = baseDmg3[myLevel];
		}
		else{
			myBaseDmg3 = 0.0f;
		}
		
		// Assign the damage depending on what happens to be in the array (if anything)
		// Attack1 always must exist
		myRandDmg1 = randDmg1[myLevel];
		
		// Attack2 might not exist
		if (randDmg2.Length > 0){
			myRandDmg2 = randDmg2[myLevel];
		}
		else{
			myRandDmg2 = 0.0f;
		}
		
		// Attack3 might not exist
		if (randDmg3.Length > 0){
			myRandDmg3 = randDmg3[myLevel];
		}
		else{
			myRandDmg3 = 0.0f;
		}
		
	}
	
	public float getHealth(){
		return myHealth;
	}
	
	public float getMaxHealth(){
		return myMaxHealth;
	}
	
	public void damage(float dmg){
		myHealth -= dmg;
		
		if (myHealth < 0){
			myHealth = 0;
		}
	}
	
	public bool willKO(float dmg){
		// True when the hit would bring health to 0 or below. Health is not changed.
		return (myHealth - dmg <= 0);
	}
	
	public bool isDead(){
		return myHealth <= 0;
	}
	
	public float rollAttack1(){
		return (myBaseDmg1 + Random.value*myRandDmg1);
	}
	
	public float rollAttack2(){
		return (myBaseDmg2 + Random.value*myRandDmg2);
	}
	
	public float rollAttack3(){
		return (myBaseDmg3 + Random.value*myRandDmg3);
	}
	
	public int getXPvalue(){
		// rarity is a percentage: exp 50 with rarity 150 gives round(75) = 75.
		return Mathf.RoundToInt(myExpValue * (0.01f * myExpMultiplier));
	}
	
}
