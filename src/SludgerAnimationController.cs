/*
 * Runs the Sludger enemy's animations as a state machine over a legacy Animation component. Each
 * Play method stores the CombatScript to call back, picks loop or once wrap mode, cross-fades to
 * its sludger clip and sets the state that Update then checks. Update turns a finished enter or
 * hit clip into looping idle. It calls the combat script once at the attack's midpoint, and again
 * each frame after the attack or KO clip stops. Set, Unset and Idle wait for the next Play call.
 */
using UnityEngine;

public class SludgerAnimationController : MonoBehaviour
{
  public enum SludgerAnimState
  {
    EnterArena,
    Idle,
    Set,
    NormalAttack,
    Unset,
    Hit,
    Die,
  }
	
 	public Animation animationTarget;
  private CombatScript combatController;
  /// <summary>
  /// True once this attack's damage call has been made; only PlayAtk1Animation resets it.
  /// </summary>
  private bool damageMessageSent;
	
  public SludgerAnimState currentAnimState;
	
	void Start ()
	{
    currentAnimState = SludgerAnimState.EnterArena;
  }
    
	void Update ()
	{
    // animation state machine
		
    switch(currentAnimState)
    {
      case SludgerAnimState.EnterArena:
        if( !animationTarget.isPlaying)
        {
          animationTarget.wrapMode = WrapMode.Loop;
          Debug.Log("SludgerAnimState - Enter to Idle");
          animationTarget.CrossFade("sludger_idle");
          currentAnimState=SludgerAnimState.Idle;
        }		
      break;

      case SludgerAnimState.Set:
      {
      }
      break;

      case SludgerAnimState.Idle:
      {
      }
      break;

      case SludgerAnimState.NormalAttack:
      {
		      // Indexing by clip name reads that clip's own progress. At 0.4 nothing happens; the
		      // first frame past 0.5 sends damage and sets the flag.
		      if( !damageMessageSent && animationTarget["sludger_atk"].normalizedTime > 0.5f)
		      {
			      damageMessageSent = true;
			      combatController.EnemyDamageThisFrame();
		      }
		      
          // This call repeats on each frame after the clip stops, because the state stays
          // NormalAttack until a Play method replaces it.
          if( !animationTarget.isPlaying)
          {
            combatController.EnemyAttackFinished();
          }	      
      }
      break;

      case SludgerAnimState.Unset:
      {
      }
      break;
			
      case SludgerAnimState.Hit:
      {
        if( !animationTarget.isPlaying)
        {
          animationTarget.wrapMode = WrapMode.Loop;
          animationTarget.CrossFade("sludger_idle");
          currentAnimState=SludgerAnimState.Idle;
        }
      }
      break;
			
      case SludgerAnimState.Die:
      {
	      if( !animationTarget.isPlaying)
        {
          combatController.EnemyKOFinished();
        }
			}
		  break;
    }
	}
      
  public void PlayEnterAnimation(CombatScript callback)
  {
    combatController = callback;

    animationTarget.wrapMode = WrapMode.Once;
    animationTarget.CrossFade("sludger_enter");
    currentAnimState=SludgerAnimState.EnterArena;
  }

  public void PlayIdleAnimation(CombatScript callback)
  {
    combatController = callback;

    animationTarget.wrapMode = WrapMode.Loop;
    animationTarget.CrossFade("sludger_idle");
    currentAnimState=SludgerAnimState.Idle;
  }

  public void PlaySetAnimation(CombatScript callback)
  {
    combatController = callback;

    animationTarget.wrapMode = WrapMode.Once;
    animationTarget.CrossFade("sludger_set");
    currentAnimState=SludgerAnimState.Set;
  }

  public void PlayUnsetAnimation(CombatScript callback)
  {
    combatController = callback;
	  
    animationTarget.wrapMode = WrapMode.Once;
    animationTarget.CrossFade("sludger_unset");
    currentAnimState=SludgerAnimState.Unset;
  }

  public void PlayAtk1Animation(CombatScript callback)
  {
    combatController = callback;

    animationTarget.wrapMode = WrapMode.Once;
    animationTarget.CrossFade("sludger_atk");
    // Cleared before the state is entered, so the next attack also gets its midpoint damage call.
    damageMessageSent = false;
    currentAnimState = SludgerAnimState.NormalAttack;
  }

  public void PlayHitAnimation(CombatScript callback)
  {
    combatController = callback;
	  
    animationTarget.wrapMode = WrapMode.Once;
    animationTarget.CrossFade("sludger_hit");
    currentAnimState=SludgerAnimState.Hit;
  }
	
  public void PlayKOAnimation(CombatScript callback)
  {
    combatController = callback;
	  
    animationTarget.wrapMode = WrapMode.Once;
    animationTarget.CrossFade("sludger_KO");		
    currentAnimState=SludgerAnimState.Die;
  }

}
