/*
 * Runs one battle as a per-frame state machine. SetupCombat loads the enemy's tuning from its
 * EnemyInformation and sets the Start state, and Update then calls one handler per CombatState:
 * Start spawns the enemy, Enter waits for the entry animations, Defend and Attack alternate, and
 * Leave and End finish the fight. In Defend, trash and bomb waves are scheduled with Invoke and
 * cleared by tapping them, found by raycast. After the set number of waves the enemy is stunned,
 * and during Attack its swipeable parts can be hit until the stun timer runs out. A second state
 * machine sends the skiff in during Attack for a poop attack, and pausing is copied from the game
 * manager by saving the combat state and pausing the spawned trash.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatManager : MonoBehaviour {
	#region State Enum
	/// <summary>
	/// The battle phase. Update runs the matching UpdateCombat handler. Paused only adds to
	/// pauseTime, while Tut and Idle do nothing until EndTutorial or SetupCombat sets another
	/// state.
	/// </summary>
	public enum CombatState{
		Start,
		Enter,
		Defend,
		Attack,
		Special,
		Leave,
		End,
		Idle,
		Paused,
		Tut
	}
	/// <summary>
	/// The skiff's own phases, advanced by UpdateSkiff on every frame that is not Idle or Paused.
	/// The Enter and MoveToAttack phases fall back to Leave as soon as combatState is no longer
	/// Attack.
	/// </summary>
	public enum SkiffState{
		Idle,
		EnterRight,
		EnterLeft,
		MoveToAttack,
		Attack,
		Leave
	}
	#endregion

	#region Members
	//Characters
	[SerializeField]private GameObject Nico;
	[SerializeField]private GameObject NicoWeapon;
	[SerializeField]private GameObject Gus;
	[SerializeField]private GameObject GusWeapon;
	[SerializeField]private GameObject Skiff;

	//Cameras
	public GameObject combatCamera;

	//Character Transforms
	[SerializeField]private Transform NicoStartPt;
	[SerializeField]private Transform NicoVictoryPt;
	[SerializeField]private Transform GusStartPt;
	[SerializeField]private Transform GusVictoryPt;
	[SerializeField]private Transform SkiffPoopTarget;
	[SerializeField]private Transform SkiffOnScreenTargetLeft;
	[SerializeField]private Transform SkiffOnScreenTargetRight;
	/// <summary>
	/// Worked out again on every Leave frame as the on-screen point on the side opposite the one
	/// the skiff entered from.
	/// </summary>
	private Vector3 SkiffExitTarget;
	private Vector3 SkiffEnterTarget;	//This gets set when the skiff enters the screen

	//Enemy Info
	[SerializeField]private Transform enemySpawnPt1;
	private string enemyName = "jdog";
	private int enemyHealth = 100;
	private int currEnemyHealth = 100;
	/// <summary>
	/// Holds the enemy's swipeable parts while an Attack phase runs. They are added when Attack
	/// begins and cleared when a Defend wave spawns, when the stun ends, or when combat ends.
	/// </summary>
	private List<GameObject> spawnedTrash = new List<GameObject>();
	/// <summary>
	/// Every object spawned by SpawnTrash or SpawnBomb. CheckPause sends Pause and UnPause to each
	/// entry, and skips entries whose objects have been destroyed, since those compare equal to
	/// null.
	/// </summary>
	private List<GameObject> spawnedTrash_new = new List<GameObject>(); //List of all trash spawned from the bags
	
	//Player Info
	[SerializeField]private int playerHealth = 100;
	private int currPlayerHealth = 100;
	[SerializeField]private Transform NicoWeaponFXTransform;

	//Trash bag stuff
	[SerializeField]private int trashBagDamage = 10;
	[SerializeField]private int toxicBombDamage = 30;

	//Defending
	[SerializeField]private GameObject[] trashBag; 
	[SerializeField]private GameObject toxicBomb; 
	/// <summary>
	/// Set by SetValuesFromEnemy, then replaced on every wave by a value based on that wave's size.
	/// </summary>
	private float timeBetweenTrashWaves = 6.0f;
	/// <summary>
	/// Counts down only while in Defend. It starts at zero, so the first Defend frame launches a
	/// wave at once.
	/// </summary>
	private float trashWaveTimer;
	/// <summary>
	/// Goes up each time the wave timer runs out. With numberOfWavesPerDefend at 3, expiries 1 to 3
	/// spawn waves and the 4th stuns the enemy and switches to Attack.
	/// </summary>
	private int numberOfWavesDefended;
	
	/// <summary>
	/// One-shot tutorial flags. They are only read on the levels "s1" and "s1_low".
	/// </summary>
	private bool firstCombatDefend = true;
	private bool firstCombatAttack = true; 
	
	//New Trash level variables
	[SerializeField]private int	numberOfWavesPerDefend = 3;
	[SerializeField]private float StunTime = 4.0f;
	[SerializeField]private int amountOfTrashPerWave = 5;
	[SerializeField]private int amountOfTrashPerWaveVariance = 1;
	[SerializeField]private int amountOfBombsPerWave = 1;
	[SerializeField]private int amountOfBombsPerWaveVariance = 1;
	
	/// <summary>
	/// Length of the current Attack phase: StunTime plus a random 1 to 3 seconds.
	/// </summary>
	private float stunTimer;
	
	[SerializeField]
	private GameObject enemyType;
	private GameObject spawnedEnemy;

	[SerializeField]
	private GameObject NicoGunFireFX;

	//Stun FX
	[SerializeField]
	private GameObject stunnedFX;
	/// <summary>
	/// Created when Attack begins and destroyed when the stun ends.
	/// </summary>
	private GameObject spawnedStunnFX;
	/// <summary>
	/// Anchor on the spawned enemy, taken from its EnemyInformation. The stun, hit and explosion
	/// effects all appear here.
	/// </summary>
	private Transform stunnedFX_T;

	//Flags
	private bool awaitingNicoAnim = true; 
	private bool awaitingGusAnim = true; 
	private bool awaitingEnemyAnim = true; 
	/// <summary>
	/// Seconds that Enter must also wait. BringInReady sets it to zero when there is no surprise
	/// attack.
	/// </summary>
	private float awaitingGUI = 2.0f; 
	private bool awaitingNicoAttack; 
	private bool awaitingNicoAttack2; 
	private bool awaitingGusAttack; 
	private bool awaitingGusAttack2; 
	private bool awaitingEnemyFidget;
	private bool isGolemuck;
	private bool isDregon;
	private bool isFilth;
	/// <summary>
	/// When set, Enter skips the first Defend phase and opens straight into Attack.
	/// </summary>
	private bool isPreemptiveStrike; 

	[SerializeField]
	private GameObject SkiffPoopDrops;
	[SerializeField]
	private GameObject SkiffPoopSplat;
	
	private CombatState savedCombatState;
	private bool isPaused;
	/// <summary>
	/// Seconds spent in Paused. It is handed to each newly spawned object as pausedTime and reset
	/// to zero on unpause.
	/// </summary>
	private float pauseTime;

	private MusicManager mm; 
	
	public bool hasPlayedTrashCollectionGame;
	public EZTrashCollectionGame trashCollection;

	//GUI Manager Variables
	private UIPanelManager 					AttackPanel;
	private UIPanelManager					messageManager;
	private UIPanelManager					CombatPanelManager;  //All Subpanels in this panel manager. WIn/Loss, Health, and error messages
	private UIPanel							endOfCombatPanel;
	private UIProgressBar playerHealthProgressBar;
	private UIProgressBar enemyHealthProgressBar;
	private UIPanel enemyHealthPanel;
	private UIPanel playerHealthPanel;
	private UIPanel skiffPanelLeft;
	private UIPanel skiffPanelRight;
	private SpriteText StreakText;
	private SpriteText EndOfScreenStreak;
	private SpriteText EndOfScreenTimeBonus;
	private SpriteText WinLossText;
	private SpriteText InfoText;
	private SpriteText EnemyNameText;
	private SpriteText EnemyNameBarText;
	private SpriteText ReadyText;
	private SpriteText multiplier;
	private SpriteText EndOfScreenInfo;
	private Vector3 skiffPanelRightLocation;
	private Vector3 skiffPanelLeftLocation;
	private int streakNum = 0;
	private int highestStreak = 0;
	/// <summary>
	/// Records the side the skiff entered from. Leave uses it to send the skiff out the opposite
	/// side.
	/// </summary>
	private bool fromLeft = false;
	public SkiffState currSkiffState = SkiffState.Idle;
	private bool wasDefending = false;
	public bool hasGottenSkiff = false;
	
	private bool isDead = false;

	private SoundManager sm;
	private EnemyInformation eInfo;

	private TempCutsceneMgr tcm;
	#endregion

	#region Properties
	private Quaternion nicoRotation;
	private Quaternion gusRotation;
	
	[SerializeField]private Vector3 nicoVictoryRotation;
	[SerializeField]private Vector3 gusVictoryRotation;
	[SerializeField]private Vector3 skiffMoveRightRotation;
	[SerializeField]private Vector3 skiffMoveLeftRotation;
	
	[SerializeField]private GameObject arena;
	[SerializeField]private GameObject trashPile;
	
	[SerializeField]private GameObject mamaFilth;
	[SerializeField]private GameObject babyFilth1;
	[SerializeField]private GameObject babyFilth2;
	private GameObject spawnedMama;
	private GameObject spawnedBaby1;
	private GameObject spawnedBaby2;
	
	/// <summary>
	/// How many trashBag prefabs SpawnTrash picks from. The integer Random.Range excludes its upper
	/// bound, so 2 means index 0 or 1, and trashBag needs at least this many entries.
	/// </summary>
	private int numObjects;

	/// <summary>
	/// Keeps Attack going after the stun timer runs out while a skiff attack is under way. It is
	/// cleared when the skiff's attack animation ends.
	/// </summary>
	private bool awaitingSkiffPoop = false;

	private CombatState combatState = CombatState.Idle;

	private float skiffIdleTimer = 0.5f;

	//New Flags by level type
	private bool hasPooped = true;
	
	public List<GameObject> SpawnedTrash {get{return spawnedTrash;}}
	#endregion


	#region UnityMethods
	/// <summary>
	/// Start, Init things.
	/// </summary>
	private void Start () {
		// The combat camera stays off until SetupCombat turns it on.
		combatCamera.gameObject.active = false;
		// Rotations cached so that SetupCombat can undo the victory rotation applied during Leave.
		nicoRotation = Nico.transform.localRotation;
		gusRotation = Gus.transform.localRotation;

		// Needs a scene object named "CombatV2GUI" with a CombatGUIInfo component, which supplies
		// every panel and text used here.
		CombatGUIInfo guiInfo = GameObject.Find("CombatV2GUI").GetComponent<CombatGUIInfo>();

		playerHealthProgressBar = guiInfo.playerHealthProgressBar;
		enemyHealthProgressBar = guiInfo.enemyHealthProgressBar;

		enemyHealthPanel = guiInfo.enemyHealthPanel;

		skiffPanelLeft = guiInfo.skiffButtonLeft;
		skiffPanelRight = guiInfo.skiffButtonRight;

		StreakText = guiInfo.StreakText;
		EnemyNameBarText = guiInfo.EnemyNameBarText;
		AttackPanel = guiInfo.AttackPanel;

		// The stored locations are 140 units inward from where each panel was authored, and the
		// panels are then put back at their authored spots. For a left panel authored at x = 0,
		// the shown spot is x = 140 and LerpBackSkiff's hidden spot is 140 - 90 = 50.
		skiffPanelLeftLocation = skiffPanelLeft.transform.localPosition + new Vector3(140,0,0);
		skiffPanelRightLocation = skiffPanelRight.transform.localPosition + new Vector3(-140,0,0);
		skiffPanelLeft.transform.localPosition = skiffPanelLeftLocation + new Vector3(-140,0,0);
		skiffPanelRight.transform.localPosition = skiffPanelRightLocation + new Vector3(140,0,0);

		messageManager = guiInfo.messageManager;
		CombatPanelManager = guiInfo.CombatPanelManager;  //All Subpanels in this panel manager. WIn/Loss, Health, and error messages
		endOfCombatPanel = guiInfo.endOfCombatPanel;
		playerHealthPanel = guiInfo.playerHealthPanel;
		
		WinLossText = guiInfo.WinLossText;
		InfoText = guiInfo.InfoText;
		EnemyNameText = guiInfo.EnemyNameText;
		ReadyText = guiInfo.ReadyText;
		multiplier = guiInfo.multiplier;
		EndOfScreenInfo = guiInfo.SpeedBoost;
		EndOfScreenStreak = guiInfo.StreakNumberText;
		EndOfScreenTimeBonus = guiInfo.TimeBonusNumber;

		(skiffPanelLeft.transform.GetChild(0)).GetComponent<UIButton>().scriptWithMethodToInvoke = this;	//For Preemptive Poop Attack
		(skiffPanelRight.transform.GetChild(0)).GetComponent<UIButton>().scriptWithMethodToInvoke = this;

		// The sound and music managers are found by tag, so objects tagged "SoundMgr" and
		// "MusicMgr" must exist when Start runs.
		sm = GameObject.FindWithTag("SoundMgr").GetComponent("SoundManager") as SoundManager;
		mm = GameObject.FindWithTag("MusicMgr").GetComponent("MusicManager") as MusicManager;
		// Enabled so that CheckForTapInput can handle several fingers in one frame.
		Input.multiTouchEnabled = true;
		// Sets how many trash prefab types waves draw from, based on the loaded level's name.
		// Unknown names use 1.
		switch(Application.loadedLevelName){
			case "s1":
			case "s2":
			case "s3":
				numObjects = 1;
				break;
			case "u1":
			case "u2":
			case "u3":
				numObjects = 2;
				break;
			case "f1":
			case "f2":
			case "f3":
				numObjects = 3;
				break;
			default:
				numObjects = 1;
				break;
		}
	}

	/// <summary>
	/// Runs only on "s1" or "s1_low", and only once, because hasGottenSkiff blocks later calls.
	/// </summary>
	private void NeedSkiffTutorial(){
		if (Application.loadedLevelName == "s1" || Application.loadedLevelName == "s1_low"){
			if (hasGottenSkiff == false){
				hasGottenSkiff = true;
				GameObject.Find ("TempCutsceneSkiff").SendMessage("EnableCutscene", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void setPreemptiveStrike(bool prestrike){
		isPreemptiveStrike = prestrike;
	}

	/// <summary>
	/// Entry point for a fight. SetValuesFromEnemy must run before the health reset so that
	/// currEnemyHealth takes the new enemy's maximum. Setting Start makes the next Update spawn the
	/// enemy.
	/// </summary>
	public void SetupCombat(GameObject enemyToSpawn){
		enemyType = enemyToSpawn;

		eInfo = enemyType.GetComponent<EnemyInformation>();
		SetValuesFromEnemy();
		currPlayerHealth = playerHealth;
		playerHealthProgressBar.Value = 1;
		currEnemyHealth = enemyHealth;
		enemyHealthProgressBar.Value = 1;

		Nico.transform.parent = NicoStartPt;
		Nico.transform.localRotation = nicoRotation;
		Gus.transform.parent = GusStartPt;
		Gus.transform.localRotation = gusRotation;
		// Only Gus is zeroed here. Nico's position is zeroed in UpdateCombatStart.
		Gus.transform.localPosition = Vector3.zero;
		highestStreak = 0;
		streakNum = 0;

		Skiff.animation.CrossFade("skiff_hover");
		// Moves the player health panel to y = -85 during combat. UpdateCombatEnd puts it back at
		// -115.
		playerHealthPanel.transform.localPosition = new Vector3(playerHealthPanel.transform.localPosition.x, -85, playerHealthPanel.transform.localPosition.z);

		combatCamera.gameObject.active = true;
		GameObject.FindWithTag("MusicMgr").gameObject.SendMessage("SetMusic", "battle");
		if (sm.ClipIsPlaying(SoundManager.TruckSounds.Idle))
			sm.StopPlaying(SoundManager.TruckSounds.Idle);
		if (sm.ClipIsPlaying(SoundManager.TruckSounds.Move))
			sm.StopPlaying(SoundManager.TruckSounds.Move);
		combatState = CombatState.Start;
	}

	/// <summary>
	/// Copies one enemy's health, name and wave tuning into the fields this class uses.
	/// </summary>
	private void SetValuesFromEnemy(){
		enemyHealth = eInfo.EnemyHealth;
		enemyName = eInfo.EnemyAnimName;
		EnemyNameText.Text = eInfo.EnemyDisplayName;
		EnemyNameBarText.Text = eInfo.EnemyDisplayName;

		amountOfTrashPerWave = eInfo.amountOfTrashPerWave;
		amountOfTrashPerWaveVariance = eInfo.amountOfTrashPerWaveVariance;
		amountOfBombsPerWave = eInfo.amountOfBombsPerWave;
		amountOfBombsPerWaveVariance = eInfo.amountOfBombsPerWaveVariance;
		numberOfWavesPerDefend = eInfo.wavesOfTrashPerDefend;
		StunTime = eInfo.TimeInAttackState;
		timeBetweenTrashWaves = eInfo.timeBetweenTrashWaves;
		// A zero interval falls back to the 6-second default.
		if (timeBetweenTrashWaves == 0){
			timeBetweenTrashWaves = 6.0f;
		}
		isGolemuck = eInfo.isGolemuck;
		isDregon = eInfo.isDregon;
		isFilth = eInfo.isDrFilth;
	}

	/// <summary>
	/// Say Ready!
	/// </summary>
	private void BringInReady(){
		// A surprise attack shows a custom ready banner. Otherwise awaitingGUI is zeroed so Enter
		// does not wait on the GUI.
		if (isPreemptiveStrike == true){
			ReadyText.Text = "Surprise Attack!";
			CombatPanelManager.BringIn("ReadyGUI");
		}else{
			awaitingGUI = 0;
		}
	}
	/// <summary>
	/// Say GO!
	/// </summary>
	private void BringInGo(){
		CombatPanelManager.BringIn("GoGUI");
	}

	/// <summary>
	/// Pauses/Unpauses the game
	/// </summary>
	private void CheckPause(){
		// Reacts to changes in the game manager's pause flag. The first paused frame saves the
		// state and pauses the spawned objects, and the first unpaused frame restores both.
		// isPaused makes each branch run once per change.
		if (isPaused == false && TrashersGameManager.Instance.isPaused()){
			savedCombatState = combatState;
			combatState = CombatState.Paused;
			foreach(GameObject trash in spawnedTrash_new){
				if (trash != null){
					trash.SendMessage("Pause", SendMessageOptions.DontRequireReceiver);
				}
			}
			isPaused = true;
		}
		if (isPaused == true && TrashersGameManager.Instance.isPaused() == false){
			combatState = savedCombatState;
			foreach(GameObject trash in spawnedTrash_new){
				if (trash != null){
					trash.SendMessage("UnPause", SendMessageOptions.DontRequireReceiver);
				}
			}
			pauseTime = 0;
			isPaused = false;
		}
	}
	
	/// <summary>
	/// Update the specified combat state.
	/// </summary>
	private void Update () {
		// Runs the handler for the current phase. Handlers may change combatState, and the new
		// handler only runs on the next frame.
		switch(combatState){
			case CombatState.Start:
				UpdateCombatStart();
				break;
			case CombatState.Enter:
				UpdateCombatEnter();
				break;
			case CombatState.Defend:
				UpdateCombatDefend();
				break;
			case CombatState.Attack:
				UpdateCombatAttack();
				break;
			case CombatState.Special:
				UpdateCombatSpecial();
				break;
			case CombatState.Leave:
				UpdateCombatLeave();
				break;
			case CombatState.End:
				UpdateCombatEnd();
				break;
			case CombatState.Paused:
				pauseTime += Time.deltaTime;
				break;
			case CombatState.Tut:
				break;
			default:
				break;
		}
		// The streak text is refreshed every frame, including Idle.
		StreakText.Text = streakNum.ToString();
		// These helpers use spawnedEnemy and the characters' animations, so they only run between
		// Start and End and not while paused.
		if (combatState != CombatState.Idle &&
		    combatState != CombatState.Paused)
		{
			UpdateProgressBars();
			CheckAnimationStatesNico();
			CheckAnimationStatesGus();
			CheckAnimationStateEnemy();
			UpdateSkiff();
		}
		// CheckPause still runs in Paused so that unpausing is detected.
		if (combatState != CombatState.Idle){
			CheckPause();
		}
	}

	
	private void EndTutorialTrash(){
		((EZTrashCollectionGame)trashCollection).SendMessage("EndTutorial");
	}

	/// <summary>
	/// Returns to the phase the tutorial interrupted, using wasDefending. For Attack, the enemy
	/// parts are added back because the tutorial cleared spawnedTrash.
	/// </summary>
	private void EndTutorial(){
		if (wasDefending)
			combatState = CombatState.Defend;
		else{
			combatState = CombatState.Attack;
			
			foreach(Transform child in spawnedEnemy.GetComponent<EnemyInformation>().SwipeableGameObject){
				spawnedTrash.Add(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Updates the progress bars.
	/// </summary>
	private void UpdateProgressBars(){
		// Bars show the current health as a fraction of the maximum. For example, 70 of 100 health
		// gives 0.7.
		playerHealthProgressBar.Value = ((float)currPlayerHealth/(float)playerHealth);
		enemyHealthProgressBar.Value = ((float)currEnemyHealth/(float)enemyHealth);
	}

	/// <summary>
	/// Checks the animation states of Nico
	/// </summary>
	private void CheckAnimationStatesNico(){
		// The first check catches entry and hit animations. The second catches a quick attack and
		// also returns the weapon to idle.
		if (awaitingNicoAnim && Nico.animation.isPlaying == false){
			awaitingNicoAnim = false;
			Nico.animation.CrossFade("nico_idle");
		}
		if (awaitingNicoAttack && Nico.animation.isPlaying == false){
			awaitingNicoAttack = false;
			Nico.animation.CrossFade("nico_idle");
			NicoWeapon.animation.CrossFade("wpn_recycler_idle");
		}
	}
	/// <summary>
	/// Checks the animation states of Gus
	/// </summary>
	private void CheckAnimationStatesGus(){
		if (awaitingGusAnim && Gus.animation.isPlaying == false){
			awaitingGusAnim = false;
			Gus.animation.CrossFade("gus_idle");
			GusWeapon.animation.Play("wpn_glove_idle");
		}
		if (awaitingGusAttack && Gus.animation.isPlaying == false){
			awaitingGusAttack = false;
			GusWeapon.animation.Play("wpn_glove_idle");
			Gus.animation.CrossFade("gus_idle");
		}
	}

	/// <summary>
	/// Checks the animation state of the enemy
	/// </summary>
	private void CheckAnimationStateEnemy(){
		// Same return to idle as in Enter. For a Filth enemy, the mama and both babies return to
		// idle as well.
		if (awaitingEnemyAnim && spawnedEnemy.animation.isPlaying == false){
			awaitingEnemyAnim = false;
			spawnedEnemy.animation.CrossFade(enemyName + "_idle");
			if (isFilth){
				spawnedMama.animation.Play("mama_idle");
				spawnedBaby1.animation.Play("baby1_idle");
				spawnedBaby2.animation.Play("baby2_idle");
			}
		}
		if (awaitingEnemyFidget && spawnedEnemy.animation.isPlaying == false){
			awaitingEnemyFidget = false;
			spawnedEnemy.animation.CrossFade(enemyName + "_idle");
			if (isFilth){
				spawnedMama.animation.Play("mama_idle");
				spawnedBaby1.animation.Play("baby1_idle");
				spawnedBaby2.animation.Play("baby2_idle");
			}
		}
	}

	/// <summary>
	/// Starting upon entering combat
	/// </summary>
	private void UpdateCombatStart(){
		// Runs for a single frame. It spawns the enemy under the spawn point, rotates it 180
		// degrees about Y, and then switches to Enter.
		spawnedEnemy = (GameObject)Instantiate(enemyType);
		spawnedEnemy.transform.parent = enemySpawnPt1;
		spawnedEnemy.transform.localPosition = Vector3.zero;
		spawnedEnemy.transform.Rotate(new Vector3(0,180,0));
		stunnedFX_T = spawnedEnemy.GetComponent<EnemyInformation>().stunnedFX;


		// Each swipeable part gets a reference back to this manager.
		foreach(Transform child in spawnedEnemy.GetComponent<EnemyInformation>().SwipeableGameObject){
			SwipeableObject sObj = child.GetComponent<SwipeableObject>();
			sObj.combatManager = this;
		}

		Nico.transform.localPosition = Vector3.zero;
		Gus.transform.localPosition = Vector3.zero;
		Nico.animation.Play("nico_enter");
		Gus.animation.Play("gus_enter");
		spawnedEnemy.animation.Play(enemyName + "_enter");
		// Enter waits until all three flags are cleared by the end of their entry animations.
		awaitingNicoAnim = true;
		awaitingGusAnim = true;
		awaitingEnemyAnim = true;

		if(isFilth){
			spawnedMama = (GameObject)Instantiate(mamaFilth);
			spawnedBaby1 = (GameObject)Instantiate(babyFilth1);
			spawnedBaby2 = (GameObject)Instantiate(babyFilth2);
			spawnedMama.transform.parent = enemySpawnPt1;
			spawnedBaby1.transform.parent = enemySpawnPt1;
			spawnedBaby2.transform.parent = enemySpawnPt1;
			spawnedMama.transform.localPosition = Vector3.zero;
			spawnedMama.transform.Rotate(new Vector3(0,180,0));
			spawnedBaby1.transform.localPosition = Vector3.zero;
			spawnedBaby1.transform.Rotate(new Vector3(0,180,0));
			spawnedBaby2.transform.localPosition = Vector3.zero;
			spawnedBaby2.transform.Rotate(new Vector3(0,180,0));
			spawnedMama.animation.Play("mama_enter");
			spawnedBaby1.animation.Play("baby1_enter");
			spawnedBaby2.animation.Play("baby2_enter");
		}

		// A Dregon enemy raises the whole combat rig by 200 units and hides the trash pile.
		// UpdateCombatEnd undoes both, so the two blocks must stay paired.
		if(isDregon){
			transform.position += new Vector3(0, 200.0f, 0);
			trashPile.active = false;
		}
		
		combatState = CombatState.Enter;
	}
	
	/// <summary>
	/// Cutscene stuff, bringing in blockout, starting monster anim
	/// </summary>
	private void UpdateCombatEnter(){
		awaitingGUI -= Time.deltaTime;

		// Clears the enemy flag directly, so Enter does not rely only on CheckAnimationStateEnemy.
		if (spawnedEnemy.animation.isPlaying == false){
			awaitingEnemyAnim = false;
			spawnedEnemy.animation.CrossFade(enemyName + "_idle");
			if (isFilth){
				spawnedMama.animation.Play("mama_idle");
				spawnedBaby1.animation.Play("baby1_idle");
				spawnedBaby2.animation.Play("baby2_idle");
			}
		}
		// Leaves Enter only when both heroes and the enemy are idle and the GUI delay has run out.
		if( awaitingGusAnim == false &&
		    awaitingNicoAnim == false &&
		    awaitingEnemyAnim == false &&
		    awaitingGUI <= 0){
			if (isPreemptiveStrike == true){
				// Random.Range with floats includes both ends, so a StunTime of 4 gives 5 to 7
				// seconds of Attack.
				stunTimer = StunTime + Random.Range(1.0f,3.0f);
				combatState = CombatState.Attack;

				AttackPanel.Dismiss();
				// AttackPanel index 0 is shown during Attack and index 1 during Defend.
				AttackPanel.BringIn(0);

				spawnedStunnFX = (GameObject)Instantiate(stunnedFX, stunnedFX_T.position, stunnedFX_T.rotation);
				spawnedStunnFX.transform.parent = stunnedFX_T;

					CombatPanelManager.BringIn(enemyHealthPanel);

				foreach(Transform child in spawnedEnemy.GetComponent<EnemyInformation>().SwipeableGameObject){
					spawnedTrash.Add(child.gameObject);
				}
			}else{
				combatState = CombatState.Defend;
				
				AttackPanel.Dismiss();
				AttackPanel.BringIn(1);
			}
		}
	}

	private void UpdateCombatDefend(){
		// On the first Defend of levels s1 and s1_low, this pauses in Tut for a cutscene.
		// wasDefending lets EndTutorial come back to Defend.
		if (Application.loadedLevelName == "s1" || Application.loadedLevelName == "s1_low"){
			if (firstCombatDefend){
				combatState = CombatState.Tut;
				GameObject.Find ("TempCutsceneCombat1").GetComponent<TempCutsceneMgr>().EnableCutscene(true);
				firstCombatDefend = false;
				wasDefending = true;
				return;
			}
		}
		// Defeated switches the state to Leave, and nothing of the defend phase runs after it.
		if (currPlayerHealth <= 0){
			Defeated();
			return;
		}
		// The wave timer only counts down while Defend runs.
		trashWaveTimer -= Time.deltaTime;
		
		// Returns a fidgeting enemy to idle. A Filth enemy chooses which Animation to watch and
		// then resets all four models.
		if (isFilth == false){
			if (awaitingEnemyFidget && spawnedEnemy.animation.isPlaying == false){
				awaitingEnemyFidget = false;
				spawnedEnemy.animation.CrossFade(enemyName + "_idle");
			}
		}else{
			Animation animCheck;
			switch (spawnedMama.animation.name){
				case "mama_ratk2":
					animCheck = babyFilth2.animation;
					break;
				case "mama_ratk3":
					animCheck = babyFilth1.animation;
					break;
				default:
					animCheck = spawnedMama.animation;
					break;
			}
			if (awaitingEnemyFidget && animCheck.isPlaying == false){
				awaitingEnemyFidget = false;
				spawnedEnemy.animation.CrossFade(enemyName + "_idle");
				spawnedMama.animation.Play("mama_idle");
				spawnedBaby1.animation.Play("baby1_idle");
				spawnedBaby2.animation.Play("baby2_idle");
			}
		}

		CheckForTapInput();
		
		if (trashWaveTimer <= 0){ 
			numberOfWavesDefended++;
			// The test is "greater than", so a stun comes on the expiry after
			// numberOfWavesPerDefend waves.
			if (numberOfWavesDefended > numberOfWavesPerDefend){
				numberOfWavesDefended = 0;
				// The timer only runs in Defend, so the next Defend phase starts its first wave
				// after about one second.
				trashWaveTimer = 1;
				spawnedStunnFX = (GameObject)Instantiate(stunnedFX, stunnedFX_T.position, stunnedFX_T.rotation);
				spawnedStunnFX.transform.parent = stunnedFX_T;
				
				spawnedEnemy.animation.CrossFade(enemyName + "_idle");
				combatState = CombatState.Attack;
				foreach(Transform child in spawnedEnemy.GetComponent<EnemyInformation>().SwipeableGameObject){
					spawnedTrash.Add(child.gameObject);
				}
				
				CombatPanelManager.BringIn(enemyHealthPanel);
				stunTimer = StunTime + Random.Range(1.0f,3.0f);
				
				AttackPanel.BringIn(0);
			}else{
				// Drops the references from the previous wave. The objects themselves are not
				// destroyed here.
				spawnedTrash.Clear();
				spawnedTrash.TrimExcess();
				spawnedTrash_new.Clear();
				spawnedTrash_new.TrimExcess();
				// A new fidget or attack animation starts only after the previous one has been
				// seen to finish.
				if (awaitingEnemyFidget == false){
					sm.PlaySound(SoundManager.CombatSounds.Burp);
					awaitingEnemyFidget = true;
					if (isFilth == false){
						spawnedEnemy.animation.CrossFade(enemyName + "_fidget");
					}else{
						// ratkID is 0 to 99: values below 33 pick ratk1 (33 values), values below
						// 66 pick ratk2 (33 values), and the rest pick ratk3 (34 values).
						int ratkID = Random.Range (0, 100);
						string extension;
						if (ratkID < 33){
							extension = "_ratk1";
						}else if (ratkID < 66){
							extension = "_ratk2";
						}else{
							extension = "_ratk3";
						}
						spawnedEnemy.animation.Play(enemyName + extension);
						spawnedMama.animation.Play("mama" + extension);
						spawnedBaby1.animation.Play("baby1" + extension);
						spawnedBaby2.animation.Play("baby2" + extension);
					}
				}
				// The integer Random.Range excludes its maximum. With 5 trash and a variance of 1,
				// it adds -1 or 0, giving 4 or 5 bags.
				int trashNum = amountOfTrashPerWave + Random.Range(-amountOfTrashPerWaveVariance,amountOfTrashPerWaveVariance);
				int bombNum = amountOfBombsPerWave + Random.Range(-amountOfBombsPerWaveVariance,amountOfBombsPerWaveVariance);
				// The spawn window grows with wave size. A wave of 4 bags and 1 bomb totals 5, so
				// objects arrive between 1.1 and 4.0 seconds.
				timeBetweenTrashWaves = 6.0f; //default to this... reset it
				int total = trashNum + bombNum;
				if (total <= 4){
					timeBetweenTrashWaves = 2.0f;
				}else if (total <= 8){
					timeBetweenTrashWaves = 3.0f;
				}else if (total <= 12){
					timeBetweenTrashWaves = 4.0f;
				}else{
					timeBetweenTrashWaves = 5.0f;
				}
				
				// Each object gets its own Invoke, so a wave arrives spread out. Defeated and
				// Victory call CancelInvoke to drop any spawns still pending.
				for (int i = 0; i < trashNum; i++){
					Invoke("SpawnTrash", Random.Range(1.1f,timeBetweenTrashWaves+1.0f));
				}
				for (int i = 0; i < bombNum; i++){
					Invoke("SpawnBomb", Random.Range(1.1f,timeBetweenTrashWaves+1.0f));
				}
				// The last spawn comes at most interval + 1 seconds in, so adding 3 leaves at
				// least 2 seconds before the next wave.
				trashWaveTimer = timeBetweenTrashWaves + 3.0f;
			}
		}
	}

	/// <summary>
	/// Update in the attack state
	/// </summary>
	private void UpdateCombatAttack(){
		// The first Attack on s1 or s1_low goes into the tutorial and clears both lists.
		// EndTutorial adds the enemy parts back afterwards.
		if(Application.loadedLevelName == "s1" || Application.loadedLevelName == "s1_low" ){
			if (firstCombatAttack){
				firstCombatAttack = false;
				combatState = CombatState.Tut;
				GameObject.Find ("TempCutsceneCombat2").GetComponent<TempCutsceneMgr>().EnableCutscene(true);
				wasDefending = false;
				spawnedTrash.Clear();
				spawnedTrash.TrimExcess();
				spawnedTrash_new.Clear();
				spawnedTrash_new.TrimExcess();
				return;
			}
		}
		// Victory is checked before the stun timer, so a killing blow wins even on the frame the
		// stun would end.
		if (currEnemyHealth <= 0){
			Victory();
		}else{
			stunTimer -= Time.deltaTime;
			// The stun ends only when no skiff attack is pending. It then returns to Defend,
			// removes the effect and health panel, and forgets the enemy parts.
			if (stunTimer <= 0 && awaitingSkiffPoop == false){
				Destroy(spawnedStunnFX);
				CombatPanelManager.Dismiss();
				combatState = CombatState.Defend;
				AttackPanel.BringIn(1);
				spawnedTrash.Clear();
				spawnedTrash.TrimExcess();
				spawnedTrash_new.Clear();
				spawnedTrash_new.TrimExcess();
			}
		}
	}

	/// <summary>
	/// Only works during Attack before the skiff has attacked. A raycast hit on layer 28, from a
	/// touch or the mouse, sends the skiff toward the enemy.
	/// </summary>
	private void CheckSkiffTouch(){
		if (combatState != CombatState.Attack){
			//Only used for preemptive strike!
			return;
		}
		if (hasPooped){
			return;
		}
		switch (Application.platform){
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
			for (int i = 0; i < Input.touchCount; i++){
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began){
					Ray ray = combatCamera.camera.ScreenPointToRay(new Vector3(touch.position.x,touch.position.y,0));
					RaycastHit[] hits = Physics.RaycastAll(ray);
					foreach(RaycastHit hit in hits){
						if (hit.transform.gameObject.layer == 28){
							sm.PlaySound(SoundManager.CombatSounds.Squawk);
							currSkiffState = SkiffState.MoveToAttack;
						}
					}
				}
			}
			break;
		default:
			{
				Ray ray = combatCamera.camera.ScreenPointToRay(Input.mousePosition);
				RaycastHit[] hits = Physics.RaycastAll(ray);
				foreach(RaycastHit hit in hits){
					if (hit.transform.gameObject.layer == 28){
						currSkiffState = SkiffState.MoveToAttack;
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Update in the special state
	/// </summary>
	private void UpdateCombatSpecial(){
	}
	
	/// <summary>
	/// Update in the leave state -- victory dance
	/// </summary>
	private void UpdateCombatLeave(){
		// Only the winners animate here. They ease toward their anchors and victory rotations
		// until OkayMessageRecieved switches to End.
		if (isDead == false){
			Nico.transform.localPosition = Vector3.Lerp(Nico.transform.localPosition, Vector3.zero, Time.deltaTime);
			Gus.transform.localPosition = Vector3.Lerp(Gus.transform.localPosition, Vector3.zero, Time.deltaTime);
			Nico.transform.localRotation = Quaternion.Lerp(Nico.transform.localRotation, Quaternion.Euler(nicoVictoryRotation), Time.deltaTime);
			Gus.transform.localRotation = Quaternion.Lerp(Gus.transform.localRotation, Quaternion.Euler(gusVictoryRotation), Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Update in the end state -- Leave the combat arena
	/// </summary>
	private void UpdateCombatEnd(){
		// Runs for a single frame. It tears down the spawned models and UI, reports isDead to the
		// game manager, and goes Idle.
		combatCamera.gameObject.active = false;
		Destroy(spawnedEnemy);
		if (isFilth){
			Destroy(spawnedMama);
			Destroy(spawnedBaby1);
			Destroy(spawnedBaby2);
		}
		numberOfWavesDefended = 0;
		combatState = CombatState.Idle;
		CombatPanelManager.Dismiss();
		playerHealthPanel.transform.localPosition = new Vector3(playerHealthPanel.transform.localPosition.x, -115, playerHealthPanel.transform.localPosition.z);
		TrashersGameManager.Instance.combatFinished(isDead);
		Nico.transform.localPosition = Vector3.zero;
		Gus.transform.localPosition = Vector3.zero;
		spawnedTrash.Clear();
		spawnedTrash.TrimExcess();
		spawnedTrash_new.Clear();
		spawnedTrash_new.TrimExcess();
		GameObject.FindWithTag("MusicMgr").gameObject.SendMessage("SetMusic", "bg");
		if(isDregon){
			transform.position += new Vector3(0, -200.0f, 0);
			trashPile.active = true;
		}
	}

	/// <summary>
	/// Trash is parented to this transform, because CheckForTapInput only accepts hits whose parent
	/// is this transform. It is also moved up to 3 units along world X.
	/// </summary>
	private void SpawnTrash(){
		GameObject trash = (GameObject)Instantiate(	trashBag[Random.Range(0,numObjects)] );
		trash.transform.parent = transform;
		trash.transform.localPosition = Vector3.zero;
		trash.transform.position += new Vector3(Random.Range(-3.0f,3.0f), 0, 0);
		SwipeableObject sObj = trash.GetComponent<SwipeableObject>();
		sObj.combatManager = this;
		sObj.pausedTime = pauseTime;
		spawnedTrash_new.Add(trash);
	}
	
	/// <summary>
	/// Spawns a bomb the same way as SpawnTrash, including the parent that CheckForTapInput's tap
	/// test depends on.
	/// </summary>
	private void SpawnBomb(){
		GameObject trash = (GameObject)Instantiate(	toxicBomb );
		trash.transform.parent = transform;
		trash.transform.localPosition = Vector3.zero;
		trash.transform.position += new Vector3(Random.Range(-3.0f,3.0f), 0, 0);
		SwipeableObject sObj = trash.GetComponent<SwipeableObject>();
		sObj.combatManager = this;
		sObj.pausedTime = pauseTime;
		spawnedTrash_new.Add(trash);
	}

	/// <summary>
	/// Invoked 0.5 seconds after Victory, at the enemy's effect anchor.
	/// </summary>
	private void SpawnExplosion(){
		Instantiate(spawnedEnemy.GetComponent<EnemyInformation>().explosionFX, stunnedFX_T.position, stunnedFX_T.rotation);
	}

	/// <summary>
	/// Hit the enemy in attack mode
	/// </summary>
	public void EnemyHit(){
		// Each hit takes exactly one point of enemy health and triggers a hero attack through
		// TrashDestroy.
		currEnemyHealth--;
		TrashDestroy();
		sm.PlaySound(SoundManager.CombatSounds.EnemyHit);
		Instantiate(spawnedEnemy.GetComponent<EnemyInformation>().hitFX, stunnedFX_T.position, stunnedFX_T.rotation);
		if (awaitingEnemyAnim == false){
			awaitingEnemyAnim = true;
			if (isFilth == false){
				// The integer Random.Range gives 0 to 99: 51 to 99 plays stun1 and 0 to 50 plays
				// stun2. This only happens when no enemy animation is pending.
				int stunAnim = Random.Range(0,100);
				if (stunAnim > 50){
					spawnedEnemy.animation.CrossFade(enemyName + "_stun1");
				}else{
					spawnedEnemy.animation.CrossFade(enemyName + "_stun2");
				}
			}else{
				spawnedEnemy.animation.Play(enemyName + "_hit");
				spawnedMama.animation.Play("mama_hit");
				spawnedBaby1.animation.Play("baby1_hit");
				spawnedBaby2.animation.Play("baby2_hit");
			}
		}
	}

	/// <summary>
	/// Only acts during Attack. It marks a poop as pending, which holds the stun open until the
	/// skiff finishes.
	/// </summary>
	private void SkiffClick(){
		if (combatState == CombatState.Attack){
			awaitingSkiffPoop = true;
			currSkiffState = SkiffState.MoveToAttack;
		}
	}

	/// <summary>
	/// Moves both panels 15 × deltaTime of the remaining distance toward their hidden spots each
	/// frame. At 60 fps that is a quarter of the gap.
	/// </summary>
	private void LerpBackSkiff(){
		skiffPanelLeft.transform.localPosition = Vector3.Lerp(skiffPanelLeft.transform.localPosition,
		                                                      skiffPanelLeftLocation + new Vector3(-90,0,0),
		                                                      15 * Time.deltaTime);
		skiffPanelRight.transform.localPosition = Vector3.Lerp(skiffPanelRight.transform.localPosition,
		                                                       skiffPanelRightLocation + new Vector3(90,0,0),
		                                                       15 * Time.deltaTime);
	}

	private void UpdateSkiff(){
		// Arrival tolerance. It is compared squared against SqrMagnitude, which avoids a square
		// root.
		float testingDistance = 0.05f;
		switch (currSkiffState){
		case SkiffState.Idle:
			// From Idle during Attack, the skiff picks a side at 50/50, turns to face it, and
			// enters.
			if (combatState == CombatState.Attack){
				int rand = Random.Range(0,100);
				//Enter from random side
				if (rand < 50){
					fromLeft = true;
					SkiffEnterTarget = SkiffOnScreenTargetLeft.localPosition;
					Skiff.transform.localRotation = Quaternion.Euler(skiffMoveLeftRotation);
					Skiff.transform.localPosition = SkiffOnScreenTargetLeft.localPosition + new Vector3(-4.0f, 0, 0);
					currSkiffState = SkiffState.EnterLeft;
				}else{
					fromLeft = false;
					SkiffEnterTarget = SkiffOnScreenTargetRight.localPosition;
					Skiff.transform.localRotation = Quaternion.Euler(skiffMoveRightRotation);
					Skiff.transform.localPosition = SkiffOnScreenTargetRight.localPosition + new Vector3(4.0f, 0, 0);
					currSkiffState = SkiffState.EnterRight;
				}
			}else{
				LerpBackSkiff();
			}
			break;
		case SkiffState.Attack:
			LerpBackSkiff();
			if (Skiff.animation.isPlaying == false){
				Skiff.animation.CrossFade("skiff_hover");
				currSkiffState = SkiffState.Leave;
				awaitingSkiffPoop = false;
			}
			break;
		case SkiffState.MoveToAttack:
			LerpBackSkiff();
			//If the poop attack happens late, make sure the skiff leaves to prevent buggy stuff
			if (combatState != CombatState.Attack){
				currSkiffState = SkiffState.Leave;
			}else{
				// Moves the skiff at 5 units per second. It is never sent past the target.
				Skiff.transform.localPosition = Vector3.MoveTowards(Skiff.transform.localPosition, SkiffPoopTarget.localPosition, 5.0f * Time.deltaTime);
				if (Vector3.SqrMagnitude(Skiff.transform.localPosition - SkiffPoopTarget.localPosition) < testingDistance*testingDistance){
					currSkiffState = SkiffState.Attack;
					Skiff.animation.CrossFade("skiff_poppattack");
					// hasPooped stops CheckSkiffTouch from starting another attack until the skiff
					// has left.
					PoopAttack();
					hasPooped = true;
				} 
			}
			break;
		case SkiffState.EnterLeft:
			if (combatState != CombatState.Attack){
				currSkiffState = SkiffState.Leave;
			}else{
				skiffPanelLeft.transform.localPosition = Vector3.Lerp(	skiffPanelLeft.transform.localPosition, 
			                                          				skiffPanelLeftLocation,
			                                          				15 * Time.deltaTime);
				// Holds the skiff at the on-screen point while its button panel slides in.
				Skiff.transform.localPosition = SkiffOnScreenTargetLeft.localPosition;
				if (skiffIdleTimer <= 0){
					skiffIdleTimer = 0.5f; //timetowaitbeforeattacking
					currSkiffState = SkiffState.Leave;
				}
			}
			break;
		case SkiffState.EnterRight:
			if (combatState != CombatState.Attack){
				currSkiffState = SkiffState.Leave;
			}else{
				skiffPanelRight.transform.localPosition = Vector3.Lerp(	skiffPanelRight.transform.localPosition, 
				                                                       	skiffPanelRightLocation,
				                                                       	15 * Time.deltaTime);
				Skiff.transform.localPosition = SkiffOnScreenTargetRight.localPosition;
				if (skiffIdleTimer <= 0){
					skiffIdleTimer = 0.5f; //timetowaitbeforeattacking
					currSkiffState = SkiffState.Leave;
				}
			}
			break;
		case SkiffState.Leave:
			LerpBackSkiff();
			//SEt Temporary Exit Target
			if(fromLeft == false){
				SkiffExitTarget = SkiffOnScreenTargetLeft.localPosition;
			}else{
				SkiffExitTarget = SkiffOnScreenTargetRight.localPosition;
			}
			Skiff.transform.localPosition = Vector3.MoveTowards(Skiff.transform.localPosition, SkiffExitTarget, 5.0f * Time.deltaTime);
			if (Vector3.SqrMagnitude(Skiff.transform.localPosition - SkiffExitTarget) < testingDistance*testingDistance){
				Skiff.animation.CrossFade("skiff_hover");
				currSkiffState = SkiffState.Idle;
				// Back in Idle, the skiff can attack again. If combat is still in Attack, the next
				// frame brings it back in.
				hasPooped = false;
			}
			break;
		}
	}

	/// <summary>
	/// Drops an effect above the enemy, schedules the splat, and takes a tenth of the enemy's
	/// maximum health.
	/// </summary>
	private void PoopAttack(){
		Instantiate(SkiffPoopDrops, new Vector3(spawnedEnemy.transform.position.x, 1, spawnedEnemy.transform.position.z), Quaternion.identity);
		Invoke("Splat", 0.5f);
		// Damage is enemyHealth / 10 rounded to an integer: 100 gives 10, and 37 gives 4.
		currEnemyHealth -= Mathf.RoundToInt(enemyHealth/10.0f);
	}
	/// <summary>
	/// Placed at the poop target's X with fixed Y and Z of 0.5.
	/// </summary>
	private void Splat(){
		Instantiate(SkiffPoopSplat, 
					new Vector3(SkiffPoopTarget.position.x, 0.5f, 0.5f), 
					Quaternion.identity);
		sm.PlaySound(SoundManager.CombatSounds.Splat);
	}

	/// <summary>
	/// Toxic Explosion
	/// </summary>
	public void ToxicHit(){
		// A bomb hit costs toxicBombDamage, resets the streak, and plays hit animations. The Anim
		// flags let the check methods bring both heroes back to idle.
		currPlayerHealth -= toxicBombDamage;
		awaitingGusAnim = true;
		awaitingNicoAnim = true;
		awaitingNicoAttack = false;
		awaitingGusAttack = false;
		streakNum = 0;
		sm.PlaySound(SoundManager.CombatSounds.Explosion);
		Gus.animation.CrossFade("gus_hit");
		Nico.animation.CrossFade("nico_hit");
		GusWeapon.animation.Play("wpn_glove_idle");
	}

	/// <summary>
	/// Got hit by a trash bag in defense mode
	/// </summary>
	public void TrashBagHit(){
		// The cost is twice trashBagDamage, so the default of 10 takes 20 health per bag.
		streakNum = 0;
		currPlayerHealth -= (trashBagDamage * 2);
		sm.PlaySound(SoundManager.CombatSounds.Splat);
	}

	/// <summary>
	/// Destroys some trash
	/// </summary>
	public void TrashDestroy(){
		// rand above 50 (51 to 99) tries Gus first, and 0 to 50 tries Nico first. It falls back to
		// the other hero if the first is busy, and if both are busy, neither attacks.
		int rand = Random.Range(0,100);
		sm.PlaySound(SoundManager.CombatSounds.TrashHit);
		if (streakNum > highestStreak){
			highestStreak = streakNum;
		}
		if (rand > 50){
			if(awaitingGusAttack == false && awaitingGusAnim == false){
				GusAttack();
			}else if (awaitingNicoAttack == false && awaitingNicoAnim == false){
				NicoAttack();
			}
		}else{
			if(awaitingNicoAttack == false && awaitingNicoAnim == false){
				NicoAttack();
			}else if (awaitingGusAttack == false && awaitingGusAnim == false){
				GusAttack();
			}
		}
	}

	/// <summary>
	/// Its flag is cleared by CheckAnimationStatesNico when the animation ends.
	/// </summary>
	private void NicoAttack(){
		Nico.animation.CrossFade("nico_quickatk");
		Instantiate(NicoGunFireFX, NicoWeaponFXTransform.position, Quaternion.identity);
		awaitingNicoAttack = true;
	}
	private void GusAttack(){
		Gus.animation.CrossFade("gus_quickatk");	
		GusWeapon.animation.CrossFade("wpn_glove_ready");
		awaitingGusAttack = true;
	}
	
	/// <summary>
	/// Callback for Message Box
	/// </summary>
	public void OkayMessageRecieved(){
		// Callback from the end-of-combat message. It clears every pending animation flag and
		// switches to End, which tears the fight down.
		awaitingEnemyFidget = false;
		awaitingGusAttack = false;
		awaitingNicoAttack = false;
		awaitingNicoAnim = false;
		awaitingGusAnim = false;

		CombatPanelManager.Dismiss();
		((MusicManager)mm).SendMessage("SetMusic", "bg");
		combatState = CombatState.End;
	}
	/// <summary>
	/// Sets KO animations and the defeat screen, cancels pending wave spawns, and moves to Leave,
	/// where the defeated heroes stay put.
	/// </summary>
	private void Defeated(){
		isDead = true;
		Gus.animation.CrossFade("gus_KO");
		Nico.animation.CrossFade("nico_KO");
		WinLossText.Text = "Try Again";
		EndOfScreenInfo.Text = "You were defeated by " + spawnedEnemy.GetComponent<EnemyInformation>().EnemyDisplayName;
		EndOfScreenStreak.Text = highestStreak.ToString("##");
		multiplier.Text = "0.00s";
		EndOfScreenTimeBonus.Text = "00s";
		CombatPanelManager.BringIn(endOfCombatPanel);
		CancelInvoke();
		combatState = CombatState.Leave;
	}
	
	/// <summary>
	/// Victory!
	/// </summary>
	private void Victory(){
		// Moves the heroes to their victory anchors. Leave then eases them toward those anchors.
		isDead = false;
		Nico.transform.parent = NicoVictoryPt;
		Gus.transform.parent = GusVictoryPt;
		Gus.animation.CrossFade("gus_win");
		Nico.animation.CrossFade("nico_win");
		GusWeapon.animation.Play("wpn_glove_idle");
		spawnedEnemy.animation.Play(enemyName + "_KO");
		sm.PlaySound(SoundManager.GusSounds.Victory);
		sm.PlaySound(SoundManager.NicoSounds.Victory);
		((MusicManager)mm).SendMessage("SetMusic", "battlesuccess");

		if (isFilth){
			spawnedMama.animation.Play("mama_KO");
			spawnedBaby1.animation.Play("baby1_KO");
			spawnedBaby2.animation.Play("baby2_KO");
		}

		awaitingEnemyAnim = false;
		awaitingEnemyFidget = false;
		spawnedTrash.Clear();
		spawnedTrash.TrimExcess();
		WinLossText.Text = "SUCCESS";
		EndOfScreenInfo.Text = "Speed Boost Acquired!";
		EndOfScreenStreak.Text = highestStreak.ToString("##");
		// Each streak point is worth 0.5 seconds: a best streak of 7 shows "3.5s" and takes 3.5
		// seconds off the level timer.
		EndOfScreenTimeBonus.Text = ((float)highestStreak*0.5f).ToString("##.##") + "s";
		multiplier.Text = "0.50s";
		// The "##" format prints nothing for zero, so a zero streak gets explicit text.
		if (highestStreak == 0){
			EndOfScreenTimeBonus.Text = "0s";
			EndOfScreenStreak.Text = "0";
		}
		CombatPanelManager.BringIn(endOfCombatPanel);
		
		TrashersGameManager.currentLevelTimer = TrashersGameManager.currentLevelTimer - (highestStreak * 0.5f);
		CancelInvoke();
		Invoke("SpawnExplosion", 0.5f);
		combatState = CombatState.Leave;
	}

	/// <summary>
	/// While the game manager is paused this does nothing. Each new touch or left click raycasts,
	/// and every hit object on the Trash layer is swiped and adds one to the streak.
	/// </summary>
	private void CheckForTapInput(){
		if (TrashersGameManager.Instance.isGameState(TrashersGameManager.GameState.Paused)){
			return;
		}
		switch(Application.platform){
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
				foreach(Touch touch in Input.touches){
					if(touch.phase == TouchPhase.Began){
						Vector3 touchPoint = new Vector3(touch.position.x, touch.position.y, 0);
						Ray ray = combatCamera.camera.ScreenPointToRay(touchPoint);
						RaycastHit[] hits = Physics.RaycastAll( ray );
						foreach (RaycastHit hit in hits){
							// Only objects parented directly to this transform count, which are
							// the ones spawned by SpawnTrash and SpawnBomb.
							if(hit.transform.parent != transform){
								continue;
							}
							if (hit.transform.gameObject.layer == (int)CollisionLayer.Trash){
								SwipeableObject sObj = hit.transform.gameObject.GetComponent<SwipeableObject>();
								sObj.Swiped(1);
								streakNum++;
								if (streakNum > highestStreak){
									highestStreak = streakNum;
								}
							}
						}
					}
				}
				break;
			default:
				if (Input.GetMouseButtonDown(0)){
					Ray ray = combatCamera.camera.ScreenPointToRay(Input.mousePosition);
					RaycastHit[] hits = Physics.RaycastAll( ray );
					foreach (RaycastHit hit in hits){
						if(hit.transform.parent != transform){
							continue;
						}
						if (hit.transform.gameObject.layer == (int)CollisionLayer.Trash){
							SwipeableObject sObj = hit.transform.gameObject.GetComponent<SwipeableObject>();
							sObj.Swiped(1);
							streakNum++;
							if (streakNum > highestStreak){
								highestStreak = streakNum;
							}
						}
					}
				}
				break;
			}
	}
	#endregion
}
