/*
 * Drives the truck's clip playback from a small numeric state and tells TapControl when one-shot
 * reactions end. The Play methods start a clip and set handling_obstacle. Update watches that clip
 * and, when it ends, switches back to looping idle, clears the state and calls ObstacleResume.
 * With no reaction pending, Update picks move or idle from the CharacterController's horizontal
 * speed. A hit also opens a timed invulnerability window, and CheckHit ignores hits while it is
 * open.
 */
using UnityEngine;

public class TruckAnimationController : MonoBehaviour
{
    public Animation animationTarget;

    TapControl playerControl = null;
    Transform spawnedHitParticle;
    public GameObject hitParticle;
    Transform spawnedPickupParticle;
    public GameObject pickupParticle;
    private CharacterController thisCharacter;
    private Transform thisTransform;

    /// <summary>
    /// 0 means regular movement, 1 to 3 the three obstacle clips, 4 pickup, 5 hull extend and 6
    /// hit; only Update clears a non-zero value, and only after its clip finishes.
    /// </summary>
    int handling_obstacle = 0;
    bool isInvulnerable = false;
    float invulnerableTimer = 0f;
    /// <summary>
    /// Length in seconds of the invulnerability window set by a hit or by MakeInvulnerable; with
    /// the default of 4, CheckHit ignores hits for 4 seconds.
    /// </summary>
    [SerializeField]
    private float invulnerableTime = 4f;

    /**
     * Assigns the character controller to be used by the animation script.
     */
    void Start()
    {
        thisCharacter = (CharacterController)GetComponent(typeof(CharacterController));
        playerControl = (TapControl)gameObject.GetComponent(typeof(TapControl));
        handling_obstacle = 0;
        // Each particle prefab is instantiated once here, then moved and re-emitted on every
        // pickup or hit rather than spawned again.
        spawnedPickupParticle = ((GameObject)Instantiate(pickupParticle)).transform;
        spawnedHitParticle = ((GameObject)Instantiate(hitParticle)).transform;
        thisTransform = transform;
        // Movement and idle clips rely on looping; the one-shot players switch this to Once, and
        // their return to idle sets Loop again.
        animationTarget.wrapMode = WrapMode.Loop;
    }

    void OnEndGame()
    {
        // Disabling the component stops Update, so a pending reaction never returns to idle and
        // ObstacleResume is not called.
        this.enabled = false;
    }

    /// <summary>
    /// Hits are ignored while the invulnerability timer runs; otherwise the truck plays its hit
    /// reaction and the game manager is told which object was hit.
    /// </summary>
    private void CheckHit() {
		if(!isInvulnerable){
			PlayHitAnimation();
			TrashersGameManager.Instance.GotHit(this.gameObject);
		}
    }

    void Update()
    {
        // The timer counts down every frame, whichever clip is playing.
        if (isInvulnerable)
        {
            invulnerableTimer -= Time.deltaTime;
            if (invulnerableTimer <= 0)
            {
                isInvulnerable = false;
            }
        }

        if (handling_obstacle == 1)
        {
            // The obstacle clips are started without changing wrapMode, so their end is detected
            // by normalizedTime reaching 1 rather than by isPlaying.
            if (animationTarget["gtruck_obs1"].normalizedTime >= 1)
            {
                Debug.Log("Truck Animation - Finished Playing gtruck_obs1");
                animationTarget.Play("gtruck_idle");
                handling_obstacle = 0;
                playerControl.ObstacleResume();
            }
        }
        else if (handling_obstacle == 2)
        {
            if (animationTarget["gtruck_obs2"].normalizedTime >= 1)
            {
                Debug.Log("Truck Animation - Finished Playing gtruck_obs2");
                animationTarget.Play("gtruck_idle");
                handling_obstacle = 0;
                playerControl.ObstacleResume();
            }
        }
        else if (handling_obstacle == 3)
        {
            if (animationTarget["gtruck_obs3"].normalizedTime >= 1)
            {
                Debug.Log("Truck Animation - Finished Playing gtruck_obs3");
                animationTarget.Play("gtruck_idle");
                handling_obstacle = 0;
                playerControl.ObstacleResume();
            }
        }
        else if (handling_obstacle == 4)
        {
            // Pickup, extend and hit clips run with WrapMode.Once, so the Animation stops by
            // itself and isPlaying turning false marks the end; wrapMode is set back to Loop
            // before idle.
            if (!animationTarget.isPlaying)
            {
                animationTarget.wrapMode = WrapMode.Loop;
                animationTarget.Play("gtruck_idle");
                handling_obstacle = 0;
                playerControl.ObstacleResume();
            }

        }
        else if (handling_obstacle == 5)
        {
            if (!animationTarget.isPlaying)
            {
                Debug.Log("Truck Animation - Finished playing gtruck_extend");
                animationTarget.wrapMode = WrapMode.Loop;
                animationTarget.Play("gtruck_idle");
                handling_obstacle = 0;
                playerControl.ObstacleResume();
            }
        }
        else if (handling_obstacle == 6)
        {
            if (!animationTarget.isPlaying)
            {
                Debug.Log("Truck Animation - Finished playing gtruck_hit");
                animationTarget.wrapMode = WrapMode.Loop;
                animationTarget.Play("gtruck_idle");
                handling_obstacle = 0;
                playerControl.ObstacleResume();
            }
        }
        else //regular animation routine
        {
            // Vertical velocity is dropped so that only ground movement selects the move clip; any
            // nonzero horizontal speed counts as moving.
            Vector3 currentVelocity = thisCharacter.velocity;
            currentVelocity.y = 0;
            float actualSpeed = currentVelocity.magnitude;
            if (actualSpeed > 0)
            {
                animationTarget.Play("gtruck_move");
            }
            else
            {
                animationTarget.Play("gtruck_idle");
            }
        }
    }

    /**
     * Play back the mid-game obstacle-handling animations.
     * <param name="obs_type">specify what type of obstacle (0 to 2); other values play nothing.</param>
     */
    public void PlayObstacleAnimation(int obs_type)
    {
        // Values 0, 1 and 2 map to states 1, 2 and 3; any other value changes nothing, so the
        // current clip and state remain.
        switch (obs_type)
        {
            case 0:
                Debug.Log("TruckAnimation - Playing gtruck obs1");
                animationTarget.Play("gtruck_obs1");
                handling_obstacle = 1;
                break;
            case 1:
                Debug.Log("TruckAnimation - Playing gtruck obs2");
                animationTarget.Play("gtruck_obs2");
                handling_obstacle = 2;
                break;
            case 2:
                Debug.Log("TruckAnimation - Playing gtruck obs3");
                animationTarget.Play("gtruck_obs3");
                handling_obstacle = 3;
                break;
            default:
                break;
        }
    }

    public void PlayExtenderAnimation(int gap_type)
    {
        Debug.Log("TruckAnimation - Playing hull extend animation");
        animationTarget.wrapMode = WrapMode.Once;
        animationTarget.Play("gtruck_extend");
        handling_obstacle = 5;
    }

    /**
     * Play PickUp animation when a pickup is found.
     */
    public void PlayPickupAnimation()
    {
        // The running clip is stopped first, then the pickup clip plays once; the particle group
        // is moved to the truck's position and rotation, and each child's emitter emits one burst.
        animationTarget.Stop();
        animationTarget.wrapMode = WrapMode.Once;
        animationTarget.Play("gtruck_pickup");
        spawnedPickupParticle.position = thisTransform.position;
        spawnedPickupParticle.rotation = thisTransform.rotation;
        foreach (Transform pt in spawnedPickupParticle)
        {
            pt.particleEmitter.Emit();
        }
        handling_obstacle = 4;
    }

    /**
     * Play hit animation when player hits an obstacle.
     */
    public void PlayHitAnimation()
    {
        // ObstacleEncounter is called here and matched by ObstacleResume when Update sees the hit
        // clip stop; every hit also restarts the full invulnerability window.
        playerControl.ObstacleEncounter();
        animationTarget.Stop();
        animationTarget.wrapMode = WrapMode.Once;
        animationTarget.Play("gtruck_hit");
        spawnedHitParticle.position = thisTransform.position;
        spawnedHitParticle.rotation = thisTransform.rotation;
        foreach (Transform ht in spawnedHitParticle)
        {
            ht.particleEmitter.Emit();
        }
        handling_obstacle = 6;
        isInvulnerable = true;
        invulnerableTimer = invulnerableTime;
    }

    /// <summary>
    /// Starts or restarts the invulnerability window without playing any clip or touching
    /// handling_obstacle.
    /// </summary>
    public void MakeInvulnerable()
    {
        isInvulnerable = true;
        invulnerableTimer = invulnerableTime;
    }
}
