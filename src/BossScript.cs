using UnityEngine;

public class BossScript : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	/// <summary>
	/// Called by an animation event, so the name must match the event in the clip.
	/// </summary>
	public void StunMonster()
	{
		//in the animation, we call this animation event to stun the monster to allow the player a chance to move around if needed.
	}
	
	/// <summary>
	/// Also an animation event target, so this name must stay unchanged.
	/// </summary>
	public void SpawnStars()
	{
		//in the animation, we call this animation event to make the stars appear on screen
	}
}
