/*
 * Runs the junkyard dog's Animation component as a state machine over the jdog clips. A caller
 * selects a state through a Play method, which stores the CombatScript, sets the wrap mode,
 * cross-fades and records the state. Update polls the state each frame: Enter and Hit drop back to
 * a looping idle when their one-shot clip stops, the attack reports damage once after half its
 * clip, and both attack and KO report completion once their clip has stopped. Set and Unset play
 * their clip and then wait for the next Play call.
 */
using UnityEngine;

// Anim controller
public class JunkyardDogAnimationController : MonoBehaviour {

	public enum JunkyardDogAnimState { EnterArena, Idle, Set, NormalAttack, Unset, Hit, Die };

	public Animation animationTarget;
	public JunkyardDogAnimState currentAnimState;

	/// <summary>
	/// Assigned by each Play method before any state that calls it is entered.
	/// </summary>
	private CombatScript combatController;
	/// <summary>
	/// Ensures one damage report per attack; PlayAtk1Animation resets it.
	/// </summary>
	private bool damageMessageSent;

	void Start () 
	{
		// Before any Play call, Update waits for the current clip to stop, then switches to idle.
		currentAnimState = JunkyardDogAnimState.EnterArena;
	}
	
	void Update () 
	{
		switch(currentAnimState)
		{
			case JunkyardDogAnimState.EnterArena:
			{
				// The enter clip runs under WrapMode.Once, so it ends by itself and isPlaying
				// drops to false.
				if(!animationTarget.isPlaying)
				{
					animationTarget.wrapMode = WrapMode.Loop;
					Debug.Log ("JunkyardDogAnimState - Enter to Idle");
					animationTarget.CrossFade("jdog_idle");
					currentAnimState = JunkyardDogAnimState.Idle;
				}
			}break;
			case JunkyardDogAnimState.Set:
			{
			}break;
			case JunkyardDogAnimState.Idle:
			{
				
			}break;
			case JunkyardDogAnimState.NormalAttack:
			{
				if(!damageMessageSent)
				{
					// Half of the clip's length: for a 0.8 second clip the damage report comes at
					// 0.4 seconds.
					if(animationTarget["jdog_atk"].normalizedTime > 0.5f)
					{
						damageMessageSent = true;
						combatController.EnemyDamageThisFrame();
					}
				}
				
				// Each frame after the clip ends, EnemyAttackFinished is called again until a Play
				// method sets a new state.
				if(!animationTarget.isPlaying)
				{
					combatController.EnemyAttackFinished();
				}
				
			}break;
			case JunkyardDogAnimState.Unset:
			{
			}break;
			case JunkyardDogAnimState.Hit:
			{
				// Returns to idle, which loops again after the Once wrap mode set by the hit.
				if(!animationTarget.isPlaying)
				{
					animationTarget.wrapMode = WrapMode.Loop;
					animationTarget.CrossFade("jdog_idle");
					currentAnimState = JunkyardDogAnimState.Idle;
				}
			}break;
			case JunkyardDogAnimState.Die:
			{
				// Like the attack, this keeps reporting on every frame after the KO clip stops.
				if(!animationTarget.isPlaying)
				{
					combatController.EnemyKOFinished();
				}
			}break;
			
		}//end switch
	}
	
	public void PlayEnterAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("jdog_enter");
		currentAnimState = JunkyardDogAnimState.EnterArena;
	}
	
	public void PlayIdleAnimation(CombatScript callback)
	{
		combatController = callback;
		// Looping means the Idle state has nothing to wait for.
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget.CrossFade("jdog_idle");
		currentAnimState = JunkyardDogAnimState.Idle;
	}
	
	public void PlaySetAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("jdog_set");
		currentAnimState = JunkyardDogAnimState.Set;
	}
	
	public void PlayUnsetAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("jdog_unset");
		currentAnimState = JunkyardDogAnimState.Unset;
	}
	
	public void PlayAtk1Animation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("jdog_atk");
		// Reset here so the new attack can send its damage report.
		damageMessageSent = false;
		currentAnimState = JunkyardDogAnimState.NormalAttack;
	}
	
	public void PlayHitAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("jdog_hit");
		currentAnimState = JunkyardDogAnimState.Hit;
	}
	
	public void PlayKOAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("jdog_KO");
		currentAnimState = JunkyardDogAnimState.Die;
	}
}
