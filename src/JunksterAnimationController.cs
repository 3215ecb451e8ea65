/*
 * Runs the Junkster's Animation component through the same Play-method and Update state machine as
 * the other enemy controllers, and also spawns particle prefabs at set points of the attack, hit
 * and KO clips. Each spawn is keyed to the clip's normalizedTime passing a configurable fraction
 * and is latched by a bool that the matching Play method clears, so it fires once per play.
 * Spawned objects go into particleList, which only the Idle state trims by destroying entries that
 * have no child transforms left. The attack's particle threshold is also the moment damage is
 * reported to the CombatScript.
 */
using UnityEngine;
using System.Collections.Generic;


public class JunksterAnimationController : MonoBehaviour {

	public enum JunksterAnimState { EnterArena, Idle, Set, NormalAttack, Unset, Hit, Die };
	
	public Animation animationTarget;
	public JunksterAnimState currentAnimState;
	
	private CombatScript combatController;
	private bool damageMessageSent;
	
	/// <summary>
	/// Holds every spawned particle object; it only grows outside the Idle state.
	/// </summary>
	private List<GameObject> particleList;
	/// <summary>
	/// Fraction of the attack clip (0 to 1) at which damage is reported and the attack particle
	/// spawns.
	/// </summary>
	public float attackParticleDelay = 0.5f;
	public GameObject attackParticle;
	public Vector3 attackParticleOffset;
	/// <summary>
	/// Latch for both the damage report and the attack particle; PlayAtk1Animation clears it.
	/// </summary>
	private bool attackParticleMessge;
	
	/// <summary>
	/// Used against both the hit clip and the KO clip, with the same offset and prefab.
	/// </summary>
	public float hitParticleDelay1 = 0.5f;
	public GameObject hitParticle1;
	public Vector3 hitParticle1Offset;
	private bool hitParticleMessage1;
	
	public float hitParticleDelay2 = 0.5f;
	public GameObject hitParticle2;
	public Vector3 hitParticle2Offset;
	private bool hitParticleMessage2;
	
	/// <summary>
	/// Fraction of the KO clip at which KO_Particle spawns.
	/// </summary>
	public float KOparticleDelay = 0.5f;
	public GameObject KO_Particle;
	public Vector3 KO_ParticleOffset;
	private bool KOparticleMessage;
	
	
	private Transform thisTransform;
	
	void Start () 
	{
		currentAnimState = JunksterAnimState.EnterArena;
		thisTransform = transform;
		// Start creates the list that every Update state appends to or trims.
		particleList = new List<GameObject>();
	}
	
	void Update () 
	{
		switch(currentAnimState)
		{
			case JunksterAnimState.EnterArena:
			{
				if(!animationTarget.isPlaying)
				{
					animationTarget.wrapMode = WrapMode.Loop;
					animationTarget.CrossFade("junkster_idle");
					currentAnimState = JunksterAnimState.Idle;
				}
			}break;
			case JunksterAnimState.Set:
			{
			}break;
			
			case JunksterAnimState.Idle:
			{
				// Cleanup happens only while idle, so particles from an attack or hit stay listed
				// until the state returns to Idle.
				for(int i = 0; i < particleList.Count; i++)
				{
					// An entry counts as finished once its transform has no children left.
					if(particleList[i].transform.childCount < 1)
					{
						GameObject target = particleList[i];
						particleList.RemoveAt(i);
						Destroy(target);
					}
				}
				
			}break;
			
			case JunksterAnimState.NormalAttack:
			{
				if(!attackParticleMessge)
				{
					// With the default of 0.5 this is the clip's midpoint. The damage report does
					// not depend on attackParticle, so it still fires when no prefab is set.
					if(animationTarget["junkster_atk"].normalizedTime > attackParticleDelay)
					{
						attackParticleMessge = true;
						combatController.EnemyDamageThisFrame();
						if(attackParticle != null)
						{
							// The offset is added on world axes and is not rotated by the
							// Junkster's rotation, though the spawn copies that rotation; a
							// position of (2,0,5) with offset (0,1,0) spawns at (2,1,5).
							Vector3 pOffset = new Vector3();
							pOffset.x = thisTransform.position.x + attackParticleOffset.x;
							pOffset.y = thisTransform.position.y + attackParticleOffset.y;
							pOffset.z = thisTransform.position.z + attackParticleOffset.z;
							GameObject temp = (GameObject)Instantiate(attackParticle, pOffset,thisTransform.rotation);
							particleList.Add(temp);
						}
					}
				}
				
				if(!animationTarget.isPlaying)
				{
					combatController.EnemyAttackFinished();
				}
				
			}break;
			
			case JunksterAnimState.Unset:
			{
			}break;
			
			case JunksterAnimState.Hit:
			{
				// The two latches are independent, so two particles can fire at different points
				// of one clip; if hitParticleDelay2 is smaller, the second one spawns first.
				if(!hitParticleMessage1)
				{
					if(animationTarget["junkster_hit"].normalizedTime > hitParticleDelay1)
					{
						hitParticleMessage1 = true;
						if(hitParticle1 != null)
						{
							Vector3 pOffset = new Vector3();
							pOffset.x = thisTransform.position.x + hitParticle1Offset.x;
							pOffset.y = thisTransform.position.y + hitParticle1Offset.y;
							pOffset.z = thisTransform.position.z + hitParticle1Offset.z;
							GameObject temp = (GameObject)Instantiate(hitParticle1, pOffset,thisTransform.rotation);
							particleList.Add(temp);
						}
					}
				}
				
				if(!hitParticleMessage2)
				{
					if(animationTarget["junkster_hit"].normalizedTime > hitParticleDelay2)
					{
						hitParticleMessage2 = true;
						if(hitParticle2 != null)
						{
							Vector3 pOffset = new Vector3();
							pOffset.x = thisTransform.position.x + hitParticle2Offset.x;
							pOffset.y = thisTransform.position.y + hitParticle2Offset.y;
							pOffset.z = thisTransform.position.z + hitParticle2Offset.z;
							GameObject temp = (GameObject)Instantiate(hitParticle2, pOffset,thisTransform.rotation);
							particleList.Add(temp);
						}
					}
				}
					
				
				// Going back to Idle here is also what lets particle cleanup run after a hit.
				if(!animationTarget.isPlaying)
				{
					animationTarget.wrapMode = WrapMode.Loop;
					animationTarget.CrossFade("junkster_idle");
					currentAnimState = JunksterAnimState.Idle;
				}
			}break;
			
			case JunksterAnimState.Die:
			{
				
				// The KO clip drives three thresholds, reusing the hit particles and their
				// latches, which PlayKOAnimation resets.
				if(!KOparticleMessage)
				{
					if(animationTarget["junkster_KO"].normalizedTime > KOparticleDelay)
					{
						KOparticleMessage = true;
						if(KO_Particle != null)
						{
							Vector3 pOffset = new Vector3();
							pOffset.x = thisTransform.position.x + KO_ParticleOffset.x;
							pOffset.y = thisTransform.position.y + KO_ParticleOffset.y;
							pOffset.z = thisTransform.position.z + KO_ParticleOffset.z;
							GameObject temp = (GameObject)Instantiate(KO_Particle, pOffset,thisTransform.rotation);
							particleList.Add(temp);
						}
					}
				}
				
				if(!hitParticleMessage1)
				{
					if(animationTarget["junkster_KO"].normalizedTime > hitParticleDelay1)
					{
						hitParticleMessage1 = true;
						if(hitParticle1 != null)
						{
							Vector3 pOffset = new Vector3();
							pOffset.x = thisTransform.position.x + hitParticle1Offset.x;
							pOffset.y = thisTransform.position.y + hitParticle1Offset.y;
							pOffset.z = thisTransform.position.z + hitParticle1Offset.z;
							GameObject temp = (GameObject)Instantiate(hitParticle1, pOffset,thisTransform.rotation);
							particleList.Add(temp);
						}
					}
				}
				
				if(!hitParticleMessage2)
				{
					if(animationTarget["junkster_KO"].normalizedTime > hitParticleDelay2)
					{
						hitParticleMessage2 = true;
						if(hitParticle2 != null)
						{
							Vector3 pOffset = new Vector3();
							pOffset.x = thisTransform.position.x + hitParticle2Offset.x;
							pOffset.y = thisTransform.position.y + hitParticle2Offset.y;
							pOffset.z = thisTransform.position.z + hitParticle2Offset.z;
							GameObject temp = (GameObject)Instantiate(hitParticle2, pOffset,thisTransform.rotation);
							particleList.Add(temp);
						}
					}
				}
				// As with the attack, this is called on every frame after the clip stops until the
				// state changes.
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
		animationTarget.CrossFade("junkster_enter");
		currentAnimState = JunksterAnimState.EnterArena;
	}
	
	public void PlayIdleAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget.CrossFade("junkster_idle");
		currentAnimState = JunksterAnimState.Idle;
	}
	
	public void PlaySetAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("junkster_set");
		currentAnimState = JunksterAnimState.Set;
	}
	
	public void PlayUnsetAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("junkster_unset");
		currentAnimState = JunksterAnimState.Unset;
	}
	
	public void PlayAtk1Animation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("junkster_atk");
		// Cleared so the next attack reports damage and spawns its particle again.
		attackParticleMessge = false;
		currentAnimState = JunksterAnimState.NormalAttack;
	}
	
	public void PlayHitAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("junkster_hit");
		// Both hit latches are cleared so each hit replays its two particles.
		hitParticleMessage1 = false;
		hitParticleMessage2 = false;
		currentAnimState = JunksterAnimState.Hit;
	}
	
	public void PlayKOAnimation(CombatScript callback)
	{
		combatController = callback;
		animationTarget.wrapMode = WrapMode.Once;
		animationTarget.CrossFade("junkster_KO");
		// The KO clears the hit latches too, since the Die state reuses them on the KO clip.
		KOparticleMessage = false;
		hitParticleMessage1 = false;
		hitParticleMessage2 = false;
		currentAnimState = JunksterAnimState.Die;
	}
}
