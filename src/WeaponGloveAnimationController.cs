/*
 * Plays the glove weapon's idle, ready and attack clips on request and records which one was last
 * started. Update's switch takes no action in any state, so nothing returns the glove to idle
 * after the one-shot attack clip ends; callers must call PlayIdleAnimation or PlayReadyAnimation
 * themselves.
 */
using UnityEngine;

public class WeaponGloveAnimationController : MonoBehaviour {

	public Animation animationTarget = null;
	public enum GloveAnimState {
		Idle,
		Attack, 
		Ready
	}
	public GloveAnimState currentAnimState = GloveAnimState.Idle;
	
	// Use this for initialization
	void Start ()
	{
		currentAnimState = GloveAnimState.Idle;
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch(currentAnimState)
		{
		case GloveAnimState.Idle:
			break;
		case GloveAnimState.Ready:
			break;
		case GloveAnimState.Attack:
			break;

		}
	}
	
	/* ANIMATION ACTIONS */
	
	public void PlayIdleAnimation()
	{
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget.Play("wpn_glove_idle");
		currentAnimState = GloveAnimState.Idle;
	}
	
	public void PlayReadyAnimation()
	{
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget.Play("wpn_glove_ready");
		currentAnimState = GloveAnimState.Ready;
	}
	
	public void PlayAtk1Animation()
	{
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("wpn_glove_atk");
		currentAnimState = GloveAnimState.Attack;
	}
}
