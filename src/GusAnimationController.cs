/*
 * Drives a character's legacy Animation clips as a per-frame state machine and reports timing back
 * to a CombatScript. Each public Play method stores the CombatScript it receives, sets the wrap
 * mode, starts one clip, re-arms that clip's one-shot flags and sets currentAnimState. Update then
 * polls the clip's normalizedTime each frame. When a configured delay is passed, the flag makes
 * the damage callback and particle spawn happen once per playback. When the clip stops, the state
 * either returns to looping idle or the combat controller is told the action ended. Spawned
 * particles are kept in particleList and destroyed from the Idle state once they have no children.
 */
using UnityEngine;
using System.Collections.Generic;

public class GusAnimationController : MonoBehaviour
{
	// animationTarget: the animation object this script is to control.
	public Animation animationTarget = null;
	
	/// <summary>
	/// States read by Update; Set, Unset and Victory have no per-frame work, so their clips play
	/// with no checks or callbacks until another Play method changes the state.
	/// </summary>
	public enum GusAnimState {
		EnterArena,
		Idle,
		Set,
		NormalAttack,
		TeamAttack,
		SkiffAttack,
		Dodge,
		Ready,
		Unset,
		Hit,
		Die,
		Victory,
	}
	
	// particleList: list of particles created by the animation
	private List<GameObject> particleList = null;
	
	// Particles control:
	// gus_atk
	public GameObject attackParticle = null;
	/// <summary>
	/// Offset added component by component to this object's position to get the spawn point; it is
	/// not rotated, though the spawn takes this object's rotation. Example: position (2,0,5) plus
	/// offset (0,1,-1) spawns at (2,1,4).
	/// </summary>
	public Vector3 attackParticleOffset;
	/// <summary>
	/// Compared with strict greater-than against gus_atk's normalizedTime, so 0.5 fires on the
	/// first frame the clip is past halfway.
	/// </summary>
	public float attackParticleDelay = 0.5f;
	/// <summary>
	/// One-shot guard so damage and the particle happen once per playback; only PlayAtk1Animation
	/// clears it.
	/// </summary>
	private bool attackParticleMessge = false;
	
	// Team attack:
	public GameObject teamAttackParticle = null;
	public Vector3 teamAttackParticleOffset;
	public float teamAttackDelay = 0.7f;
	/// <summary>
	/// Cleared only by PlayTeamUpAnimation.
	/// </summary>
	private bool teamAttackParticleMessage = false;
	
	public GameObject skiffAttackParticle = null;
	public Vector3 skiffAttackParticleOffset;
	/// <summary>
	/// Start and stop points for the emitter, as normalized times of gus_skiffatk; with 0.5 and 0.8
	/// it exists from just past halfway to just past 80% of the clip.
	/// </summary>
	public float skiffAttackDelayStart = 0.5f;
	public float skiffAttackDelayStop = 0.8f;
	private bool skiffAttackParticleMessage = false;
	private bool skiffAttackParticleStopMessage = false;
	
	/// <summary>
	/// Skiff emitter instance, kept out of particleList so the stop check in SkiffAttack can
	/// destroy this exact object.
	/// </summary>
	private GameObject skiffSqualkEmitter = null;
		
	// Hit Particles
	public GameObject hitParticle1 = null;
	public Vector3 hitParticle1Offset;
	/// <summary>
	/// The two hit spawns are timed separately against gus_hit; with both defaults at 0.5 they fire
	/// on the same frame.
	/// </summary>
	public float hitParticleDelay1 = 0.5f;
	private bool hitParticleMessage1 = false;
	
	public GameObject hitParticle2 = null;
	public Vector3 hitParticle2Offset;
	public float hitParticleDelay2 = 0.5f;
	private bool hitParticleMessage2 = false;
	
	// KO Particle
	public GameObject KO_Particle1 = null;
	public Vector3 KO_Particle1Offset;
	/// <summary>
	/// The two KO spawns are timed separately against gus_KO; equal delays make them spawn
	/// together.
	/// </summary>
	public float KOparticleDelay1 = 0.5f;
	private bool KOparticleMessage1 = false;
	
	public GameObject KO_Particle2 = null;
	public Vector3 KO_Particle2Offset;
	public float KOparticleDelay2 = 0.5f;
	private bool KOparticleMessage2 = false;
	
	
	// Dodge animation
	public GameObject dodgeParticle = null;
	public Vector3 dodgeParticleOffset;
	public float dodgeParticleDelay = 0.5f;
	private bool dodgeParticleMessage = false;
	
	/// <summary>
	/// Set by every Play method from its argument; the EnterArena case calls it, so
	/// PlayEnterAnimation must set it before that case sees the clip stopped.
	/// </summary>
	private CombatScript combatController = null;
	private Transform thisTransform = null;
	
	public GusAnimState currentAnimState = GusAnimState.EnterArena;
	
	// Use this for initialization
	void Start ()
	{
		// Start forces the entry state, so Update waits for the entry clip to stop before
		// switching to idle.
		currentAnimState = GusAnimState.EnterArena;
		thisTransform = transform;
		// Update runs only after Start, so the list exists before any spawn adds to it.
		particleList = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each frame handles only the current state; transitions happen here when a clip stops, or
		// in the Play methods.
		switch(currentAnimState) {
		case GusAnimState.EnterArena:
			// isPlaying goes false once the Once-mode entry clip ends; the intro callback then
			// fires a single time because the state leaves EnterArena.
			if(!animationTarget.isPlaying) {
				animationTarget.wrapMode = WrapMode.Loop;
				animationTarget.Play("gus_idle");
				currentAnimState = GusAnimState.Idle;
				combatController.GusIntroFinished();
			}
			break;
		case GusAnimState.Set:
			break;
		case GusAnimState.Idle:
			// Destroys spawned particle objects whose transforms have no children left; cleanup
			// runs only while idle.
			for(int i = 0; i < particleList.Count; i++) {
				if(particleList[i].transform.GetChildCount() < 1) {
					GameObject oldParticle = particleList[i];
					particleList.RemoveAt(i);
					Destroy(oldParticle);
				}
			}
			break;
		case GusAnimState.NormalAttack:
			// The condition stays true on later frames, so the flag is what keeps damage and the
			// spawn to one per playback.
			if(!attackParticleMessge && animationTarget["gus_atk"].normalizedTime > attackParticleDelay) {
				attackParticleMessge = true;
				// Damage is reported before the optional particle, so it happens even when no
				// attackParticle is assigned.
				combatController.GusDamageThisFrame();
				if(attackParticle != null) {
					Vector3 spawnLocation = new Vector3();
					spawnLocation.x = thisTransform.position.x + attackParticleOffset.x;
					spawnLocation.y = thisTransform.position.y + attackParticleOffset.y;
					spawnLocation.z = thisTransform.position.z + attackParticleOffset.z;
					GameObject newParticle = Instantiate(attackParticle, spawnLocation, thisTransform.rotation) as GameObject;
					particleList.Add(newParticle);
				}
			}
			
			// Does not return to idle itself; the finished call repeats on every frame the state
			// is unchanged and the clip is stopped.
			if(!animationTarget.isPlaying) {
				combatController.GusAttackFinished();
			}
			break;
		case GusAnimState.TeamAttack:
			// Uses gus_combo_atk and reports team damage; this case has no end-of-clip check, so
			// the state stays TeamAttack until a Play method changes it.
			if(!teamAttackParticleMessage && animationTarget["gus_combo_atk"].normalizedTime > teamAttackDelay) {
				teamAttackParticleMessage = true;
				combatController.TeamDamageThisFrame();
				if(teamAttackParticle != null) {
					Vector3 spawnLocation = new Vector3();
					spawnLocation.x = thisTransform.position.x + teamAttackParticleOffset.x;
					spawnLocation.y = thisTransform.position.y + teamAttackParticleOffset.y;
					spawnLocation.z = thisTransform.position.z + teamAttackParticleOffset.z;
					GameObject newParticle = Instantiate(teamAttackParticle, spawnLocation, thisTransform.rotation) as GameObject;
					particleList.Add(newParticle);
				}
			}
			break;
		case GusAnimState.SkiffAttack:
			if(!skiffAttackParticleMessage && animationTarget["gus_skiffatk"].normalizedTime > skiffAttackDelayStart) {
				skiffAttackParticleMessage = true;
				combatController.GusSkiffDamageThisFrame();
				if(skiffAttackParticle != null) {
					Vector3 spawnLocation = new Vector3();
					spawnLocation.x = thisTransform.position.x + skiffAttackParticleOffset.x;
					spawnLocation.y = thisTransform.position.y + skiffAttackParticleOffset.y;
					spawnLocation.z = thisTransform.position.z + skiffAttackParticleOffset.z;
					// Stored in the field rather than the list so the stop check below can find
					// it.
					skiffSqualkEmitter = Instantiate(skiffAttackParticle, spawnLocation, thisTransform.rotation) as GameObject;
				}
			}
			
			// Checked independently of the start check; clearing the field afterwards leaves no
			// reference to the destroyed emitter.
			if(!skiffAttackParticleStopMessage && animationTarget["gus_skiffatk"].normalizedTime > skiffAttackDelayStop) {
				skiffAttackParticleStopMessage = true;
				Destroy(skiffSqualkEmitter);
				skiffSqualkEmitter = null;
			}
			
			if(!animationTarget.isPlaying) {
				combatController.GusSkiffAttackFinished();
			}
			break;
		case GusAnimState.Dodge:
			// Dodge spawns only a particle and reports no damage.
			if(!dodgeParticleMessage && animationTarget["gus_dodge"].normalizedTime > dodgeParticleDelay) {
				dodgeParticleMessage = true;
				if(dodgeParticle != null) {
					Vector3 spawnLocation = new Vector3();
					spawnLocation.x = thisTransform.position.x + dodgeParticleOffset.x;
					spawnLocation.y = thisTransform.position.y + dodgeParticleOffset.y;
					spawnLocation.z = thisTransform.position.z + dodgeParticleOffset.z;
					GameObject newParticle = Instantiate(dodgeParticle, spawnLocation, thisTransform.rotation) as GameObject;
					particleList.Add(newParticle);
				}
			}
			
			// Returns to looping idle on its own without notifying combatController.
			if(!animationTarget.isPlaying) {
				animationTarget.wrapMode = WrapMode.Loop;
				animationTarget.Play("gus_idle");
				currentAnimState = GusAnimState.Idle;
			}
			break;
		case GusAnimState.Unset:
			break;
		case GusAnimState.Hit:
			// Both checks run in order in the same frame, each with its own flag.
			if(!hitParticleMessage1 && animationTarget["gus_hit"].normalizedTime > hitParticleDelay1) {
				hitParticleMessage1 = true;
				if(hitParticle1 != null) {
					Vector3 spawnLocation = new Vector3();
					spawnLocation.x = thisTransform.position.x + hitParticle1Offset.x;
					spawnLocation.y = thisTransform.position.y + hitParticle1Offset.y;
					spawnLocation.z = thisTransform.position.z + hitParticle1Offset.z;
					GameObject newParticle = Instantiate(hitParticle1, spawnLocation, thisTransform.rotation) as GameObject;
					particleList.Add(newParticle);
				}
			}
			
			if(!hitParticleMessage2 && animationTarget["gus_hit"].normalizedTime > hitParticleDelay2) {
				hitParticleMessage2 = true;
				if(hitParticle2 != null) {
					Vector3 spawnLocation = new Vector3();
					spawnLocation.x = thisTransform.position.x + hitParticle2Offset.x;
					spawnLocation.y = thisTransform.position.y + hitParticle2Offset.y;
					spawnLocation.z = thisTransform.position.z + hitParticle2Offset.z;
					GameObject newParticle = Instantiate(hitParticle2, spawnLocation, thisTransform.rotation) as GameObject;
					particleList.Add(newParticle);
				}
			}
			
			// Same return to looping idle as Dodge, with no callback.
			if(!animationTarget.isPlaying) {
				animationTarget.wrapMode = WrapMode.Loop;
				animationTarget.Play("gus_idle");
				currentAnimState = GusAnimState.Idle;
			}
			break;
		case GusAnimState.Victory:
			break;
		case GusAnimState.Die:
			// No end-of-clip check in Die: the state stays Die and no callback is made.
			if(!KOparticleMessage1 && animationTarget["gus_KO"].normalizedTime > KOparticleDelay1) {
				KOparticleMessage1 = true;
				if(KO_Particle1 != null) {
					Vector3 spawnLocation = new Vector3();
					spawnLocation.x = thisTransform.position.x + KO_Particle1Offset.x;
					spawnLocation.y = thisTransform.position.y + KO_Particle1Offset.y;
					spawnLocation.z = thisTransform.position.z + KO_Particle1Offset.z;
					GameObject newParticle = Instantiate(KO_Particle1, spawnLocation, thisTransform.rotation) as GameObject;
					particleList.Add(newParticle);
				}
			}
			
			if(!KOparticleMessage2 && animationTarget["gus_KO"].normalizedTime > KOparticleDelay2) {
				KOparticleMessage2 = true;
				if(KO_Particle2 != null) {
					Vector3 spawnLocation = new Vector3();
					spawnLocation.x = thisTransform.position.x + KO_Particle2Offset.x;
					spawnLocation.y = thisTransform.position.y + KO_Particle2Offset.y;
					spawnLocation.z = thisTransform.position.z + KO_Particle2Offset.z;
					GameObject newParticle = Instantiate(KO_Particle2, spawnLocation, thisTransform.rotation) as GameObject;
					particleList.Add(newParticle);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Once mode lets the EnterArena case detect the end of the clip through isPlaying.
	/// </summary>
	public void PlayEnterAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("gus_enter");
		currentAnimState = GusAnimState.EnterArena;
	}
	
	public void PlayIdleAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget.Play("gus_idle");
		currentAnimState = GusAnimState.Idle;
	}
	
	/// <summary>
	/// Both set variants share the Set state, which Update ignores.
	/// </summary>
	public void PlaySetAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("gus_set");
		currentAnimState = GusAnimState.Set;
	}
	
	public void PlayTeamSetAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("gus_combo_set");
		currentAnimState = GusAnimState.Set;
	}
	
	/// <summary>
	/// Both unset variants share the Unset state, which Update ignores.
	/// </summary>
	public void PlayTeamUnsetAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("gus_combo_unset");
		currentAnimState = GusAnimState.Unset;
	}
	
	public void PlayUnsetAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("gus_unset");
		currentAnimState = GusAnimState.Unset;
	}
	
	/// <summary>
	/// Clearing the flag arms the one-shot damage and particle for this playback.
	/// </summary>
	public void PlayAtk1Animation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("gus_atk");
		attackParticleMessge = false;
		currentAnimState = GusAnimState.NormalAttack;
	}
	
	public void PlayTeamUpAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("gus_combo_atk");
		teamAttackParticleMessage = false;
		currentAnimState = GusAnimState.TeamAttack;
	}
	
	/// <summary>
	/// Resets both hit flags so each hit particle can spawn once in this playback.
	/// </summary>
	public void PlayHitAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("gus_hit");
		hitParticleMessage1 = false;
		hitParticleMessage2 = false;
		currentAnimState = GusAnimState.Hit;
	}
	
	/// <summary>
	/// Loops with no per-frame work in Update.
	/// </summary>
	public void PlayVictoryAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget.Play("gus_win");
		currentAnimState = GusAnimState.Victory;
	}
	
	/// <summary>
	/// Resets both KO flags so each KO particle can spawn once.
	/// </summary>
	public void PlayKOAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("gus_KO");
		KOparticleMessage1 = false;
		KOparticleMessage2 = false;
		currentAnimState = GusAnimState.Die;
	}
	
	public void PlayDodgeAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("gus_dodge");
		dodgeParticleMessage = false;
		currentAnimState = GusAnimState.Dodge;
	}
	
	/// <summary>
	/// Resets both start and stop flags so the emitter is created and removed once in this
	/// playback.
	/// </summary>
	public void PlaySkiffAttackAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("gus_skiffatk");
		skiffAttackParticleMessage = false;
		skiffAttackParticleStopMessage = false;
		currentAnimState = GusAnimState.SkiffAttack;
	}
}
