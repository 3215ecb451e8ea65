/*
 * Plays the Pollutaur's combat clips through CrossFade, using a state machine like Nico's but with
 * fewer states. Play methods store the CombatScript callback and switch the state. Update calls
 * EnemyDamageThisFrame once per attack and reports the ends of attacks and the KO, while Enter and
 * Hit fall back to a looping idle.
 */
using UnityEngine;

public class PollutaurAnimationController : MonoBehaviour {

	private CombatScript combatController;
	public Animation animationTarget;
	
	public enum PollutaurAnimState {
		EnterArena,
		Idle,
		Set,
		NormalAttack,
		Unset,
		Hit,
		Die
	}
	/// <summary>
	/// Cleared by PlayAtk1Animation so each attack deals damage once.
	/// </summary>
	private bool damageMessageSent = false;
	
	public PollutaurAnimState currentAnimState;
	// Use this for initialization
	void Start () {
		currentAnimState = PollutaurAnimState.EnterArena;
	}
	
	// Update is called once per frame
	void Update () {
		switch (currentAnimState) {
		case PollutaurAnimState.EnterArena: {
			// The enter clip runs once, then the idle loops.
			if (!animationTarget.isPlaying) {
				animationTarget.wrapMode = WrapMode.Loop;
				Debug.Log("PollutaurAnimState - Enter to Idle");
				animationTarget.CrossFade("pollutaur_idle");
				currentAnimState = PollutaurAnimState.Idle;
			}
			break;
		}
		case PollutaurAnimState.Set: {
			break;
		}
		case PollutaurAnimState.Idle: {
			break;
		}
		case PollutaurAnimState.NormalAttack: {
			// Damage fires once, halfway through the attack clip; this 0.5 is fixed here rather
			// than set in the inspector.
			if (!damageMessageSent && this.animationTarget["pollutaur_atk"].normalizedTime > 0.5f) {
				damageMessageSent = true;
				combatController.EnemyDamageThisFrame();
			}
			// This keeps calling EnemyAttackFinished every frame while the clip is stopped, until
			// a Play method changes the state.
			if (!animationTarget.isPlaying) {
				combatController.EnemyAttackFinished();
			}
			break;
		}
		case PollutaurAnimState.Unset: {
			break;
		}
		case PollutaurAnimState.Hit: {
			// Hit goes back to idle without a callback; idle loops again after the Once mode
			// PlayHitAnimation set.
			if (!animationTarget.isPlaying) {
				animationTarget.wrapMode = WrapMode.Loop;
				animationTarget.CrossFade("pollutaur_idle");
				currentAnimState = PollutaurAnimState.Idle;
			}
			break;
		}
		case PollutaurAnimState.Die: {
			// Die never leaves its state, so EnemyKOFinished repeats each frame after the KO clip
			// ends.
			if (!animationTarget.isPlaying) {
				combatController.EnemyKOFinished();
			}
			break;
		}
		}
	}
	
	public void PlayEnterAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		// CrossFade blends from the current clip instead of cutting, and the Once mode lets
		// EnterArena see the end.
		this.animationTarget.CrossFade("pollutaur_enter");
		this.currentAnimState = PollutaurAnimState.EnterArena;
	}
	
	public void PlayIdleAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Loop;
		this.animationTarget.CrossFade("pollutaur_idle");
		this.currentAnimState = PollutaurAnimState.Idle;
	}
	
	public void PlaySetAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.CrossFade("pollutaur_set");
		this.currentAnimState = PollutaurAnimState.Set;
	}
	
	public void PlayUnsetAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.CrossFade("pollutaur_unset");
		this.currentAnimState = PollutaurAnimState.Unset;
	}
	
	public void PlayAtk1Animation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.CrossFade("pollutaur_atk");
		this.damageMessageSent = false;
		this.currentAnimState = PollutaurAnimState.NormalAttack;
	}
	
	public void PlayHitAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.CrossFade("pollutaur_hit");
		this.currentAnimState = PollutaurAnimState.Hit;
	}
	
	public void PlayKOAnimation(CombatScript callback) {
		this.combatController = callback;
		this.animationTarget.wrapMode = WrapMode.Once;
		this.animationTarget.CrossFade("pollutaur_KO");
		this.currentAnimState = PollutaurAnimState.Die;
	}
}
