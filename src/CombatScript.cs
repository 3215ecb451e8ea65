/*
 * Runs a turn-based fight between two heroes and one to three enemies as a per-frame state
 * machine. setupCombat spawns everyone at named points under the combat_camera child and starts in
 * VillianIntro. Update advances the current state, and callbacks such as GusIntroFinished, the
 * *DamageThisFrame methods and the *AttackFinished methods move it on. Each round runs Gus, then
 * Nico, then each enemy in list order. A hero turn goes through choosing an attack, picking a
 * target, walking to an attack point, applying damage on the signalled frame and walking back. The
 * fields activeEnemy, damage_this_turn and doDamageThisFrame carry a roll from the moment it is
 * made to the frame it lands. checkCombatFinished switches to victory or defeat, and
 * MessagePanelAccept ends the fight through combatFinished.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatScript : MonoBehaviour {
	
	/// <summary>
	/// Steps of the turn cycle. Update runs the case for the current value each frame, while the
	/// button handlers and animation callbacks set the next value.
	/// </summary>
	enum CombatState {
		VillianIntro,
		HeroIntro,
		SelectAttackGus,
		SelectAttackNico,
		SelectTargetGus,
		SelectTargetNico,
		GetSetGus,
		GusSkiffAttack,
		GetSetNico,
		NicoSkiffAttack,
		GetSetTeamUp,
		DoDamageTeamUp,
		DoDamageGus,
		DoDamageNico,
		GetUnsetGus,
		GetUnsetNico,
		GetUnsetTeamUp,
		EnemyGetSet,
		EnemyDoDamage,
		EnemyGetUnset,
		CombatVictory,
		CombatAwardUpgrade,
		CombatUpgradeComplete,
		CombatDefeat
	};
	public Transform[] spawnOffsets;
	public Camera cam;
	/// <summary>
	/// World units per second that heroes and enemies move along x and z when walking to or from an
	/// attack point. For example, at 2.0 and a frame time of 0.02 s, each axis moves at most 0.04
	/// per frame.
	/// </summary>
	public float setUnsetSpeed = 2.0f;
	/// <summary>
	/// Value teamup_attack_charge must reach before TEAM-UP is offered. For example, with 2 the
	/// team-up is ready after two rounds in which Nico confirmed a target.
	/// </summary>
	public int teamUpAttackCharge = 2;
	/// <summary>
	/// Value each hero's own skiff charge must reach before attack three is offered. The charge
	/// grows by one per confirmed target selection of that hero.
	/// </summary>
	public int skiffAttackCharge = 4;
	/// <summary>
	/// Live enemy instances. EnemyKOFinished removes KO'd ones, and an empty list is what
	/// checkCombatFinished treats as victory.
	/// </summary>
	List<GameObject> enemyList;

	public GameObject gusPrefab;
	public GameObject gusGlovePrefab;
	public GameObject gusHammerPrefab;
	public GameObject gusBullhornPrefab;
	public GameObject nicoPrefab;
	public GameObject nicoRecyclerPrefab;
	public GameObject nicoZookaPrefab;
	public GameObject skiffPrefab;
	public GameObject DamageTextPrefab;
	
	/// <summary>
	/// Height added above a target's position where the floating damage text is spawned.
	/// </summary>
	public float DamageYoffset;
	
	public GUIStyle TrashersFont;
	public GUIStyle AttackButtonFont;
	
	private GameObject        gusObject;
	private HeroScript        gusScript;
	private GameObject        gusGloveWeapon;
	private GameObject        gusHammerWeapon;
	private GameObject        gusBullhornWeapon;
	
	private GameObject        nicoObject;
	private HeroScript        nicoScript;
	private GameObject        nicoRecyclerWeapon;
	private GameObject        nicoZookaWeapon;
	
	private GameObject        skiffObject;
	/// <summary>
	/// Enemy hit by the current hero attack, or the enemy whose turn is running during the enemy
	/// phase.
	/// </summary>
	private EnemyScript		  activeEnemy;
	/// <summary>
	/// Index into enemyList of the enemy taking its turn. It is reset to 0 before each enemy phase,
	/// and the phase ends when it reaches the list count.
	/// </summary>
	private int 		      currentEnemy;
	private CombatState       combatState;
	/// <summary>
	/// Set by the *DamageThisFrame callbacks on an attack's impact frame. Each damage state applies
	/// its damage once and clears the flag. Entering a damage state also clears it, so a stale
	/// signal cannot land early.
	/// </summary>
	private bool			  doDamageThisFrame;
	/// <summary>
	/// Child transform whose pt_* children mark every spawn and attack position used here.
	/// </summary>
	private Transform         combatCameraSystem;
	
	/// <summary>
	/// Cached hero transforms, set in setupCombat. The Update movement code reads and writes
	/// through them.
	/// </summary>
	private Transform         NicoTrans = null;
	private Transform         GusTrans = null;
	
	/// <summary>
	/// Scratch copies of the hero positions. Each frame reads them from the transform, steps x and
	/// z, and writes them back, leaving y untouched.
	/// </summary>
	private Vector3           GusPos;
	private Vector3           NicoPos;
	
	public UIPanelManager messageBar;
	public SpriteText     messageBarText;
	
	public UIPanelManager healthBars;
	public UIProgressBar  gusHealthBar;
	public UIProgressBar  nicoHealthBar;
	public UIProgressBar  enemy1HealthBar;
	public SpriteText     enemy1Name;
	public UIProgressBar  enemy2HealthBar;
	public SpriteText     enemy2Name;
	public UIProgressBar  enemy3HealthBar;
	public SpriteText     enemy3Name;
	
	public UIPanelManager victoryScreen;
	public SpriteText     victoryTitle;
	public SpriteText     victoryBody;
	
	/// <summary>
	/// Update does nothing until setupCombat sets this, and stops again once combatFinished clears
	/// it.
	/// </summary>
	private bool combat_active;
	/// <summary>
	/// Makes the victory animations and panel dismissal in checkCombatFinished run only once per
	/// fight.
	/// </summary>
	private bool victory_animations_playing;
	/// <summary>
	/// XP summed from the enemies EnemyKOFinished removes. It is shown on the victory screen and
	/// then reset to 0.
	/// </summary>
	private int  xprewards;
	/// <summary>
	/// Copied from setupCombat. When true, accepting the victory screen first shows the upgrade
	/// page.
	/// </summary>
	private bool RewardAfterCombat;
	
	/// <summary>
	/// Charge counters compared against teamUpAttackCharge and skiffAttackCharge. The team-up
	/// counter is shared by both heroes, and each hero has a separate skiff counter.
	/// </summary>
	private int teamup_attack_charge;
	private int gus_attack3_charge;
	private int nico_attack3_charge;
	/// <summary>
	/// Records which hero launched the team-up. GetUnsetTeamUp uses it to hand the turn to Nico if
	/// Gus launched it, or to the enemies if Nico did.
	/// </summary>
	private bool gus_selected_teamup;
	
	public UIPanelManager attackButton1;
	public SpriteText  attack1Text;
	public UIPanelManager attackButton2;
	public UIButton    attack2ReadyTitle;
	public UIButton    attack2ChargingTitle;
	public UIProgressBar attack2ProgressBar;
	public SpriteText  attack2Text;
	public UIPanelManager attackButton3;
	public UIButton    attack3ReadyTitle;
	public UIButton    attack3ChargingTitle;
	public UIProgressBar attack3ProgressBar;
	public SpriteText  attack3Text;
	
	/// <summary>
	/// Attack number (1 to 3) each hero picked from the buttons. The SelectTarget states branch on
	/// it.
	/// </summary>
	private int  gus_attack_selected;
	private int  nico_attack_selected;
	/// <summary>
	/// Damage rolled when an attacker reaches position and applied later on the damage frame. In a
	/// team-up it holds Gus's share and is set to -1 once applied, while add_damage_this_turn holds
	/// Nico's share.
	/// </summary>
	private float damage_this_turn;
	private float add_damage_this_turn;
	
	/// <summary>
	/// True once a target has been clicked or auto-picked. The SelectTarget states wait for it
	/// before moving on.
	/// </summary>
	private bool enemySelected;
	/// <summary>
	/// False while the current enemy still has to pick a hero, true while it walks to that hero.
	/// </summary>
	private bool enemyAttacking;
	/// <summary>
	/// Where the current enemy walks: a hero's attack point on the way in, its own spawn point on
	/// the way back.
	/// </summary>
	private Transform enemyTargetPoint;
	/// <summary>
	/// Which hero the current enemy attack lands on: Gus when true, Nico when false.
	/// </summary>
	private bool attackedGus;
	
	private SoundManager sm;
	
	// Use this for initialization
	void Start () {
		// Only empty state is prepared here. Heroes and enemies are created in setupCombat, and
		// Update stays idle until then.
		enemyList = new List<GameObject>();
		combat_active = false;
		victory_animations_playing = false;
		doDamageThisFrame = false;
		
		// Every spawn and attack point is looked up under this child, so it must exist before
		// setupCombat or OnDrawGizmos run.
		combatCameraSystem = transform.FindChild("combat_camera");
		
		gus_selected_teamup = false;
		
		// The sound manager is found by tag once. Update calls it every frame during combat, so
		// the tagged object must carry a SoundManager.
		sm = GameObject.FindWithTag("SoundMgr").GetComponent("SoundManager") as SoundManager;			
	}
	
	/// <summary>
	/// Restarts this object's own AudioSource clip, if one is assigned. It is called each time
	/// damage is applied.
	/// </summary>
	void PlaySoundOnce(){
		
		if(audio.clip){
			audio.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(combat_active){
			
			// stop the truck move / idle sounds if they're still playing
			// remove this if we dont want the combat music to stop the truck
			if(sm.ClipIsPlaying(SoundManager.TruckSounds.Move)){
				sm.StopPlaying(SoundManager.TruckSounds.Move);
			}
			if(sm.ClipIsPlaying(SoundManager.TruckSounds.Idle)){
				sm.StopPlaying(SoundManager.TruckSounds.Idle);
			}
			
			// Health fraction for the bar, clamped so a negative health shows an empty bar. For
			// example, -5 of 100 gives -0.05, which becomes 0.
			float gus_hp_percent = gusScript.getHealth() / gusScript.getMaxHealth();
			if(gus_hp_percent < 0.0f) gus_hp_percent = 0.0f;
			gusHealthBar.Value = gus_hp_percent;
			
			float nico_hp_percent = nicoScript.getHealth() / nicoScript.getMaxHealth();
			if(nico_hp_percent < 0.0f) nico_hp_percent = 0.0f;
			nicoHealthBar.Value = nico_hp_percent;
			
			// Refreshes every remaining enemy's bar and name each frame. An enemy only appears
			// here while it is still in enemyList.
			for(int e = 0; e < enemyList.Count; e++){
					
				EnemyScript ath = (EnemyScript)enemyList[e].gameObject.GetComponent(typeof(EnemyScript));
					
				float ath_hp_percent = ath.getHealth() / ath.getMaxHealth();
					
				if(ath_hp_percent < 0.0f) ath_hp_percent = 0.0f;
					
				// Bars and names are tied to spawn slots 1 to 3, so removing a KO'd enemy from the
				// list leaves the others on their own bars.
				switch(ath.spawnLocation - 1){
					case 0:
						enemy1HealthBar.Value = ath_hp_percent;
						enemy1Name.Text       = ath.enemy_name;
						break;
					case 1:
						enemy2HealthBar.Value = ath_hp_percent;
						enemy2Name.Text       = ath.enemy_name;
						break;
					case 2:
						enemy3HealthBar.Value = ath_hp_percent;
						enemy3Name.Text       = ath.enemy_name;
						break;
				}			
			}
			
			// Only one state's case runs per frame. States without a case here, such as the
			// upgrade states, just wait for MessagePanelAccept.
			switch(combatState){
				// Waits for GusIntroFinished, which opens Gus's first choice.
				case CombatState.VillianIntro:
					break; // Animations playing.
					
				// The buttons call AttackOneSelected and the like to leave this state. Each frame
				// it checks whether Gus died or the fight ended while the menu was open.
				case CombatState.SelectAttackGus:
				// Check Gus still alive.
					if(gusScript.isDead()){
					// Gus dead, skip his turn.
						SetCombatStateNicoSelectAttack();
						break;
					}else{
					
					// Gus still alive, finished 
					// animations, present UI for
					// choosing attack.
						checkCombatFinished();
					}
					break;
				// Gus walks to the attack point matching the target's spawn slot. Slot 1 uses
				// pt_atk_v1, slot 2 uses pt_atk_v3 and slot 3 uses pt_atk_v2, and any other slot
				// keeps the pt_atk_v1 default set first.
				case CombatState.GetSetGus:
					GusPos = GusTrans.position;
					Transform teleport_point = combatCameraSystem.FindChild("pt_atk_v1");
					Vector3 TeleportPosition = teleport_point.position;
					switch(activeEnemy.spawnLocation){
						case 1:
							teleport_point = combatCameraSystem.FindChild("pt_atk_v1");
							TeleportPosition = teleport_point.position;
						break;
						case 2:
							teleport_point = combatCameraSystem.FindChild("pt_atk_v3");
							TeleportPosition = teleport_point.position;
						break;
						case 3:
							teleport_point = combatCameraSystem.FindChild("pt_atk_v2");
							TeleportPosition = teleport_point.position;
						break;
					}
					Vector3 gus_direction = TeleportPosition - GusPos;
					// On arrival within 0.03 units the damage is rolled, and the enemy's KO or hit
					// reaction is chosen from that roll. The damage itself lands later in
					// DoDamageGus, when GusDamageThisFrame is called.
					if(gus_direction.magnitude < 0.03f)
					{
						doDamageThisFrame = false;
						damage_this_turn = gusScript.rollAttack1();
						combatState = CombatState.DoDamageGus;
						gusObject.SendMessage("PlayAtk1Animation",this);
						gusGloveWeapon.SendMessage("PlayAtk1Animation",this);						
						
						sm.PlaySound(SoundManager.GusSounds.AttackOne, false);
						
						if(activeEnemy.willKO(damage_this_turn))
						{
							activeEnemy.gameObject.SendMessage("PlayKOAnimation",this);
						}else{
							activeEnemy.gameObject.SendMessage("PlayHitAnimation",this);
						}
						}else
					{
						// MoveTowards never overshoots, so Gus reaches the exact x and z of the
						// point and the 0.03 check passes on the following frame.
						GusPos.x = Mathf.MoveTowards(GusPos.x,TeleportPosition.x,Time.deltaTime*setUnsetSpeed);
						GusPos.z = Mathf.MoveTowards(GusPos.z,TeleportPosition.z,Time.deltaTime*setUnsetSpeed);
						gusObject.transform.position = GusPos;
					}
					break;
				// Gus walks back to pt_spawn_gus. Once he is within 0.05 units he goes idle and
				// the turn passes to Nico.
				case CombatState.GetUnsetGus:
					GusPos = GusTrans.position;
					Transform spawn_point = combatCameraSystem.FindChild("pt_spawn_gus");
					Vector3 SpawnPosition = spawn_point.position;
					Vector3 gus_direction_ = SpawnPosition - GusPos;
					if(gus_direction_.magnitude < 0.05f)
					{
						doDamageThisFrame = false;
						SetCombatStateNicoSelectAttack();
						gusObject.SendMessage("PlayIdleAnimation",this);
					}else{
						GusPos.x = Mathf.MoveTowards(GusPos.x,SpawnPosition.x,Time.deltaTime*setUnsetSpeed);
						GusPos.z = Mathf.MoveTowards(GusPos.z,SpawnPosition.z,Time.deltaTime*setUnsetSpeed);
						GusTrans.position = GusPos;
					}
					break;
				// Waits for a left click on an object tagged Enemy. Picking a target spends the
				// team-up or skiff charge for attacks 2 and 3.
				case CombatState.SelectTargetGus:
					if(!enemySelected)
					{
						if(Input.GetKeyDown("mouse 0")){
			
							Ray ray = cam.ScreenPointToRay(Input.mousePosition);
							RaycastHit hit; 
       						// Only the nearest collider the ray hits counts. Clicks that land on
       						// anything not tagged Enemy leave the state waiting.
       						if(Physics.Raycast(ray,out hit) && (hit.transform.gameObject.tag == "Enemy")){
					
								activeEnemy = (EnemyScript)hit.transform.gameObject.GetComponent(typeof(EnemyScript));
								enemySelected = true;
							
								switch(gus_attack_selected)
								{
								case 2:
								teamup_attack_charge = 0;
								break;
								case 3:
								gus_attack3_charge = 0;
								break;
								}
							}
						}
					}else{
						// Runs on the first frame that enemySelected is true, whether the target
						// came from a click or was auto-picked. It switches state at once, so it
						// runs once per selection.
						switch(gus_attack_selected)
						{
						case 1: // Gus selected diaper attack.
							combatState = CombatState.GetSetGus;
							messageBar.Dismiss();
							break;
						case 2: // Gus selected team-up.
							gus_selected_teamup = true;
							combatState = CombatState.GetSetTeamUp;
							messageBar.Dismiss();
							StartTeamUpAttack();
							break;
						case 3: // Gus selected skiff attack.
							combatState = CombatState.GetSetGus;
							break;
						}
						// Gus's skiff charge grows by one per confirmed selection, capped at
						// skiffAttackCharge. For example, with 4 it goes 0, 1, 2, 3, 4 and then
						// stays at 4.
						if(gus_attack3_charge < skiffAttackCharge)
						{
							gus_attack3_charge++;
						}
					}
					
		
					
					
					
					// Checked every frame, so the fight can end while the player is still picking
					// a target.
					checkCombatFinished();
					break;
				// Each GusSkiffDamageThisFrame signal rolls attack three once and applies that
				// roll to every enemy. The turn ends only when GusSkiffAttackFinished is called.
				case CombatState.GusSkiffAttack:
					if(doDamageThisFrame)
					{
						doDamageThisFrame = false;
						damage_this_turn = gusScript.rollAttack3();
						SkiffHitAllEnemys();
								
						PlaySoundOnce();
					}
					break;
				// Applies the roll made in GetSetGus to the chosen enemy. The text shows the
				// rounded negation, so a roll of 12.6 displays -13. GusAttackFinished then starts
				// the walk back.
				case CombatState.DoDamageGus:
					if(doDamageThisFrame)
					{
					doDamageThisFrame = false;
				
					activeEnemy.damage(damage_this_turn);
				
					Vector3 SiteLocation = activeEnemy.transform.position;
					SiteLocation.y += DamageYoffset;
					GameObject DamageText = (GameObject)Instantiate(DamageTextPrefab,SiteLocation,Quaternion.Euler(Vector3.zero));
					CombatDamageText DamageScript = (CombatDamageText)DamageText.GetComponent(typeof(CombatDamageText));
					DamageScript.damageText = Mathf.RoundToInt(-damage_this_turn).ToString();
					
					PlaySoundOnce();
					}
					break;
				// A dead Nico skips straight to the enemy phase, starting from the first enemy.
				case CombatState.SelectAttackNico:
					if(nicoScript.isDead()){
						currentEnemy = 0;
						enemyAttacking = false;
						combatState = CombatState.EnemyGetSet;
						break;
						}else{
						// Nico still alive, finished 
						// animations, present UI for
						// choosing attack.
						checkCombatFinished();
					}
					break;
				// Same click handling as SelectTargetGus. In addition, confirming a target is the
				// only place the shared team-up charge grows, and Nico's skiff charge grows here
				// too.
				case CombatState.SelectTargetNico:
					if(!enemySelected)
					{
						if(Input.GetKeyDown("mouse 0")){
			
							Ray ray = cam.ScreenPointToRay(Input.mousePosition);
							RaycastHit hit; 
       						if(Physics.Raycast(ray,out hit) && (hit.transform.gameObject.tag == "Enemy")){
					
								activeEnemy = (EnemyScript)hit.transform.gameObject.GetComponent(typeof(EnemyScript));
								enemySelected = true;
							
								switch(nico_attack_selected)
								{
								case 2:
								teamup_attack_charge = 0;
								break;
								case 3:
								nico_attack3_charge = 0;
								break; 
								}
							}
						}
					}else{
					
						// Increment Charge Counters.
						if(teamup_attack_charge < teamUpAttackCharge)
						{
							teamup_attack_charge++;
						}
					
						if(nico_attack3_charge < skiffAttackCharge)
						{
							nico_attack3_charge++;
						}
					
						// The enemy phase is prepared here so it starts from the first enemy after
						// Nico's attack, whichever path that attack takes.
						currentEnemy = 0;
						enemyAttacking = false;
						// A team-up launched by Nico clears gus_selected_teamup, so GetUnsetTeamUp
						// hands the turn to the enemies afterwards.
						if(nico_attack_selected == 2){
							messageBar.Dismiss();
							gus_selected_teamup = false;
							combatState = CombatState.GetSetTeamUp;
							StartTeamUpAttack();
						}else{
							messageBar.Dismiss();
							combatState = CombatState.GetSetNico;
						}
					}
					checkCombatFinished();
					break;
				// Mirrors GetSetGus for Nico, using the same slot-to-point mapping and the 0.03
				// arrival distance.
				case CombatState.GetSetNico:
					NicoPos = NicoTrans.position;
					Transform teleport_point_ = combatCameraSystem.FindChild("pt_atk_v1");
					Vector3 TeleportPosition_ = teleport_point_.position;
					switch(activeEnemy.spawnLocation){
						case 1:
							teleport_point_ = combatCameraSystem.FindChild("pt_atk_v1");
							TeleportPosition_ = teleport_point_.position;
						break;
						case 2:
							teleport_point_ = combatCameraSystem.FindChild("pt_atk_v3");
							TeleportPosition_ = teleport_point_.position;
						break;
						case 3:
							teleport_point_ = combatCameraSystem.FindChild("pt_atk_v2");
							TeleportPosition_ = teleport_point_.position;
						break;
					}
					Vector3 direction = TeleportPosition_ - NicoPos;
					if(direction.magnitude < 0.03f)
					{
						doDamageThisFrame = false;
						damage_this_turn = nicoScript.rollAttack1();
						combatState = CombatState.DoDamageNico;
						nicoObject.SendMessage("PlayAtk1Animation",this);
						nicoRecyclerWeapon.SendMessage("PlayAtk1Animation",this);
						
						sm.PlaySound(SoundManager.NicoSounds.AttackOne, false);
						
						if(activeEnemy.willKO(damage_this_turn))
						{
							Debug.Log("Nico KO'd the trasher!");
							activeEnemy.gameObject.SendMessage("PlayKOAnimation",this);
						}else{
							activeEnemy.gameObject.SendMessage("PlayHitAnimation",this);
						}
						}else
					{
						NicoPos.x = Mathf.MoveTowards(NicoPos.x,TeleportPosition_.x,Time.deltaTime*setUnsetSpeed);
						NicoPos.z = Mathf.MoveTowards(NicoPos.z,TeleportPosition_.z,Time.deltaTime*setUnsetSpeed);
						nicoObject.transform.position = NicoPos;
					}
					break;
				// Nico walks back to pt_spawn_nico. On arrival the enemy phase begins at index 0.
				case CombatState.GetUnsetNico:
					Vector3 MPos = nicoObject.transform.position;
					Transform spawn_point_ = combatCameraSystem.FindChild("pt_spawn_nico");
					Vector3 dropOff = spawn_point_.position;
					Vector3 direction_ = dropOff - MPos;
					if(direction_.magnitude < 0.05f)
					{
						doDamageThisFrame = false;
						currentEnemy = 0;
						enemyAttacking = false;
						combatState = CombatState.EnemyGetSet;
						nicoObject.SendMessage("PlayIdleAnimation",this);
					}else{
						MPos.x = Mathf.MoveTowards(MPos.x,dropOff.x,Time.deltaTime*setUnsetSpeed);
						MPos.z = Mathf.MoveTowards(MPos.z,dropOff.z,Time.deltaTime*setUnsetSpeed);
						nicoObject.transform.position = MPos;
					}
					break;
				// Mirrors GusSkiffAttack with Nico's attack three roll. NicoSkiffAttackFinished
				// ends the turn.
				case CombatState.NicoSkiffAttack:
					if(doDamageThisFrame)
					{
						doDamageThisFrame = false;
						
						damage_this_turn = nicoScript.rollAttack3();
						SkiffHitAllEnemys();
						
						PlaySoundOnce();
					}
					break;
				// Mirrors DoDamageGus with the roll made in GetSetNico. NicoAttackFinished then
				// starts the walk back.
				case CombatState.DoDamageNico:
					if(doDamageThisFrame)
					{
					doDamageThisFrame = false;
				
					activeEnemy.damage(damage_this_turn);
				
					Vector3 SiteLocation = activeEnemy.transform.position;
					SiteLocation.y += DamageYoffset;
					GameObject DamageText = (GameObject)Instantiate(DamageTextPrefab,SiteLocation,Quaternion.Euler(Vector3.zero));
					CombatDamageText DamageScript = (CombatDamageText)DamageText.GetComponent(typeof(CombatDamageText));
					DamageScript.damageText = Mathf.RoundToInt(-damage_this_turn).ToString();
					
					PlaySoundOnce();
					}
					break;
				// Both heroes walk to the same attack point. Each one stops once within 0.03
				// units, and the attack starts only when both are there.
				case CombatState.GetSetTeamUp:
					NicoPos = NicoTrans.position;
					GusPos = GusTrans.position;
					
					// Starts as null and the world origin, so a slot outside 1 to 3 walks both
					// heroes toward the origin.
					Transform teleport_point__ = null;
					Vector3 TeleportPosition__ = Vector3.zero;
					switch(activeEnemy.spawnLocation){
						case 1:
							teleport_point__ = combatCameraSystem.FindChild("pt_atk_v1");
							TeleportPosition__ = teleport_point__.position;
						break;
						case 2:
							teleport_point__ = combatCameraSystem.FindChild("pt_atk_v3");
							TeleportPosition__ = teleport_point__.position;
						break;
						case 3:
							teleport_point__ = combatCameraSystem.FindChild("pt_atk_v2");
							TeleportPosition__ = teleport_point__.position;
						break;
					}
			
					Vector3 n_direction = TeleportPosition__ - NicoPos;
					Vector3 g_direction = TeleportPosition__ - GusPos;
					bool reached = false;
					if(n_direction.magnitude < 0.03f && g_direction.magnitude < 0.03f)
					{
						reached = true;
					}else{
						
						if(n_direction.magnitude > 0.03f){
							NicoPos.x = Mathf.MoveTowards(NicoPos.x,TeleportPosition__.x,Time.deltaTime*setUnsetSpeed);
							NicoPos.z = Mathf.MoveTowards(NicoPos.z,TeleportPosition__.z,Time.deltaTime*setUnsetSpeed);
							NicoTrans.position = NicoPos;
						}
					
						if(g_direction.magnitude > 0.03f){
							GusPos.x = Mathf.MoveTowards(GusPos.x,TeleportPosition__.x,Time.deltaTime*setUnsetSpeed);
							GusPos.z = Mathf.MoveTowards(GusPos.z,TeleportPosition__.z,Time.deltaTime*setUnsetSpeed);
							GusTrans.position = GusPos;
						}
					}
			
					if(reached)
					{
						// Both heroes roll attack two, and the KO check uses their sum. For
						// example, 10 + 15 tests whether 25 damage will KO the target.
						doDamageThisFrame = false;
						damage_this_turn = gusScript.rollAttack2();
						add_damage_this_turn = nicoScript.rollAttack2();
						Debug.Log(("TeamGetSet - Target Reached - Playing Team Attack Animation"));
						combatState = CombatState.DoDamageTeamUp;
						gusObject.SendMessage("PlayTeamUpAnimation",this);
						nicoObject.SendMessage("PlayTeamUpAnimation",this);
						
						sm.PlaySound(SoundManager.GusSounds.AttackTwo, false);
						sm.PlaySound(SoundManager.NicoSounds.AttackTwo, false);
						
						if(activeEnemy.willKO(damage_this_turn+add_damage_this_turn))
						{
							Debug.Log("TeamUp Attack KO'd the trasher!");
							// The enemy reaction is played on a fixed 2.35 s timer rather than on
							// an animation callback. It targets whatever activeEnemy is when the
							// timer fires.
							Invoke("PlayDelayedKOAnimation", 2.35f);
						}else{
							Invoke("PlayDelayedHitReaction", 2.35f);
						}
						}
					break;
				// Each hero walks back to his own spawn point. When both are within 0.05 units,
				// the turn passes according to gus_selected_teamup and the normal weapons return.
				case CombatState.GetUnsetTeamUp:
					NicoPos = NicoTrans.position;
					GusPos = GusTrans.position;
				
					Transform nico_spawn_point = combatCameraSystem.FindChild("pt_spawn_nico");
					Vector3 nico_drop = nico_spawn_point.position;
				
					Transform gus_spawn_point = combatCameraSystem.FindChild("pt_spawn_gus");
					Vector3 gus_drop = gus_spawn_point.position;
			
					bool finished = false;
			
					// These vectors point from the drop point to the hero, which is the reverse of
					// the other states. Only their lengths are used, so the direction does not
					// matter.
					Vector3 n_direction_ = NicoPos - nico_drop;
					Vector3 g_direction_ = GusPos - gus_drop;
			
					if(n_direction_.magnitude < 0.05f && g_direction_.magnitude < 0.05f)
					{
				
						finished = true;
					}
			
					if(!finished)
					{
			
						if(n_direction_.magnitude > 0.05f){
							NicoPos.x = Mathf.MoveTowards(NicoPos.x,nico_drop.x,Time.deltaTime*setUnsetSpeed);
							NicoPos.z = Mathf.MoveTowards(NicoPos.z,nico_drop.z,Time.deltaTime*setUnsetSpeed);
							nicoObject.transform.position = NicoPos;
						}
					
						if(g_direction_.magnitude > 0.05f){
							GusPos.x = Mathf.MoveTowards(GusPos.x,gus_drop.x,Time.deltaTime*setUnsetSpeed);
							GusPos.z = Mathf.MoveTowards(GusPos.z,gus_drop.z,Time.deltaTime*setUnsetSpeed);
							gusObject.transform.position = GusPos;
						}
					}else{
						doDamageThisFrame = false;
						currentEnemy = 0;
						enemyAttacking = false;
						if(gus_selected_teamup)
						{
							SetCombatStateNicoSelectAttack();
						}else{
							combatState = CombatState.EnemyGetSet;
						}
						TeamAttackUnsetFinished();
					}
					break;
				// A team-up expects two damage signals. The first applies Gus's share while
				// damage_this_turn is not negative and then marks it -1. The second applies Nico's
				// share. For example, rolls of 10 and 15 show -10 and then -15.
				case CombatState.DoDamageTeamUp:
					if(doDamageThisFrame)
					{
						if(damage_this_turn < 0.0f){
			
							doDamageThisFrame = false;
				
							activeEnemy.damage(add_damage_this_turn);
							Vector3 SiteLocation_ = activeEnemy.transform.position;
							SiteLocation_.y += DamageYoffset;
							GameObject DamageText_ = (GameObject)Instantiate(DamageTextPrefab,SiteLocation_,Quaternion.Euler(Vector3.zero));
							CombatDamageText DamageScript_ = (CombatDamageText)DamageText_.GetComponent(typeof(CombatDamageText));
							DamageScript_.damageText = Mathf.RoundToInt(-add_damage_this_turn).ToString();
							
							PlaySoundOnce();
				
						}else{
				
							doDamageThisFrame = false;
				
							activeEnemy.damage(damage_this_turn);
							Vector3 SiteLocation_ = activeEnemy.transform.position;
							SiteLocation_.y += DamageYoffset;
							GameObject DamageText_ = (GameObject)Instantiate(DamageTextPrefab,SiteLocation_,Quaternion.Euler(Vector3.zero));
							CombatDamageText DamageScript_ = (CombatDamageText)DamageText_.GetComponent(typeof(CombatDamageText));
							DamageScript_.damageText = Mathf.RoundToInt(-damage_this_turn).ToString();
							
							PlaySoundOnce();
				
							// Set It So damage_this_turn is no longer used.
							damage_this_turn = -1.0f;
						}
					}
					break;
				// Walks enemyList by currentEnemy, skipping one dead enemy per frame. A live enemy
				// first picks a hero and then walks to that hero's attack point on the following
				// frames. Past the end of the list, a new round starts with Gus.
				case CombatState.EnemyGetSet:
					if(currentEnemy < enemyList.Count){
						activeEnemy = (EnemyScript)enemyList[currentEnemy].GetComponent(typeof(EnemyScript));
						// If the current enemy is dead skip to the next.
						if(activeEnemy.isDead()){
							currentEnemy++;
							break;
							}
						// If we're not attacking now.
						if(!enemyAttacking){
							// If both heroes are alive we could target either.
							if(!gusScript.isDead() && !nicoScript.isDead()){
								// randomly pick a hero to target.
								float target_roll = Random.value;
								if(target_roll < 0.5f){
									attackedGus = true;
									enemyTargetPoint = combatCameraSystem.FindChild("pt_atk_gus");
									enemyAttacking = true;
										
								}else{
									attackedGus = false;
									enemyTargetPoint = combatCameraSystem.FindChild("pt_atk_nico");
									enemyAttacking = true;
										
								}
							}
							else if(!gusScript.isDead()){
								attackedGus = true;
								enemyTargetPoint = combatCameraSystem.FindChild("pt_atk_gus");
								enemyAttacking = true;
							}
							else{
								attackedGus = false;
								enemyTargetPoint = combatCameraSystem.FindChild("pt_atk_nico");
								enemyAttacking = true;
							}
						}else
						{
							// Move to the target slowly.
							Vector3 pos = enemyList[currentEnemy].transform.position;
							Vector3 posdir = enemyTargetPoint.position - pos;
							if(posdir.magnitude < 0.05f){
								doDamageThisFrame = false;
								combatState = CombatState.EnemyDoDamage;
								enemyList[currentEnemy].SendMessage("PlayAtk1Animation",this);
								// Damage is rolled now, so the KO or hit reaction matches the
								// damage EnemyDoDamage applies.
								damage_this_turn = activeEnemy.rollAttack1();
								
								if(attackedGus){
									
									sm.PlaySound(SoundManager.GusSounds.HitGoo, false, 1.0f, false, true, 0.5f);
									
									if(gusScript.willKO(damage_this_turn))
									{
										sm.PlaySound(SoundManager.GusSounds.Death, false, 1.0f, false, true, 0.6f);
										gusObject.SendMessage("PlayKOAnimation",this);
									}else{
										gusObject.SendMessage("PlayHitAnimation",this);	
									}
							
								}else{
									
									sm.PlaySound(SoundManager.NicoSounds.HitGoo, false, 1.0f, false, true, 0.5f);
									
									if(nicoScript.willKO(damage_this_turn))
									{
										sm.PlaySound(SoundManager.NicoSounds.Death, false, 1.0f, false, true, 0.6f);
										nicoObject.SendMessage("PlayKOAnimation",this);
									}else{
										nicoObject.SendMessage("PlayHitAnimation",this);
									}
								}
							}else{
								pos.x = Mathf.MoveTowards(pos.x,enemyTargetPoint.position.x,Time.deltaTime*setUnsetSpeed);
								pos.z = Mathf.MoveTowards(pos.z,enemyTargetPoint.position.z,Time.deltaTime*setUnsetSpeed);
								enemyList[currentEnemy].transform.position = pos;
							}
						}
					}else
					{
						// Every enemy has acted, so the round restarts with Gus's attack choice.
						SetCombatStateGusSelectAttack();
					}
					checkCombatFinished();
					break;
				// Applies the roll made on arrival to the chosen hero and spawns damage text above
				// him. EnemyAttackFinished then sends the enemy back.
				case CombatState.EnemyDoDamage:
					if(doDamageThisFrame)
					{
						doDamageThisFrame = false;
						if(attackedGus){
							float hit_amount = damage_this_turn;
							gusScript.damage(hit_amount);
							Vector3 SiteLocation = GusTrans.position;
							SiteLocation.y += DamageYoffset;
							GameObject DamageText = (GameObject)Instantiate(DamageTextPrefab,SiteLocation,Quaternion.Euler(Vector3.zero));
							CombatDamageText DamageScript = (CombatDamageText)DamageText.GetComponent(typeof(CombatDamageText));
							DamageScript.damageText = Mathf.RoundToInt(-hit_amount).ToString();
							
							PlaySoundOnce();
						}else{
							float hit_amount = damage_this_turn;
							nicoScript.damage(hit_amount);
							Vector3 SiteLocation = NicoTrans.position;
							SiteLocation.y += DamageYoffset;
							GameObject DamageText = (GameObject)Instantiate(DamageTextPrefab,SiteLocation,Quaternion.Euler(Vector3.zero));
							CombatDamageText DamageScript = (CombatDamageText)DamageText.GetComponent(typeof(CombatDamageText));
							DamageScript.damageText = Mathf.RoundToInt(-hit_amount).ToString();
							
							PlaySoundOnce();
						}
					}
					break;
				// The enemy walks to the spawn point set in EnemyAttackFinished. On arrival it
				// goes idle and the next index takes its turn.
				case CombatState.EnemyGetUnset:
					Vector3 pos_ = enemyList[currentEnemy].transform.position;
					Vector3 posdir_ = enemyTargetPoint.position - pos_;
					if(posdir_.magnitude < 0.05f){
						doDamageThisFrame = false;
						enemyList[currentEnemy].SendMessage("PlayIdleAnimation",this);
						currentEnemy++;
						enemyAttacking = false;
						combatState = CombatState.EnemyGetSet;
					}else{
						pos_.x = Mathf.MoveTowards(pos_.x,enemyTargetPoint.position.x,Time.deltaTime*setUnsetSpeed);
						pos_.z = Mathf.MoveTowards(pos_.z,enemyTargetPoint.position.z,Time.deltaTime*setUnsetSpeed);
						enemyList[currentEnemy].transform.position = pos_;
					}
					break;
				// Victory and defeat wait for MessagePanelAccept, which reads the current state.
				case CombatState.CombatVictory:
					break;
				case CombatState.CombatDefeat:
					break;
			
			}
		}
	}
	
	/// <summary>
	/// Expects one to three enemy prefabs. Any other length spawns no enemies. Bars for the used
	/// slots are placed at z 10 and the unused ones at z -30.
	/// </summary>
	public void setupCombat(GameObject[] enemies, bool upgrade_reward){
		
		// put the health bar in the right place
		switch(enemies.Length)
		{
		case 1:
			Vector3 v = enemy1HealthBar.transform.position;
			v.z = 10.0f;
			enemy1HealthBar.transform.position = v;
			
			v = enemy2HealthBar.transform.position;
			v.z = -30.0f;
			enemy2HealthBar.transform.position = v;
			
			v = enemy3HealthBar.transform.position;
			v.z = -30.0f;
			enemy3HealthBar.transform.position = v;
			
			// Each enemy is placed at pt_spawn_vN and given spawnLocation N. That number picks its
			// health bar, its attack point and its return point for the rest of the fight.
			GameObject enemy_object_v1 = (GameObject)Instantiate(enemies[0]);
			Transform spawn_point_v1 = combatCameraSystem.FindChild("pt_spawn_v1");
			enemy_object_v1.transform.position = spawn_point_v1.position;
			enemy_object_v1.transform.rotation = spawn_point_v1.rotation;
			EnemyScript enemy_script_v1 = (EnemyScript)enemy_object_v1.GetComponent(typeof(EnemyScript));
			enemy_script_v1.spawnLocation = 1;
			enemyList.Add(enemy_object_v1);
			enemy1Name.Text = enemy_script_v1.enemy_name;
			break;
		case 2:
			Vector3 v2 = enemy1HealthBar.transform.position;
			v2.z = 10.0f;
			enemy1HealthBar.transform.position = v2;
			
			v2 = enemy2HealthBar.transform.position;
			v2.z = 10.0f;
			enemy2HealthBar.transform.position = v2;
			
			v2 = enemy3HealthBar.transform.position;
			v2.z = -30.0f;
			enemy3HealthBar.transform.position = v2;
			
			GameObject enemy_object_v2 = (GameObject)Instantiate(enemies[0]);
			Transform spawn_point_v2 = combatCameraSystem.FindChild("pt_spawn_v1");
			enemy_object_v2.transform.position = spawn_point_v2.position;
			enemy_object_v2.transform.rotation = spawn_point_v2.rotation;
			EnemyScript enemy_script_v2 = (EnemyScript)enemy_object_v2.GetComponent(typeof(EnemyScript));
			enemy_script_v2.spawnLocation = 1;
			enemyList.Add(enemy_object_v2);
			enemy1Name.Text = enemy_script_v2.enemy_name;
			
			
			GameObject enemy_object_v3 = (GameObject)Instantiate(enemies[1]);
			Transform spawn_point_v3 = combatCameraSystem.FindChild("pt_spawn_v2");
			enemy_object_v3.transform.position = spawn_point_v3.position;
			enemy_object_v3.transform.rotation = spawn_point_v3.rotation;
			EnemyScript enemy_script_v3 = (EnemyScript)enemy_object_v3.GetComponent(typeof(EnemyScript));
			enemy_script_v3.spawnLocation = 2;
			enemyList.Add(enemy_object_v3);
			enemy2Name.Text = enemy_script_v3.enemy_name;
			break;
		case 3:
			Vector3 v3 = enemy1HealthBar.transform.position;
			v3.z = 10.0f;
			enemy1HealthBar.transform.position = v3;
			
			v3 = enemy2HealthBar.transform.position;
			v3.z = 10.0f;
			enemy2HealthBar.transform.position = v3;
			
			v3 = enemy3HealthBar.transform.position;
			v3.z = 10.0f;
			enemy3HealthBar.transform.position = v3;
			
			
			GameObject enemy_object_v4 = (GameObject)Instantiate(enemies[0]);
			Transform spawn_point_v4 = combatCameraSystem.FindChild("pt_spawn_v1");
			enemy_object_v4.transform.position = spawn_point_v4.position;
			enemy_object_v4.transform.rotation = spawn_point_v4.rotation;
			EnemyScript enemy_script_v4 = (EnemyScript)enemy_object_v4.GetComponent(typeof(EnemyScript));
			enemy_script_v4.spawnLocation = 1;
			enemyList.Add(enemy_object_v4);
			enemy1Name.Text = enemy_script_v4.enemy_name;
			
			
			GameObject enemy_object_v5 = (GameObject)Instantiate(enemies[1]);
			Transform spawn_point_v5 = combatCameraSystem.FindChild("pt_spawn_v2");
			enemy_object_v5.transform.position = spawn_point_v5.position;
			enemy_object_v5.transform.rotation = spawn_point_v5.rotation;
			EnemyScript enemy_script_v5 = (EnemyScript)enemy_object_v5.GetComponent(typeof(EnemyScript));
			enemy_script_v5.spawnLocation = 2;
			enemyList.Add(enemy_object_v5);
			enemy2Name.Text = enemy_script_v5.enemy_name;
			
			
			GameObject enemy_object_v6 = (GameObject)Instantiate(enemies[2]);
			Transform spawn_point_v6 = combatCameraSystem.FindChild("pt_spawn_v3");
			enemy_object_v6.transform.position = spawn_point_v6.position;
			enemy_object_v6.transform.rotation = spawn_point_v6.rotation;
			EnemyScript enemy_script_v6 = (EnemyScript)enemy_object_v6.GetComponent(typeof(EnemyScript));
			enemy_script_v6.spawnLocation = 3;
			enemyList.Add(enemy_object_v6);
			enemy3Name.Text = enemy_script_v6.enemy_name;
			break;
		}
		
		// All enemies and both heroes start their entry animations in this same call.
		for(int enemyc = 0; enemyc < enemyList.Count; enemyc++){
			enemyList[enemyc].SendMessage("PlayEnterAnimation", this);
		}
		
		RewardAfterCombat = upgrade_reward;
		xprewards = 0;
		
		// Instantiate Gus
		gusObject = (GameObject)Instantiate(gusPrefab);
		// Gus's transform is cached for the movement code, and his HeroScript supplies the rolls,
		// health and death checks.
		Transform spawn_point_gus = combatCameraSystem.FindChild("pt_spawn_gus");
		gusObject.transform.position = spawn_point_gus.position;
		gusObject.transform.rotation = spawn_point_gus.rotation;
		GusTrans = gusObject.transform;
		gusScript = (HeroScript)gusObject.GetComponent(typeof(HeroScript));

		// Find Gus's hands
		Transform RHandTran = GameObject.FindWithTag("GusRHand").transform;
		Transform LHandTran = GameObject.FindWithTag("GusLHand").transform;
		
		// Instantiate Gus's weapons and parent to hand.
		gusGloveWeapon = (GameObject)Instantiate(gusGlovePrefab);
		gusGloveWeapon.transform.parent = RHandTran;
		gusGloveWeapon.transform.localPosition = Vector3.zero;
		gusGloveWeapon.transform.localRotation = Quaternion.Euler(new Vector3(90.0f,0.0f,0.0f));
		
		gusHammerWeapon = (GameObject)Instantiate(gusHammerPrefab);
		gusHammerWeapon.transform.parent = LHandTran;
		gusHammerWeapon.transform.localPosition = Vector3.zero;
		gusHammerWeapon.transform.localRotation = Quaternion.Euler(new Vector3(90.0f,0.0f,0.0f));
		gusHammerWeapon.SetActiveRecursively(false);
		
		gusBullhornWeapon = (GameObject)Instantiate(gusBullhornPrefab);
		gusBullhornWeapon.transform.parent = RHandTran;
		gusBullhornWeapon.transform.localPosition = Vector3.zero;
		gusBullhornWeapon.transform.localRotation = Quaternion.Euler(new Vector3(270.0f,90.0f,90.0f));
		gusBullhornWeapon.SetActiveRecursively(false);
		
		// Instantiate Nico
		nicoObject = (GameObject)Instantiate(nicoPrefab);
		Transform spawn_point_nico = combatCameraSystem.FindChild("pt_spawn_nico");
		nicoObject.transform.position = spawn_point_nico.position;
		nicoObject.transform.rotation = spawn_point_nico.rotation;
		NicoTrans = nicoObject.transform;
		nicoScript = (HeroScript)nicoObject.GetComponent(typeof(HeroScript));
		
		// Find Nico's hands.
		Transform NiRHandTran = GameObject.FindWithTag("NicoRHand").transform;
		
		// Instantiate Nico's weapons and parent to hand.
		nicoRecyclerWeapon = (GameObject)Instantiate(nicoRecyclerPrefab);
		nicoRecyclerWeapon.transform.parent = NiRHandTran;
		nicoRecyclerWeapon.transform.localPosition = Vector3.zero;
		nicoRecyclerWeapon.transform.localRotation = Quaternion.Euler(new Vector3(180.0f,180.0f,90.0f));
		
		nicoZookaWeapon = (GameObject)Instantiate(nicoZookaPrefab);
		nicoZookaWeapon.transform.parent = NiRHandTran;
		nicoZookaWeapon.transform.localPosition = Vector3.zero;
		nicoZookaWeapon.transform.localRotation = Quaternion.Euler(new Vector3(0.0f,0.0f,0.0f));
		nicoZookaWeapon.SetActiveRecursively(false);
		
		// Instantiate the skiff in the root transform.
		skiffObject = (GameObject)Instantiate(skiffPrefab);
		skiffObject.SetActiveRecursively(false);
		
		// Play hero intro animations.
		gusObject.SendMessage("PlayEnterAnimation",this);
		
		nicoObject.SendMessage("PlayEnterAnimation",this);
		
		// Start Charge for the Attacks.
		teamup_attack_charge = 0;
		gus_attack3_charge = 0;
		nico_attack3_charge = 0;
		
		combat_active = true;
		enemySelected = false;
		victory_animations_playing = false;
		
		// Update waits in this state until GusIntroFinished is called.
		combatState = CombatState.VillianIntro;
		
		healthBars.BringIn("HealthMeterPanel");
		
		TrashersGameManager.Instance.ChangeGameState(TrashersGameManager.GameState.Combat);
	}
	
	/// <summary>
	/// Victory is checked before defeat, so an empty enemy list wins even when both heroes are
	/// dead. The state guards stop the music, sounds and screen from repeating, though the method
	/// keeps returning true on every later call.
	/// </summary>
	public bool checkCombatFinished(){
		if(enemyList.Count <= 0)
		{
			if(combatState != CombatState.CombatVictory){
				GameObject.FindWithTag("MusicMgr").SendMessage("SetMusic", "battlesuccess");
				sm.PlaySound(SoundManager.GusSounds.Victory, false, 0.5f);
				sm.PlaySound(SoundManager.NicoSounds.Victory, false, 0.5f);
				combatState = CombatState.CombatVictory;
				victoryTitle.Text = "VICTORY!";
				// The XP total is written into the text before xprewards is reset.
				victoryBody.Text = "YOU DEFEATED THE TRASH MONSTERS!\nYOU RECEIVED " + xprewards + "XP POINTS.";
				victoryScreen.BringIn("VictoryDefeatScreenPanel");
				xprewards = 0;
				if(!victory_animations_playing){
					victory_animations_playing = true;
					if(!gusScript.isDead()){
						gusObject.SendMessage("PlayVictoryAnimation",this);
					}
					if(!nicoScript.isDead()){
						nicoObject.SendMessage("PlayVictoryAnimation",this);
					}
					
					attackButton1.DismissImmediate();
					attackButton2.DismissImmediate();
					attackButton3.DismissImmediate();
					healthBars.DismissImmediate();
					
					messageBar.DismissImmediate();
				}
			}
			return true;
		}
		// Defeat needs both heroes dead. Once the state is CombatDefeat this branch is skipped,
		// and the method falls through to return false.
		if(gusScript.isDead() && nicoScript.isDead() && combatState != CombatState.CombatDefeat){
			victoryTitle.Text = "DEFEAT!";
			victoryBody.Text  = "YOU WERE DEFEATED BY THE TRASH MONSTERS!";
			victoryScreen.BringIn("VictoryDefeatScreenPanel");
			combatState = CombatState.CombatDefeat;
			
			attackButton1.DismissImmediate();
			attackButton2.DismissImmediate();
			attackButton3.DismissImmediate();
			healthBars.DismissImmediate();
			
			messageBar.DismissImmediate();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Tears down the heroes and any remaining enemies, then returns control to the map. The
	/// success argument tells the manager whether the fight was won.
	/// </summary>
	public void combatFinished(bool success){
		Debug.Log("CombatScript::combatFinished");
		// Clearing the flag first stops Update from touching the heroes destroyed below.
		combat_active = false;
		// Destroy Gus
		Destroy(gusObject);
		// Destroy Nico
		Destroy(nicoObject);
		// Destroy Enemys remaining.
		while(enemyList.Count > 0)
		{
			EnemyScript e = (EnemyScript)enemyList[0].GetComponent(typeof(EnemyScript));
			enemyList.Remove(e.gameObject);
			Destroy(e.gameObject);
		}
		
		GameObject.FindWithTag("MusicMgr").gameObject.SendMessage("SetMusic", "bg");
		// The manager gives back the camera initCombat took and returns to exploring.
		TrashersGameManager.Instance.combatFinished(!success);
		// Hands control back to the player object tagged Player through its TapControl.
		TapControl playerControl = (TapControl) GameObject.FindWithTag("Player").GetComponent(typeof(TapControl));
		playerControl.ObstacleComplete();
	}
	
	/// <summary>
	/// Opens the first round. VillianIntro waits for this call.
	/// </summary>
	public void GusIntroFinished(){
		SetCombatStateGusSelectAttack();
	}
	
	/// <summary>
	/// Ends Gus's basic attack. GetUnsetGus then walks him back and passes the turn to Nico.
	/// </summary>
	public void GusAttackFinished()
	{
		combatState = CombatState.GetUnsetGus;
		gusObject.SendMessage("PlayUnsetAnimation",this);
	}
	
	/// <summary>
	/// Lets the damage state that is currently active apply its pending roll on this frame.
	/// </summary>
	public void GusDamageThisFrame()
	{
		doDamageThisFrame = true;
	}
	
	/// <summary>
	/// Ends Nico's basic attack. GetUnsetNico walks him back and then starts the enemy phase.
	/// </summary>
	public void NicoAttackFinished(){
		combatState = CombatState.GetUnsetNico;
		nicoObject.SendMessage("PlayUnsetAnimation",this);
		nicoRecyclerWeapon.SendMessage("PlayUnsetAnimation",this);
	}
	
	public void NicoDamageThisFrame()
	{
		doDamageThisFrame = true;
	}
	
	/// <summary>
	/// Both heroes play their unset animation while GetUnsetTeamUp walks them home.
	/// </summary>
	public void TeamAttackFinished(){
		Debug.Log("TeamAttackFinished");
		combatState = CombatState.GetUnsetTeamUp;
		nicoObject.SendMessage("PlayTeamUnsetAnimation",this);
		gusObject.SendMessage("PlayTeamUnsetAnimation",this);
		
	}
	
	/// <summary>
	/// Called twice per team-up, because DoDamageTeamUp applies one hero's share per signal.
	/// </summary>
	public void TeamDamageThisFrame()
	{
		doDamageThisFrame = true;
	}
	
	/// <summary>
	/// Swaps in the team-up weapons. TeamAttackUnsetFinished reverses this swap.
	/// </summary>
	public void StartTeamUpAttack(){
		gusObject.SendMessage("PlayTeamSetAnimation",this);
		gusGloveWeapon.SetActiveRecursively(false);
		gusHammerWeapon.SetActiveRecursively(true);
			
		nicoObject.SendMessage("PlayTeamSetAnimation",this);
		nicoRecyclerWeapon.SetActiveRecursively(false);
		nicoZookaWeapon.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Called from GetUnsetTeamUp once both heroes are home. It restores the normal weapons and the
	/// idle poses.
	/// </summary>
	public void TeamAttackUnsetFinished(){
		gusGloveWeapon.SetActiveRecursively(true);
		gusHammerWeapon.SetActiveRecursively(false);
		
		nicoRecyclerWeapon.SetActiveRecursively(true);
		nicoZookaWeapon.SetActiveRecursively(false);
		
		gusObject.SendMessage("PlayIdleAnimation",this);
		nicoObject.SendMessage("PlayIdleAnimation",this);	
	}
	
	/// <summary>
	/// The skiff is placed at Gus's origin as his child. It stays parented until a later skiff
	/// attack reparents it.
	/// </summary>
	public void GusSkiffAttackStart(){
		gusObject.SendMessage("PlaySkiffAttackAnimation",this);
		gusGloveWeapon.SetActiveRecursively(false);
		gusBullhornWeapon.SetActiveRecursively(true);
		//Play The Skiff Animation Also.
		
		skiffObject.SetActiveRecursively(true);
		skiffObject.transform.parent = GusTrans;
		skiffObject.transform.localPosition = Vector3.zero;
		skiffObject.transform.localRotation = Quaternion.Euler(0.0f,0.0f,0.0f);
		skiffObject.SendMessage("PlayGusSkiffAnimation");
		
		sm.PlaySound(SoundManager.GusSounds.AttackThree, false);
	}
	
	public void GusSkiffDamageThisFrame(){
		Debug.Log("GusSkiffDamageThisFrame");
		doDamageThisFrame = true;
	}
	
	/// <summary>
	/// There is no walk back after a skiff attack. The weapons are restored and the turn goes
	/// straight to Nico.
	/// </summary>
	public void GusSkiffAttackFinished(){
		// Set up Combat State for the turn
		// Stop it looping
		gusObject.SendMessage("PlayIdleAnimation",this);
		gusGloveWeapon.SetActiveRecursively(true);
		gusBullhornWeapon.SetActiveRecursively(false);
		skiffObject.SetActiveRecursively(false);
		SetCombatStateNicoSelectAttack();
	}
	
	/// <summary>
	/// Unlike Gus, Nico has no weapon swap for the skiff attack.
	/// </summary>
	public void NicoSkiffAttackStart(){
		nicoObject.SendMessage("PlaySkiffAttackAnimation",this);
		//Play The Skiff Animation Also.
		skiffObject.SetActiveRecursively(true);
		skiffObject.transform.parent = NicoTrans;
		skiffObject.transform.localPosition = Vector3.zero;
		skiffObject.transform.localRotation = Quaternion.Euler(0.0f,0.0f,0.0f);
		skiffObject.SendMessage("PlayNicoSkiffAnimation",this);
		
		sm.PlaySound(SoundManager.NicoSounds.AttackThree, false);
	}
	
	public void NicoSkiffDamageThisFrame(){
		doDamageThisFrame = true;
	}
	
	/// <summary>
	/// Hides the skiff and starts the enemy phase from the first enemy.
	/// </summary>
	public void NicoSkiffAttackFinished(){
		// Set up Combat State for the turn
		// Stop it looping
		nicoObject.SendMessage("PlayIdleAnimation",this);
		skiffObject.SetActiveRecursively(false);
		currentEnemy = 0;
		enemyAttacking = false;
		combatState = CombatState.EnemyGetSet;
	}
	
	/// <summary>
	/// Every enemy still in the list takes the same roll. Unlike the single-target attacks, KO
	/// versus hit is decided after the damage, by isDead.
	/// </summary>
	public void SkiffHitAllEnemys(){
		
			// Hit each of the enemys with damage
		for(int i = 0; i < enemyList.Count; i++)
		{
			EnemyScript enemy1_script = (EnemyScript)enemyList[i].GetComponent(typeof(EnemyScript));
				
			enemy1_script.damage(damage_this_turn);
				
				
			Vector3 SiteLocation = enemy1_script.transform.position;
			SiteLocation.y += DamageYoffset;
			GameObject DamageText = (GameObject)Instantiate(DamageTextPrefab,SiteLocation,Quaternion.Euler(Vector3.zero));
			CombatDamageText DamageScript = (CombatDamageText)DamageText.GetComponent(typeof(CombatDamageText));
			DamageScript.damageText = Mathf.RoundToInt(-damage_this_turn).ToString();
				
			if(enemy1_script.isDead()){
				enemy1_script.gameObject.SendMessage("PlayKOAnimation",this);
			}else{
				enemy1_script.gameObject.SendMessage("PlayHitAnimation",this);
			}
		}
		
	}
	
	/// <summary>
	/// Lets EnemyDoDamage apply the roll on this frame.
	/// </summary>
	public void EnemyDamageThisFrame(){
		doDamageThisFrame = true;
	}
	
	/// <summary>
	/// Sets the return point to the enemy's own spawn slot. A slot outside 1 to 3 leaves the hero's
	/// attack point in place.
	/// </summary>
	public void EnemyAttackFinished(){
		switch(activeEnemy.spawnLocation){
			case 1:
				enemyTargetPoint = combatCameraSystem.FindChild("pt_spawn_v1");
			break;
			case 2:
				enemyTargetPoint = combatCameraSystem.FindChild("pt_spawn_v2");
			break;
			case 3:
				enemyTargetPoint = combatCameraSystem.FindChild("pt_spawn_v3");
			break;
		}
		combatState = CombatState.EnemyGetUnset;
		// The enemy is addressed by currentEnemy, which still points at the enemy whose attack
		// just ended.
		enemyList[currentEnemy].SendMessage("PlayUnsetAnimation",this);
	}
	
	/// <summary>
	/// Every dead enemy is removed, not only the one whose animation finished, and each one's XP is
	/// added to the victory total.
	/// </summary>
	public void EnemyKOFinished(){
		// Check for enemys to be destroyed when KO Animation is complete.
		// Back to front, so a removal does not skip the next enemy.
		for(int e = enemyList.Count - 1; e >= 0; e--){
			EnemyScript enemy_script = (EnemyScript)enemyList[e].GetComponent(typeof(EnemyScript));
			if(enemy_script.isDead()){
				enemyList.Remove(enemy_script.gameObject);
				xprewards += enemy_script.getXPvalue();
				Destroy(enemy_script.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Invoke target from the team-up. It reacts on whatever activeEnemy is when the timer fires.
	/// </summary>
	public void PlayDelayedHitReaction(){
		Debug.Log("PlayDelayedHitReaction");
		activeEnemy.gameObject.SendMessage("PlayHitAnimation",this);
	}
	
	/// <summary>
	/// Invoke target from the team-up when the summed roll will KO the enemy.
	/// </summary>
	public void PlayDelayedKOAnimation(){
		Debug.Log("PlayDelayedKOAnimation");
		activeEnemy.gameObject.SendMessage("PlayKOAnimation",this);
	}

	/// <summary>
	/// Editor-only markers: a yellow sphere 0.5 above each of the three enemy spawn points. These
	/// points must exist under combat_camera.
	/// </summary>
	void OnDrawGizmos () {
		Transform combat_camera = transform.FindChild("combat_camera");
		
		Transform vil_point = combat_camera.FindChild("pt_spawn_v1");
		
		Gizmos.color = Color.yellow;
		Vector3 pos = vil_point.position;
		pos.y += 0.5f;
		Gizmos.DrawSphere (pos, 0.5f);
		
		vil_point = combat_camera.FindChild("pt_spawn_v2");
		
		Gizmos.color = Color.yellow;
		pos = vil_point.position;
		pos.y += 0.5f;
		Gizmos.DrawSphere (pos, 0.5f);
		
		vil_point = combat_camera.FindChild("pt_spawn_v3");
		
		Gizmos.color = Color.yellow;
		pos = vil_point.position;
		pos.y += 0.5f;
		Gizmos.DrawSphere (pos, 0.5f);
		
	}
	
	/********************************************************
	 * UI STUFF NO TOUCHY
	 * UNLESS YOU KNOW WHAT YOU'RE DOING
	 ********************************************************/
	 
	// SetCombat State Functions
	private void SetCombatStateGusSelectAttack(){
		// The state is set before the death check, so for a dead Gus the SelectAttackGus case in
		// Update passes the turn to Nico on the next frame.
		combatState = CombatState.SelectAttackGus;
		if(gusScript.isDead()){
			// Don't need to do anything if gus is dead.
			return;
		}
						
		bool teamup_ready = teamup_attack_charge >= teamUpAttackCharge;
		bool skiff_ready  = gus_attack3_charge >= skiffAttackCharge;
						
		// Bring Panels in here.
		messageBarText.Text = "Choose Attack";
		messageBar.BringIn("CombatMessagePanel");
		attackButton1.BringIn("AttackButton1Panel");
		
		// The team-up button is only brought in while Nico is alive.
		if(!nicoScript.isDead()){
			attackButton2.BringIn("AttackButton2Panel");
		}
		
		attackButton3.BringIn("AttackButton3Panel");
		
		attack1Text.Text = "DIAPER BASH";
		if(teamup_ready){
			attack2ReadyTitle.Hide(false);
			attack2ChargingTitle.Hide(true);
			attack2ProgressBar.Hide(true);
			attack2Text.Text = "TEAM-UP";
							
		}else{
			// Charge fraction for the bar. For example, a charge of 1 against teamUpAttackCharge 2
			// fills the bar to 0.5.
			float percent = (float)teamup_attack_charge / (float)teamUpAttackCharge;
			attack2ReadyTitle.Hide(true);
			attack2ChargingTitle.Hide(false);
			attack2ProgressBar.Hide(false);
			attack2ProgressBar.Value = percent;
			attack2Text.Text = "CHARGING";
		}
						
		if(skiff_ready){
			attack3ReadyTitle.Hide(false);
			attack3ChargingTitle.Hide(true);
			attack3ProgressBar.Hide(true);
			attack3Text.Text = "SKIFF SIREN";
		}else{
			// For example, a skiff charge of 3 against skiffAttackCharge 4 shows 0.75.
			float percent = (float)gus_attack3_charge / (float)skiffAttackCharge;
			attack3ReadyTitle.Hide(true);
			attack3ChargingTitle.Hide(false);
			attack3ProgressBar.Hide(false);
			attack3ProgressBar.Value = percent;
			attack3Text.Text = "CHARGING";
		}
	}
	
	/// <summary>
	/// Button entry point. It routes to whichever hero's menu is open and ignores presses in any
	/// other state.
	/// </summary>
	void AttackOneSelected(){
		if(combatState == CombatState.SelectAttackGus){
			GusSelectedAttackOne();	
		}else if(combatState == CombatState.SelectAttackNico){
			NicoSelectedAttackOne();
		}
	}
	
	void AttackTwoSelected(){
		if(combatState == CombatState.SelectAttackGus){
			GusSelectedAttackTwo();	
		}else if(combatState == CombatState.SelectAttackNico){
			NicoSelectedAttackTwo();
		}
	}
	
	void AttackThreeSelected(){
		if(combatState == CombatState.SelectAttackGus){
			GusSelectedAttackThree();	
		}else if(combatState == CombatState.SelectAttackNico){
			NicoSelectedAttackThree();
		}
	}
	
	private void GusSelectedAttackOne(){
		gus_attack_selected = 1;
		// With only one enemy the target is chosen automatically; SelectTargetGus then moves on
		// at once and still updates the charges.
		if(enemyList.Count == 1){
			// Auto Select
			activeEnemy = (EnemyScript)enemyList[0].GetComponent(typeof(EnemyScript));
			enemySelected = true;
			combatState = CombatState.SelectTargetGus;
			messageBar.Dismiss();
		}else{
			enemySelected = false;
			combatState = CombatState.SelectTargetGus;
			messageBarText.Text = "Choose Enemy To Attack";
		}
										
		attackButton1.Dismiss();
		attackButton2.Dismiss();
		attackButton3.Dismiss();
	}
	
	/// <summary>
	/// Does nothing until charged, so the buttons stay up. With one enemy the charge is spent and
	/// the walk starts here. With more, the charge is spent when a target is clicked.
	/// </summary>
	private void GusSelectedAttackTwo(){
		bool teamup_ready = teamup_attack_charge >= teamUpAttackCharge;
		if(teamup_ready)
		{
			gus_attack_selected = 2;
			if(enemyList.Count == 1){
				activeEnemy = (EnemyScript)enemyList[0].GetComponent(typeof(EnemyScript));
				enemySelected = true;
				gus_selected_teamup = true;
				combatState = CombatState.GetSetTeamUp;
				teamup_attack_charge = 0;
				messageBar.Dismiss();
				StartTeamUpAttack();
			}else{
				enemySelected = false;
				combatState = CombatState.SelectTargetGus;
				messageBarText.Text = "Choose Enemy To Attack";
			}
			attackButton1.Dismiss();
			attackButton2.Dismiss();
			attackButton3.Dismiss();
		} 
	}
	
	private void GusSelectedAttackThree(){
		bool skiff_ready  = gus_attack3_charge >= skiffAttackCharge;
		if(skiff_ready)
		{
			gus_attack_selected = 3;
			// The skiff attack hits every enemy, so no target is picked and enemySelected stays
			// false; its charge is spent here.
			enemySelected = false;
			gus_attack3_charge = 0;
			combatState = CombatState.GusSkiffAttack;
			GusSkiffAttackStart();
			messageBar.Dismiss();
			attackButton1.Dismiss();
			attackButton2.Dismiss();
			attackButton3.Dismiss();
		}
	}
	
	/// <summary>
	/// Mirrors SetCombatStateGusSelectAttack. A dead Nico is skipped by the SelectAttackNico case
	/// in Update.
	/// </summary>
	private void SetCombatStateNicoSelectAttack(){
		combatState = CombatState.SelectAttackNico;
		if(nicoScript.isDead()){
			// Don't need to do anything if nico is dead.
			return;
		}
											
		bool teamup_ready = teamup_attack_charge >= teamUpAttackCharge;
		bool skiff_ready  = nico_attack3_charge >= skiffAttackCharge;
											
		// Bring Panels in here.
		messageBarText.Text = "Choose Attack";
		messageBar.BringIn("CombatMessagePanel");
		attackButton1.BringIn("AttackButton1Panel");
		// The team-up button is only brought in while Gus is alive.
		if(!gusScript.isDead()){
			attackButton2.BringIn("AttackButton2Panel");
		}
		attackButton3.BringIn("AttackButton3Panel");
											
		attack1Text.Text = "RECYCLER";
		if(teamup_ready){
			attack2ReadyTitle.Hide(false);
			attack2ChargingTitle.Hide(true);
			attack2ProgressBar.Hide(true);
			attack2Text.Text = "TEAM-UP";
												
		}else{
			float percent = (float)teamup_attack_charge / (float)teamUpAttackCharge;
			attack2ReadyTitle.Hide(true);
			attack2ChargingTitle.Hide(false);
			attack2ProgressBar.Hide(false);
			attack2ProgressBar.Value = percent;
			attack2Text.Text = "CHARGING";
		}
											
		if(skiff_ready){
			attack3ReadyTitle.Hide(false);
			attack3ChargingTitle.Hide(true);
			attack3ProgressBar.Hide(true);
			attack3Text.Text = "BOMBS AWAY";
		}else{
			float percent = (float)nico_attack3_charge / (float)skiffAttackCharge;
			attack3ReadyTitle.Hide(true);
			attack3ChargingTitle.Hide(false);
			attack3ProgressBar.Hide(false);
			attack3ProgressBar.Value = percent;
			attack3Text.Text = "CHARGING";
		}
	}
	
	/// <summary>
	/// Mirrors GusSelectedAttackOne. With a single enemy, SelectTargetNico confirms it on the next
	/// frame and still updates the charges.
	/// </summary>
	private void NicoSelectedAttackOne(){
		Debug.Log("CombatScript::NicoSelectedAttackOne");
		nico_attack_selected = 1;
		if(enemyList.Count == 1){
			// Auto Select
			activeEnemy = (EnemyScript)enemyList[0].GetComponent(typeof(EnemyScript));
			enemySelected = true;
			combatState = CombatState.SelectTargetNico;
			messageBar.Dismiss();
		}else{
			enemySelected = false;
			combatState = CombatState.SelectTargetNico;
			messageBarText.Text = "Choose Enemy To Attack";
		}
												
		attackButton1.Dismiss();
		attackButton2.Dismiss();
		attackButton3.Dismiss();
	}
	
	/// <summary>
	/// Mirrors GusSelectedAttackTwo but clears gus_selected_teamup, so the enemies act after the
	/// team-up.
	/// </summary>
	private void NicoSelectedAttackTwo(){
		bool teamup_ready = teamup_attack_charge >= teamUpAttackCharge;
		if(teamup_ready)
		{
			nico_attack_selected = 2;
			if(enemyList.Count == 1){
				activeEnemy = (EnemyScript)enemyList[0].GetComponent(typeof(EnemyScript));
				enemySelected = true;
				gus_selected_teamup = false;
				combatState = CombatState.GetSetTeamUp;
				teamup_attack_charge = 0;
				messageBar.Dismiss();
				StartTeamUpAttack();
			}else{
				enemySelected = false;
				combatState = CombatState.SelectTargetNico;
				messageBarText.Text = "Choose Enemy To Attack";
			}
			attackButton1.Dismiss();
			attackButton2.Dismiss();
			attackButton3.Dismiss();
		}
	}
	
	/// <summary>
	/// Mirrors GusSelectedAttackThree. No target is needed, and Nico's skiff charge is spent here.
	/// </summary>
	private void NicoSelectedAttackThree(){
		bool skiff_ready = nico_attack3_charge >= skiffAttackCharge;
		if(skiff_ready)
		{
			nico_attack_selected = 3;
			enemySelected = false;
			nico_attack3_charge = 0;
			combatState = CombatState.NicoSkiffAttack;
			NicoSkiffAttackStart();
			messageBar.Dismiss();
			attackButton1.Dismiss();
			attackButton2.Dismiss();
			attackButton3.Dismiss();
		}
	}
	
	/// <summary>
	/// Accept button on the result screen. A victory with a reward first swaps the text to the
	/// upgrade page, and the next accept then finishes the fight as won.
	/// </summary>
	public void MessagePanelAccept(){
		Debug.Log("CombatScript::MessagePanelAccept - State - " + combatState);
		switch(combatState){
			// Any state not listed here leaves the press with no effect.
			case CombatState.CombatDefeat:
				combatFinished(false);
				victoryScreen.DismissImmediate();
				break;
			case CombatState.CombatAwardUpgrade:
				victoryScreen.DismissImmediate();
				combatFinished(true);
				break;
			case CombatState.CombatUpgradeComplete:
				victoryScreen.DismissImmediate();
				combatFinished(true);
				break;	
			case CombatState.CombatVictory:
				if(RewardAfterCombat){
					victoryTitle.Text = "UPGRADE FOUND";
					victoryBody.Text  = "YOU HAVE FOUND AN UPGRADE PIECE";
					combatState = CombatState.CombatAwardUpgrade;
				}else{
					combatFinished(true);
					victoryScreen.DismissImmediate();
				}
				break;
		}
	}
}
