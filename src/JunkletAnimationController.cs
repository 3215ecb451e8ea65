/*
 * Runs the Junklet's Animation component as a small state machine. A caller picks a state through
 * one of the Play methods, each of which stores the CombatScript, sets the wrap mode, cross-fades
 * to a named clip and records the state. Update then polls that state every frame. Enter and Hit
 * fall back to a looping idle when their one-shot clip stops. The attack reports damage once past
 * the clip's midpoint and reports completion when the clip ends, and the KO state reports
 * completion the same way.
 */
using UnityEngine;

// Anim controller
public class JunkletAnimationController : MonoBehaviour {

	public enum JunkletAnimState { EnterArena, Idle, Set, NormalAttack, Unset, Hit, Die };

	public Animation animationTarget;
	public JunkletAnimState currentAnimState;

	/// <summary>
	/// Stored by every Play method; only the attack and KO states call it, and those states are
	/// entered only through Play methods.
	/// </summary>
	private CombatScript combatController;
	/// <summary>
	/// One-shot latch so EnemyDamageThisFrame fires once per attack; PlayAtk1Animation clears it.
	/// </summary>
	private bool damageMessageSent;

	void Start () 
	{
		// Until a Play method is called, Update waits for whatever clip is playing to stop and
		// then moves to idle.
		currentAnimState = JunkletAnimState.EnterArena;
	}
	
	void Update () 
	{
		switch(currentAnimState)
		{
			case JunkletAnimState.EnterArena:
			{
				// Under WrapMode.Once the enter clip stops by itself, so isPlaying turns false
				// when it ends.
				if(!animationTarget.isPlaying)
				{
					animationTarget.wrapMode = WrapMode.Loop;
					Debug.Log ("JunkletAnimState - Enter to Idle");
					animationTarget.CrossFade("junklet_idle");
					currentAnimState = JunkletAnimState.Idle;
				}
			}break;
			case JunkletAnimState.Set:
			{
			}break;
			case JunkletAnimState.Idle:
			{
				
			}break;
			case JunkletAnimState.NormalAttack:
			{
				if(!damageMessageSent)
				{
					// normalizedTime is elapsed time over clip length, so a 1.2 second clip
					// crosses 0.5 at 0.6 seconds.
					if(animationTarget["junklet_atk"].normalizedTime > 0.5f)
					{
						damageMessageSent = true;
						combatController.EnemyDamageThisFrame();
					}
				}
				
				// After the clip stops, EnemyAttackFinished is called on each frame until a Play
				// method changes the state.
				if(!animationTarget.isPlaying)
				{
					combatController.EnemyAttackFinished();
				}
				
			}break;
			case JunkletAnimState.Unset:
			{
			}break;
			// Hit returns to idle on its own, and idle loops again, as on the return from Enter.
			case JunkletAnimState.Hit:
			{
				if(!animationTarget.isPlaying)
				{
					animationTarget.wrapMode = WrapMode.Loop;
					animationTarget.CrossFade("junklet_idle");
					currentAnimState = JunkletAnimState.Idle;
				}
			}break;
			case JunkletAnimState.Die:
			{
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
		animationTarget.CrossFade("junklet_enter");
		currentAnimState = JunkletAnimState.EnterArena;
	}
	
	public void PlayIdleAnimation(CombatScript callback)
	{
		combatController = callback;
		// Loop keeps idle playing, so the Idle state never waits for the clip to end.
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget.CrossFade("junklet_idle");
		currentAnimState = JunkletAnimState.Idle;
	}
	
	public void PlaySetAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("junklet_set");
		currentAnimState = JunkletAnimState.Set;
	}
	
	public void PlayUnsetAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("junklet_unset");
		currentAnimState = JunkletAnimState.Unset;
	}
	
	public void PlayAtk1Animation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("junklet_atk");
		// Cleared before the state changes so this attack can report damage again.
		damageMessageSent = false;
		currentAnimState = JunkletAnimState.NormalAttack;
	}
	
	public void PlayHitAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("junklet_hit");
		currentAnimState = JunkletAnimState.Hit;
	}
	
	public void PlayKOAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("junklet_KO");
		currentAnimState = JunkletAnimState.Die;
	}
}
