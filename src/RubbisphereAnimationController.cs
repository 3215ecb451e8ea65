/*
 * Drives the Rubbisphere enemy's legacy Animation component through a state machine that runs once
 * per frame. Each Play method stores the CombatScript to call back, sets loop or once wrap mode,
 * cross-fades to its clip and records the state. Update then checks the current clip. When the
 * one-shot enter or hit clip ends, it switches to looping idle. During the attack it sends damage
 * once at the clip's midpoint and reports when the attack ends. After the KO clip it reports the
 * knockout. Set, Unset and Idle do nothing until the next Play call.
 */
using UnityEngine;

public class RubbisphereAnimationController : MonoBehaviour
{
  public enum RubbisphereAnimState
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
  /// Makes sure the midpoint damage call fires only once per attack; only PlayAtk1Animation clears
  /// it.
  /// </summary>
  private bool damageMessageSent;
	
  public RubbisphereAnimState currentAnimState;
	
	void Start ()
	{
    // If no clip is playing, the first Update finds isPlaying false and goes straight to looping
    // idle.
    currentAnimState = RubbisphereAnimState.EnterArena;
  }
    
	void Update ()
	{
    // animation state machine
		
    switch(currentAnimState)
    {
      case RubbisphereAnimState.EnterArena:
        if( !animationTarget.isPlaying)
        {
          animationTarget.wrapMode = WrapMode.Loop;
          Debug.Log("RubbisphereAnimState - Enter to Idle");
          animationTarget.CrossFade("rubbi_idle");
          currentAnimState=RubbisphereAnimState.Idle;
        }		
      break;

      case RubbisphereAnimState.Set:
      {
      }
      break;

      case RubbisphereAnimState.Idle:
      {
      }
      break;

      case RubbisphereAnimState.NormalAttack:
      {
		      // normalizedTime measures progress in whole clip lengths, so 0.5 is the midpoint: on
		      // a 2-second clip, damage is sent on the first frame after about 1 second.
		      if( !damageMessageSent && animationTarget["rubbi_atk"].normalizedTime > 0.5f)
		      {
			      damageMessageSent = true;
			      combatController.EnemyDamageThisFrame();
		      }
		      
          // The state is not changed here, so EnemyAttackFinished is called on every frame after
          // the clip ends, until a Play method sets a different state.
          if( !animationTarget.isPlaying)
          {
            combatController.EnemyAttackFinished();
          }	      
      }
      break;

      case RubbisphereAnimState.Unset:
      {
      }
      break;
			
      case RubbisphereAnimState.Hit:
      {
        if( !animationTarget.isPlaying)
        {
          animationTarget.wrapMode = WrapMode.Loop;
          animationTarget.CrossFade("rubbi_idle");
          currentAnimState=RubbisphereAnimState.Idle;
        }
      }
      break;
			
      case RubbisphereAnimState.Die:
      {
	      // As with the attack, EnemyKOFinished is called again each frame until a Play method
	      // changes the state.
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
    animationTarget.CrossFade("rubbi_enter");
    currentAnimState=RubbisphereAnimState.EnterArena;
  }

  public void PlayIdleAnimation(CombatScript callback)
  {
    combatController = callback;

    animationTarget.wrapMode = WrapMode.Loop;
    animationTarget.CrossFade("rubbi_idle");
    currentAnimState=RubbisphereAnimState.Idle;
  }

  public void PlaySetAnimation(CombatScript callback)
  {
    combatController = callback;

    animationTarget.wrapMode = WrapMode.Once;
    animationTarget.CrossFade("rubbi_set");
    currentAnimState=RubbisphereAnimState.Set;
  }

  public void PlayUnsetAnimation(CombatScript callback)
  {
    combatController = callback;

    animationTarget.wrapMode = WrapMode.Once;
    animationTarget.CrossFade("rubbi_unset");
    currentAnimState=RubbisphereAnimState.Unset;
  }

  public void PlayAtk1Animation(CombatScript callback)
  {
    combatController = callback;

    animationTarget.wrapMode = WrapMode.Once;
    animationTarget.CrossFade("rubbi_atk");
    damageMessageSent = false;
    currentAnimState = RubbisphereAnimState.NormalAttack;
  }

  public void PlayHitAnimation(CombatScript callback)
  {
    combatController = callback;

    animationTarget.wrapMode = WrapMode.Once;
    animationTarget.CrossFade("rubbi_hit");
    currentAnimState=RubbisphereAnimState.Hit;
  }
	
  public void PlayKOAnimation(CombatScript callback)
  {
    combatController = callback;

    animationTarget.wrapMode = WrapMode.Once;
    animationTarget.CrossFade("rubbi_KO");		
    currentAnimState=RubbisphereAnimState.Die;
  }

}
