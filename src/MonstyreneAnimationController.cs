/*
 * Drives a combat monster's animation through a small state machine. Each Play method stores the
 * CombatScript to report to, sets the wrap mode, cross-fades to its clip and sets the state, and
 * Update then polls that state every frame. The enter and hit states fall back to a looping idle
 * once their clip ends. An attack reports damage past its midpoint and reports that it has
 * finished once the clip stops, and KO reports once playback has stopped. Set and Unset only play
 * their clip and wait for the next Play call.
 */
using UnityEngine;

public class MonstyreneAnimationController : MonoBehaviour {
	public enum MonstyreneAnimState {
		EnterArena = 0,
		Idle,
		Set,
		NormalAttack,
		Unset,
		Hit,
		Die
	};

	public Animation animationTarget;
	
	private CombatScript combatController;
	
	/// <summary>
	/// Reset by PlayAtk1Animation, so each attack sends one damage message.
	/// </summary>
	private bool damageMessageSent = false;
	
	public MonstyreneAnimState currentAnimState;
	
	void Start () {
		currentAnimState = MonstyreneAnimState.EnterArena;
	}
	
	void Update () {
		switch (currentAnimState)
		{
			case MonstyreneAnimState.EnterArena:
			// wait for the enter animation to finish, then switch to idle
				if (!animationTarget.isPlaying) {
					// Loop makes idle repeat; the Once left by the enter animation would stop it
					// after one pass.
					animationTarget.wrapMode = WrapMode.Loop;
					Debug.Log("MonstyreneAnimState - Enter to Idle");
					animationTarget.CrossFade("monst_idle");
					currentAnimState = MonstyreneAnimState.Idle;
				}
			break;
			
			// Set and Unset have no exit of their own and stay put until a Play method is called.
			case MonstyreneAnimState.Set:
			break;
			
			case MonstyreneAnimState.Idle:
			// wait until it gets an input to do something different
			break;

			case MonstyreneAnimState.NormalAttack:
			// normalizedTime reaches 0.5 halfway through the clip, so damage is reported at its
			// midpoint.
			if (!damageMessageSent && animationTarget["monst_atk"].normalizedTime > 0.5f) {
				damageMessageSent = true;
				combatController.EnemyDamageThisFrame();
			}
			// This report, like the KO report, repeats every frame after the clip stops, until a
			// Play method changes the state.
			if (!animationTarget.isPlaying) {
				combatController.EnemyAttackFinished();
			}
			break;
			
			case MonstyreneAnimState.Unset:
			break;
			
			case MonstyreneAnimState.Hit:
			if (!animationTarget.isPlaying) {
				animationTarget.wrapMode = WrapMode.Loop;
				animationTarget.CrossFade("monst_idle");
				currentAnimState = MonstyreneAnimState.Idle;
			}
			break;
			
			case MonstyreneAnimState.Die:
			if (!animationTarget.isPlaying) {
				combatController.EnemyKOFinished();
			}
			break;
		}
	}
	
	public void PlayEnterAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("monst_enter");
		currentAnimState = MonstyreneAnimState.EnterArena;
	}
	
	public void PlayIdleAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget.CrossFade("monst_idle");
		currentAnimState = MonstyreneAnimState.Idle;
	}

	public void PlaySetAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("monst_set");
		currentAnimState = MonstyreneAnimState.Set;
	}
	
	public void PlayUnsetAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("monst_unset");
		currentAnimState = MonstyreneAnimState.Unset;
	}
	
	public void PlayAtk1Animation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("monst_atk");
		damageMessageSent = false;
		currentAnimState = MonstyreneAnimState.NormalAttack;
	}
	
	public void PlayHitAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("monst_hit");
		currentAnimState = MonstyreneAnimState.Hit;
	}
	
	public void PlayKOAnimation(CombatScript callback) {
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("monst_KO");
		currentAnimState = MonstyreneAnimState.Die;
	}
}
