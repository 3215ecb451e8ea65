/*
 * Drives Nico's legacy Animation component through a small state machine for combat. Each public
 * Play method stores the CombatScript to call back, sets the wrap mode, starts a nico_* clip,
 * clears that clip's one-shot effect flags and switches the state. Every frame, Update reads the
 * current clip's normalizedTime to fire damage callbacks and spawn particle emitters once per
 * play, and reports to CombatScript when attack clips end. Most emitters are kept in particleList
 * and destroyed during Idle once they have no children left. Start must run before Update, because
 * particleList is created there.
 */
using UnityEngine;
using System.Collections.Generic;

public class NicoAnimationController : MonoBehaviour {
	/// <summary>
	/// Only EnterArena, Dodge and Hit switch themselves to Idle when their clip stops. Every other
	/// state stays where it is until a Play method is called.
	/// </summary>
	public enum NicoAnimState {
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
		Victory
	}
	/// <summary>
	/// Holds every nico_* clip that this class plays by name, and is read in every state, so it
	/// must be assigned.
	/// </summary>
	public Animation animationTarget;
	/// <summary>
	/// Emitters spawned by every effect except the team-attack spray; entries are removed and
	/// destroyed only in the Idle state.
	/// </summary>
	List<GameObject> particleList;

	/// <summary>
	/// Each effect group below pairs a normalizedTime threshold, a prefab, a world-space offset
	/// from Nico's position and a private flag. The flag keeps the effect from firing more than
	/// once per play, and the matching Play method clears it.
	/// </summary>
	public float attackParticleDelay = 0.5f;
	public GameObject attackParticle;
	public Vector3 attackParticleOffset;
	bool attackParticleMessge = false;

	/// <summary>
	/// The start and stop thresholds bracket the life of the spray emitter. With the defaults of
	/// 0.1 and 0.5, the spray exists from 10% to 50% of the nico_combo_atk clip.
	/// </summary>
	public float teamAttackDelayStart = 0.1f;
	public float teamAttackDelayStop = 0.5f;
	public GameObject teamAttackParticle;
	public Vector3 teamAttackParticleOffset;
	/// <summary>
	/// Kept apart from particleList because it is destroyed at the stop threshold, not by the Idle
	/// cleanup.
	/// </summary>
	private GameObject sprayingEmitter = null;
	bool teamAttackParticleMessage = false;
	bool teamAttackParticleMessageStop = false;

	public float skiffAttack1Delay = 0.5f;
	public GameObject skiffAttackParticle1;
	public Vector3 skiffAttackParticle1Offset;
	bool skiffAttackParticle1Message = false;

	public float skiffAttack2Delay = 0.5f;
	public GameObject skiffAttackParticle2;
	public Vector3 skiffAttackParticle2Offset;
	bool skiffAttackParticle2Message = false;

	public float hitParticleDelay1 = 0.5f;
	public GameObject hitParticle1;
	public Vector3 hitParticle1Offset;
	bool hitParticleMessage1 = false;
	public float hitParticleDelay2 = 0.5f;
	public GameObject hitParticle2;
	public Vector3 hitParticle2Offset;
	bool hitParticleMessage2 = false;
	
	public float KOparticleDelay1 = 0.5f;
	public GameObject KO_Particle1;
	public Vector3 KO_Particle1Offset;
	bool KOparticleMessage1 = false;
	public float KOparticleDelay2 = 0.5f;
	public GameObject KO_Particle2;
	public Vector3 KO_Particle2Offset;
	bool KOparticleMessage2 = false;

	public float dodgeParticleDelay = 0.5f;
	public GameObject dodgeParticle;
	public Vector3 dodgeParticleOffset;
	bool dodgeParticleMessage = false;

	public float readyParticleDelay = 0.5f;
	public GameObject readyParticle;
	public Vector3 readyParticleOffset;
	bool readyParticleMessage = false;

	/// <summary>
	/// Set by every Play method and null before the first call, so the attack states need a Play
	/// call before Update reaches them.
	/// </summary>
	private CombatScript combatController;
	private Transform thisTransform;
	public NicoAnimState currentAnimState;
	// Use this for initialization
	void Start () {
		currentAnimState = NicoAnimState.EnterArena;
		thisTransform = transform;
		particleList = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update () {
		switch (currentAnimState) {
		case NicoAnimState.EnterArena: {
			// PlayEnterAnimation plays the enter clip with WrapMode.Once, so isPlaying turns false
			// when it ends and the looping idle takes over.
			if (!animationTarget.isPlaying) {
				animationTarget.wrapMode = WrapMode.Loop;
				animationTarget.Play("nico_idle");
				currentAnimState = NicoAnimState.Idle;
			}
			break;
		}
		case NicoAnimState.Set: {
			break;
		}
		case NicoAnimState.Idle: {
			// An emitter is removed and destroyed once its transform has no child transforms left.
			for (int i = 0; i < particleList.Count; i++) {
				if (particleList[i].transform.GetChildCount() < 1) {
					GameObject removeMe = particleList[i];
					particleList.RemoveAt(i);
					Destroy(removeMe);
				}
			}
			break;
		}
		case NicoAnimState.NormalAttack: {
			// normalizedTime runs from 0 to 1 over one play of a Once clip. With the default of
			// 0.5 on a 1.2 s clip, this fires about 0.6 s in.
			if (!attackParticleMessge && this.animationTarget["nico_atk"].normalizedTime > attackParticleDelay) {
				attackParticleMessge = true;
				// The damage callback runs even when no particle prefab is assigned.
				combatController.NicoDamageThisFrame();
				if (attackParticle != null) {					
					// The offset is added in world space and is not rotated with Nico: at (2,0,5)
					// with an offset of (0,1,0), the emitter spawns at (2,1,5).
					Vector3 position = new Vector3();
					position.x = this.thisTransform.position.x + attackParticleOffset.x;
					position.y = this.thisTransform.position.y + attackParticleOffset.y;
					position.z = this.thisTransform.position.z + attackParticleOffset.z;
					GameObject emitter = (GameObject)Instantiate(attackParticle, position, this.thisTransform.rotation);
					particleList.Add(emitter);
				}
			}
			// The state is not changed here, so this callback repeats every frame while the clip
			// is stopped, until CombatScript starts another animation.
			if (!animationTarget.isPlaying) {
				combatController.NicoAttackFinished();
			}
			break;
		}
		case NicoAnimState.TeamAttack: {
			if (!teamAttackParticleMessage && this.animationTarget["nico_combo_atk"].normalizedTime > teamAttackDelayStart) {
				teamAttackParticleMessage = true;
				combatController.TeamDamageThisFrame();
				if (teamAttackParticle != null) {
					// The hand is looked up by tag at spawn time, so an object tagged NicoRHand
					// must exist then.
					Transform nicoParticleLocation = GameObject.FindWithTag("NicoRHand").transform;
					sprayingEmitter = (GameObject)Instantiate(teamAttackParticle);
					// The spray is parented to the hand so it follows the hand during the clip,
					// using the offset and rotation in the hand's local space.
					sprayingEmitter.transform.parent = nicoParticleLocation;
					sprayingEmitter.transform.localPosition = teamAttackParticleOffset;
					sprayingEmitter.transform.localRotation = Quaternion.Euler(180.0f, 90.0f, 0.0f);
				}
			}
			if (!teamAttackParticleMessageStop && this.animationTarget["nico_combo_atk"].normalizedTime > teamAttackDelayStop) {
				Debug.Log("Nico Team Up - Shutdown spray emitter");
				teamAttackParticleMessageStop = true;
				// Runs once per play, at the stop threshold.
				Destroy(sprayingEmitter);
				sprayingEmitter = null;
			}
			if (!animationTarget.isPlaying) {
				// Clears the reference when the clip ends, before handing control back through
				// TeamAttackFinished.
				sprayingEmitter = null;
				combatController.TeamAttackFinished();
			}
			break;
		}
		case NicoAnimState.SkiffAttack: {
			// Only the first skiff threshold deals damage; the second only spawns the second
			// emitter. The two thresholds are checked independently, so if they are equal both
			// fire on the same frame.
			if (!skiffAttackParticle1Message && this.animationTarget["nico_skiffatk"].normalizedTime > skiffAttack1Delay) {
				skiffAttackParticle1Message = true;
				combatController.NicoSkiffDamageThisFrame();
				
				if (skiffAttackParticle1 != null) {
					Vector3 position = new Vector3();
					position.x = this.thisTransform.position.x + skiffAttackParticle1Offset.x;
					position.y = this.thisTransform.position.y + skiffAttackParticle1Offset.y;
					position.z = this.thisTransform.position.z + skiffAttackParticle1Offset.z;
					GameObject emitter = (GameObject)Instantiate(skiffAttackParticle1, position, this.thisTransform.rotation);
					particleList.Add(emitter);
				}
			}
			// The skiff clip's second effect has its own flag and threshold.
			if (!skiffAttackParticle2Message && this.animationTarget["nico_skiffatk"].normalizedTime > skiffAttack2Delay) {
				skiffAttackParticle2Message = true;
				
				if (skiffAttackParticle2 != null) {
					Vector3 position = new Vector3();
					position.x = this.thisTransform.position.x + skiffAttackParticle2Offset.x;
					position.y = this.thisTransform.position.y + skiffAttackParticle2Offset.y;
					position.z = this.thisTransform.position.z + skiffAttackParticle2Offset.z;
					GameObject emitter = (GameObject)Instantiate(skiffAttackParticle2, position, this.thisTransform.rotation);
					particleList.Add(emitter);
				}
			}
			if (!animationTarget.isPlaying) {
				combatController.NicoSkiffAttackFinished();
			}
			break;
		}
		case NicoAnimState.Dodge: {
			// The dodge spawns an effect but sends no combat callback.
			if (!dodgeParticleMessage && this.animationTarget["nico_dodge"].normalizedTime > dodgeParticleDelay) {
				dodgeParticleMessage = true;
				
				if (dodgeParticle != null) {
					Vector3 position = new Vector3();
					position.x = this.thisTransform.position.x + dodgeParticleOffset.x;
					position.y = this.thisTransform.position.y + dodgeParticleOffset.y;
					position.z = this.thisTransform.position.z + dodgeParticleOffset.z;
					GameObject emitter = (GameObject)Instantiate(dodgeParticle, position, this.thisTransform.rotation);
					particleList.Add(emitter);
				}
			}
			// The dodge returns to the looping idle by itself, without telling CombatScript.
			if (!animationTarget.isPlaying) {
				animationTarget.wrapMode = WrapMode.Loop;
				animationTarget.Play("nico_idle");
				currentAnimState = NicoAnimState.Idle;
			}
			break;
		}
		case NicoAnimState.Ready: {
			// Ready has no end check, so it stays in this state after the clip stops until a Play
			// method changes it.
			if (!readyParticleMessage && this.animationTarget["nico_ready"].normalizedTime > readyParticleDelay) {
				readyParticleMessage = true;
				
				if (readyParticle != null) {
					Vector3 position = new Vector3();
					position.x = this.thisTransform.position.x + readyParticleOffset.x;
					position.y = this.thisTransform.position.y + readyParticleOffset.y;
					position.z = this.thisTransform.position.z + readyParticleOffset.z;
					GameObject emitter = (GameObject)Instantiate(readyParticle, position, this.thisTransform.rotation);
					particleList.Add(emitter);
				}
			}
			break;
		}
		case NicoAnimState.Unset: {
			break;
		}
		case NicoAnimState.Hit: {
			// Both hit effects read the same clip, each with its own threshold and flag.
			if (!hitParticleMessage1 && this.animationTarget["nico_hit"].normalizedTime > hitParticleDelay1) {
				hitParticleMessage1 = true;
				
				if (hitParticle1 != null) {
					Vector3 position = new Vector3();
					position.x = this.thisTransform.position.x + hitParticle1Offset.x;
					position.y = this.thisTransform.position.y + hitParticle1Offset.y;
					position.z = this.thisTransform.position.z + hitParticle1Offset.z;
					GameObject emitter = (GameObject)Instantiate(hitParticle1, position, this.thisTransform.rotation);
					particleList.Add(emitter);
				}
			}
			if (!hitParticleMessage2 && this.animationTarget["nico_hit"].normalizedTime > hitParticleDelay2) {
				hitParticleMessage2 = true;
				
				if (hitParticle2 != null) {	
					Vector3 position = new Vector3();
					position.x = this.thisTransform.position.x + hitParticle2Offset.x;
					position.y = this.thisTransform.position.y + hitParticle2Offset.y;
					position.z = this.thisTransform.position.z + hitParticle2Offset.z;
					GameObject emitter = (GameObject)Instantiate(hitParticle2, position, this.thisTransform.rotation);
					particleList.Add (emitter);
				}
			}
			// A hit returns to the looping idle without a callback, restoring the Loop mode that
			// PlayHitAnimation replaced with Once.
			if (!animationTarget.isPlaying) {
				animationTarget.wrapMode = WrapMode.Loop;
				animationTarget.Play("nico_idle");
				currentAnimState = NicoAnimState.Idle;
			}
			break;
		}
		case NicoAnimState.Victory: {
			break;
		}
		case NicoAnimState.Die: {
			// The KO state spawns up to two effects but never leaves Die and never calls back.
			if (!KOparticleMessage1 && this.animationTarget["nico_KO"].normalizedTime > KOparticleDelay1) {
				KOparticleMessage1 = true;
				
				if (KO_Particle1 != null) {
					Vector3 position = new Vector3();
					position.x = this.thisTransform.position.x + KO_Particle1Offset.x;
					position.y = this.thisTransform.position.y + KO_Particle1Offset.y;
					position.z = this.thisTransform.position.z + KO_Particle1Offset.z;
					GameObject emitter = (GameObject)Instantiate(KO_Particle1, position, this.thisTransform.rotation);
					particleList.Add(emitter);
				}
			}
			if (!KOparticleMessage2 && this.animationTarget["nico_KO"].normalizedTime > KOparticleDelay2) {
				KOparticleMessage2 = true;
				
				if (KO_Particle2 != null) {
					Vector3 position = new Vector3();
					position.x = this.thisTransform.position.x + KO_Particle2Offset.x;
					position.y = this.thisTransform.position.y + KO_Particle2Offset.y;
					position.z = this.thisTransform.position.z + KO_Particle2Offset.z;
					GameObject emitter = (GameObject)Instantiate(KO_Particle2, position, this.thisTransform.rotation);
					particleList.Add(emitter);
				}
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// WrapMode.Once lets the EnterArena state detect the end of the clip.
	/// </summary>
	public void PlayEnterAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_enter");
		this.currentAnimState = NicoAnimState.EnterArena;
	}
	
	public void PlayIdleAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Loop;
		this.animationTarget.Play("nico_idle");
		this.currentAnimState = NicoAnimState.Idle;
	}
	
	/// <summary>
	/// The set and team-set clips both map to the Set state, which does nothing per frame.
	/// </summary>
	public void PlaySetAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_set");
		this.currentAnimState = NicoAnimState.Set;
	}
	
	public void PlayTeamSetAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_combo_set");
		this.currentAnimState = NicoAnimState.Set;
	}
	
	/// <summary>
	/// The unset and team-unset clips both map to the Unset state, which does nothing per frame.
	/// </summary>
	public void PlayUnsetAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_unset");
		this.currentAnimState = NicoAnimState.Unset;
	}
	
	public void PlayTeamUnsetAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_combo_unset");
		this.currentAnimState = NicoAnimState.Unset;
	}
	
	/// <summary>
	/// The flag is cleared with each call, so repeated attacks each deal damage once.
	/// </summary>
	public void PlayAtk1Animation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_atk");
		this.attackParticleMessge = false;
		this.currentAnimState = NicoAnimState.NormalAttack;
	}
	
	/// <summary>
	/// Both spray flags are reset so that the start and the stop each happen once per team attack.
	/// </summary>
	public void PlayTeamUpAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_combo_atk");
		this.teamAttackParticleMessage = false;
		this.teamAttackParticleMessageStop = false;
		this.currentAnimState = NicoAnimState.TeamAttack;
	}
	
	public void PlayHitAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_hit");
		this.hitParticleMessage1 = false;
		this.hitParticleMessage2 = false;
		this.currentAnimState = NicoAnimState.Hit;
	}
	
	/// <summary>
	/// Victory loops and has no per-frame logic.
	/// </summary>
	public void PlayVictoryAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Loop;
		this.animationTarget.Play("nico_win");
		this.currentAnimState = NicoAnimState.Victory;
	}
	
	public void PlayKOAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_KO");
		this.KOparticleMessage1 = false;
		this.KOparticleMessage2 = false;
		this.currentAnimState = NicoAnimState.Die;
	}
	
	public void PlayDodgeAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_dodge");
		this.dodgeParticleMessage = false;
		this.currentAnimState = NicoAnimState.Dodge;
	}
	
	public void PlayReadyAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_ready");
		this.readyParticleMessage = false;
		this.currentAnimState = NicoAnimState.Ready;
	}
	/// <summary>
	/// Both skiff flags are reset, so each call gives one damage callback and up to two emitters.
	/// </summary>
	public void PlaySkiffAttackAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.Play("nico_skiffatk");
		this.skiffAttackParticle1Message = false;
		this.skiffAttackParticle2Message = false;
		this.currentAnimState = NicoAnimState.SkiffAttack;
	}
}
