/*
 * Plays the skiff's looping hover clip or one of two one-shot attack clips, and records which one
 * is current. Update switches on that state but does nothing in any case. Nothing here returns the
 * skiff to hover after an attack, so PlayIdleAnimation has to be called for that.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkiffAnimationController : MonoBehaviour
{
	public enum SkiffAnimState
	{
		Idle,
		GusAttack,
		NicoAttack
	};
	
	public Animation animationTarget;
  private List<GameObject> particleList;
	
  // setup status
  public SkiffAnimState currentAnimState;
	
	void Start ()
	{
     // init attributes
     currentAnimState = SkiffAnimState.Idle;
	}
	
	void Update ()
	{
		switch(currentAnimState)
		{
			case SkiffAnimState.GusAttack:
			break;
			
			case SkiffAnimState.NicoAttack:
			break;
			
			case SkiffAnimState.Idle:
			break;

			default:
			break;
		}
	}
	
	public void PlayIdleAnimation()
	{
    animationTarget.wrapMode = WrapMode.Loop;
    animationTarget.CrossFade("skiff_idle_hover");
    currentAnimState=SkiffAnimState.Idle;	
	}
	
	public void PlayGusSkiffAnimation()
	{
    animation.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("skiff_gusatk");
    currentAnimState=SkiffAnimState.GusAttack;		
	}

	public void PlayNicoSkiffAnimation()
	{
    animation.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("skiff_nicoatk");
    currentAnimState=SkiffAnimState.NicoAttack;		
	}

}
