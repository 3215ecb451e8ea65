/*
 * Drives one enemy's legacy Animation component through a small state machine. Each public Play
 * method stores the CombatScript to call back, sets the wrap mode, cross-fades a named clip and
 * sets currentAnimState. Update then polls the playing clip each frame. Enter and Hit fall back to
 * the looping idle clip when they end, while attack and KO report to the combat script instead.
 * combatController is set only by the Play methods, so one of them must run before the attack or
 * KO state is reached.
 */
using UnityEngine;

public class AlumiknightAnimationController : MonoBehaviour
{
	public Animation animationTarget;
	private CombatScript combatController;
	/// <summary>
	/// Makes the mid-attack damage call fire once per attack; PlayAtk1Animation clears it.
	/// </summary>
	private bool damageMessageSent;

	//enumerator for tracking the state.
	public enum AlumiknightAnimState
	{
		EnterArena,	//0
		Idle,		//1
		Set,		//2
		NormalAttack,	//3
		Unset,		//4
		Hit,		//5
		Die		//6
	}

	/// <summary>
	/// Update's switch reads this every frame; the Play methods are the only code here that change
	/// it, apart from the Enter and Hit fallbacks.
	/// </summary>
	public AlumiknightAnimState currentAnimState;
	
	// Use this for initialization
	void Start ()
	{
		// No clip is started here, so if nothing is playing the first Update finds the enter state
		// finished and switches straight to idle.
		currentAnimState = AlumiknightAnimState.EnterArena;
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (currentAnimState)
		{	
		case AlumiknightAnimState.EnterArena:
			//once the enter animation is done, go to idle
			if (!animationTarget.isPlaying)
			{
				animationTarget.wrapMode = WrapMode.Loop;
				Debug.Log ("AlumiknightAnimState - Enter to Idle");
				animationTarget.CrossFade("alumk_idle");
				currentAnimState = AlumiknightAnimState.Idle;
			}
			break;

		// Set and Unset have no follow-up; they hold until the next Play call.
		case AlumiknightAnimState.Set:
			break;

		case AlumiknightAnimState.Idle:
			break;

		case AlumiknightAnimState.NormalAttack:
			if (!damageMessageSent)
			{
				// normalizedTime passes 0.5 halfway through the clip, so a 2 s attack deals its
				// damage just after 1 s.
				if (animationTarget["alumk_atk"].normalizedTime > 0.5f)
				{
					damageMessageSent = true;
					combatController.EnemyDamageThisFrame();
				}
			}
			
			//when attack anim finishes, send the finish message to combat
			if (!animationTarget.isPlaying)
			{
				// This case never changes the state, so the call repeats each frame until a Play
				// method sets a new state.
				combatController.EnemyAttackFinished();
			}
			break;

		case AlumiknightAnimState.Unset:
			break;

		case AlumiknightAnimState.Hit:
			//return to idle if no animation is playing
			if (!animationTarget.isPlaying)
			{
				animationTarget.wrapMode = WrapMode.Loop;
				animationTarget.CrossFade("alumk_idle");
				currentAnimState = AlumiknightAnimState.Idle;
			}
			break;

		case AlumiknightAnimState.Die:
			//when KO anim finishes, send the finish message to combat
			if (!animationTarget.isPlaying)
			{
				// As with the attack, the state stays Die, so this call repeats each frame until
				// another Play call.
				combatController.EnemyKOFinished();
			}
			break;
		}
	}
	
	public void PlayEnterAnimation(CombatScript callback)
	{
		combatController = callback;
		
		// With WrapMode.Once, isPlaying turns false when the clip ends, which the EnterArena case
		// in Update waits for.
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("alumk_enter");
		currentAnimState = AlumiknightAnimState.EnterArena;
	}
	
	public void PlayIdleAnimation(CombatScript callback)
	{
		combatController = callback;
		
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget.CrossFade("alumk_idle");
		currentAnimState = AlumiknightAnimState.Idle;
	}
	
	public void PlaySetAnimation(CombatScript callback)
	{
		combatController = callback;
		
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("alumk_set");
		currentAnimState = AlumiknightAnimState.Set;
	}
	
	public void PlayUnsetAnimation(CombatScript callback)
	{
		combatController = callback;
		
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("alumk_unset");
		currentAnimState = AlumiknightAnimState.Unset;
	}
	
	public void PlayAtk1Animation(CombatScript callback)
	{
		combatController = callback;
		
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("alumk_atk");
		
		// Cleared before the state changes so the new attack can send its own damage call.
		damageMessageSent = false;
		currentAnimState = AlumiknightAnimState.NormalAttack;
	}
	
	public void PlayHitAnimation(CombatScript callback)
	{
		combatController = callback;
		
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("alumk_hit");
		currentAnimState = AlumiknightAnimState.Hit;
	}
	
	public void PlayKOAnimation(CombatScript callback)
	{
		combatController = callback;
		
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("alumk_KO");
		currentAnimState = AlumiknightAnimState.Die;
	}

}
