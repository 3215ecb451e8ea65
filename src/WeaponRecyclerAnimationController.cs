/*
 * Plays the recycler weapon's clips on request and records the last one started in
 * currentAnimState. Idle and ready loop, while unset and attack play once.
 */
using UnityEngine;

public class WeaponRecyclerAnimationController : MonoBehaviour {

	public Animation animationTarget = null;
	public enum RecyclerAnimState {
		Idle,
		Attack, 
		Ready,
		Unset
	}
	/// <summary>
	/// Start assigns Idle again, which overrides any value set in the Inspector.
	/// </summary>
	public RecyclerAnimState currentAnimState = RecyclerAnimState.Idle;
	
	// Use this for initialization
	void Start ()
	{
		currentAnimState = RecyclerAnimState.Idle;
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch(currentAnimState)
		{
		case RecyclerAnimState.Idle:
			break;
		case RecyclerAnimState.Ready:
			break;
		case RecyclerAnimState.Unset:
			// Only the Unset state is followed up: once the one-shot unset clip stops, the
			// recycler returns to looping idle by itself, while an attack clip leaves the state at
			// Attack until another Play call.
			if(!animationTarget.isPlaying)
			{
				animationTarget.wrapMode = WrapMode.Loop;
				animationTarget.Play("wpn_recycler_idle");
				currentAnimState = RecyclerAnimState.Idle;
			}
			break;
		case RecyclerAnimState.Attack:
			break;
		}
	}
	
	/* ANIMATION ACTIONS */
	
	public void PlayIdleAnimation()
	{
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget.Play("wpn_recycler_idle");
		currentAnimState = RecyclerAnimState.Idle;
	}
	
	public void PlayReadyAnimation()
	{
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget.Play("wpn_recycler_ready");
		currentAnimState = RecyclerAnimState.Ready;
	}
	
	public void PlayUnsetAnimation()
	{
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("wpn_recycler_unset");
		currentAnimState = RecyclerAnimState.Unset;
	}
	
	public void PlayAtk1Animation()
	{
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.Play("wpn_recycler_atk");
		currentAnimState = RecyclerAnimState.Attack;
	}
}
