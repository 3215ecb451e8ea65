/*
 * Shows a one-shot dialog panel with a character avatar and text when the player enters its
 * trigger, holding the truck in a modal state until a tap or click. On dismissal it activates the
 * next cutscene in a chain, handing over the combat or trash flags and the callback transform, or
 * messages a target that has no cutscene component. The last cutscene releases the modal, restores
 * a game state and removes its own component.
 */
using System.Collections;
using UnityEngine;

public class TempCutsceneMgr : MonoBehaviour {
	public enum Character {
		Gus,
		Nico,
		Skiff,
		Filth,
		Gertrude
	}
	
	public enum Direction {
		left,
		right
	}
	
	public enum Emotion {
		chill,
		happy,
		angry
	}
	
	public Transform NextCutscene;

	public Character charToUse;
	public Direction dirToUse;
	public Emotion emoToUse;
	public string textToUse;
	public GUIStyle CutsceneStyle;
	public bool ActivateOnLevelStart;
	
	/// <summary>
	/// When set, the listed triggers are destroyed on activation so alternative cutscenes in the
	/// same group never fire.
	/// </summary>
	[SerializeField] private bool KillLinkedTriggersOnActivate;
	[SerializeField] private GameObject[] linkedTriggers;
	
	public UIPanelManager cutsceneManager;
	public CutsceneManagerInfo cutsceneInfo;
	
	// Reference to calling Transform
	private Transform savedCallbackTransform;
	
	private int sw, sh;
	private bool canDisplay;
	private bool triggeredOnce;
	private bool checkedSounds;
	private TapControl playerControl;
	
	private SoundManager sm;
	
	private bool isCombat = false;
	private bool isTrash = false;
	
	// Use this for initialization
	void Start ()
	{
		canDisplay = false;
		sw = Screen.width;
		sh = Screen.height;
		
		// A non-trigger collider is removed, so the component reacts only through trigger volumes.
		if(!collider.isTrigger)
		{
			Destroy(collider);
		}
		
		// Sound manager
		sm = GameObject.FindWithTag("SoundMgr").GetComponent("SoundManager")
			as SoundManager;
		
		cutsceneManager = GameObject.Find("CutsceneManager").GetComponent<UIPanelManager>();
		
		cutsceneInfo = cutsceneManager.GetComponent<CutsceneManagerInfo>();
		
		// Level-start activation reuses the trigger path with the player's collider.
		if (ActivateOnLevelStart)
		{
			OnTriggerEnter(GameObject.FindWithTag("Player").transform.collider);
		}
	}
		
	// Update is called once per frame
	void Update ()
	{      
		if (canDisplay)
		{
			// On Android and iPhone only the first touch's Began phase dismisses; elsewhere a left
			// click does.
			switch (Application.platform) {
				
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				if(Input.touchCount > 0){
					
						switch(Input.GetTouch(0).phase){
						case (TouchPhase.Began):
							OnButtonPress();
							break;
						default:
							break;
						}
					}
				break;
			default:
				if (Input.GetMouseButtonDown(0))
				{
					OnButtonPress ();
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Waits the given seconds, then activates as if the player had entered.
	/// </summary>
	IEnumerator Delay(float time)
	{
		yield return new WaitForSeconds(time);
		OnTriggerEnter(GameObject.FindWithTag("Player").transform.collider);
	}
	
	private void OnButtonPress ()
	{
		canDisplay = false;
		
		cutsceneManager.DismissImmediate();
		
		CheckLinkedCutscene();
	}
	
	void OnTriggerEnter (Collider other)
	{
		
		// Activation happens at most once, whichever collider enters; if it has no TapControl,
		// EnableCutscene looks up the object tagged Player.
		if (!triggeredOnce)
		{
			playerControl = (TapControl)other.gameObject.GetComponent(typeof(TapControl));
			EnableCutscene();
			
			if (KillLinkedTriggersOnActivate && linkedTriggers.Length > 0)
			{
				foreach (GameObject trigger in linkedTriggers)
				{
					Destroy(trigger);
				}
			}
			
			triggeredOnce = true;
		}
	}
	
	
	private void CheckLinkedCutscene ()
	{
		// A next cutscene with this component takes over the flags and callback and shows at once;
		// this component is not removed on this branch.
		if (NextCutscene)
		{
			TempCutsceneMgr csm = (TempCutsceneMgr)NextCutscene.gameObject.GetComponent(typeof(TempCutsceneMgr));
			
			if ( csm != null )
			{
				// The next cutscene ends the chain, so it takes on what the chain leads into.
				csm.isCombat = isCombat;
				csm.isTrash = isTrash;
				csm.EnableCutscene( savedCallbackTransform );
			}
			else // If there was no component, try to send a message instead.
			{
				if (savedCallbackTransform)
				{
					NextCutscene.gameObject.SendMessage("ActivateTutorial", savedCallbackTransform);
				}
				else
				{
					NextCutscene.gameObject.SendMessage("ActivateTutorialNull");
				}
			}
			
		}
		else
		{
			// End of chain: the caller is told it may activate again before the modal is torn
			// down.
			if (savedCallbackTransform) {
				savedCallbackTransform.gameObject.SendMessage ("SetCanActivate", 
					true);
			}
			
			DisableCutscene();
		}
	}
	
	/// <summary>
	/// Releases the truck without resuming its route and picks the next state: combat or sorting
	/// with the arena told the tutorial ended, otherwise INGAME. Only this component is destroyed.
	/// </summary>
	private void DisableCutscene()
	{
		TrashersGameManager.Instance.ModalDialogRelease();
		playerControl.ObstacleComplete();
		if (isCombat)
		{
			TrashersGameManager.Instance.ChangeGameState(TrashersGameManager.GameState.INCOMBAT);
			// call a method to start combat
			GameObject.Find("CombatArenaV2").SendMessage("EndTutorial");
			isCombat = false;
		}
		else if (isTrash)
		{
			TrashersGameManager.Instance.ChangeGameState(TrashersGameManager.GameState.INSORTINGGAME);
			GameObject.Find("CombatArenaV2").SendMessage("EndTutorialTrash");
			isTrash = false;
		}
		else
		{
			TrashersGameManager.Instance.ChangeGameState(TrashersGameManager.GameState.INGAME);	
		}
		Destroy(this);
	}
	
	public void EnableCutscene()
	{
		// null resolves to the Transform overload, since bool cannot be null.
		EnableCutscene (null);
	}
	
	public void EnableCutsceneTrash()
	{
		isTrash = true;
		EnableCutscene (null);
	}
	
	public void EnableCutscene(bool isCombat_m)
	{
		isCombat = isCombat_m;
		EnableCutscene (null);
	}
	
	public void EnableCutscene(Transform callbackTransform)
	{
		CheckSounds();
		// Save the transform of the calling function
		if (callbackTransform && savedCallbackTransform == null)
		{
			savedCallbackTransform = callbackTransform;
		}
		if (playerControl == null)
			playerControl = (TapControl)GameObject.FindWithTag("Player").GetComponent(typeof(TapControl));
		
		playerControl.ObstacleEncounter();
		TrashersGameManager.Instance.ModalDialogCapture();
		TrashersGameManager.Instance.ChangeGameState(TrashersGameManager.GameState.MODALDIALOG);
			
		canDisplay = true;
		
		cutsceneManager.BringInImmediate( 0 );
		
		// Only Gus, Nico and Skiff get an avatar; emotion passes as its index, chill 0, happy 1,
		// angry 2. The text flag is true when another cutscene follows.
		if ( charToUse == Character.Gus )
		{	
			cutsceneInfo.BringInGusAvatar( (int)emoToUse );
			
		}
		else if ( charToUse == Character.Nico )
		{	
			cutsceneInfo.BringInNicoAvatar( (int)emoToUse );
			
		}
		else if ( charToUse == Character.Skiff )
		{	
			cutsceneInfo.BringInSkiffAvatar( (int)emoToUse );
			
		}
		
		cutsceneInfo.SetCutsceneText( textToUse, (NextCutscene != null) );
	}
	
	private void CheckSounds()
	{
		// Stop control sounds on cutscene load
		if(sm.ClipIsPlaying(SoundManager.TruckSounds.Idle))
		{
			sm.StopPlaying(SoundManager.TruckSounds.Idle);	
		}
		if (sm.ClipIsPlaying(SoundManager.TruckSounds.Move))
		{
			sm.StopPlaying(SoundManager.TruckSounds.Move);	
		}
	}
	
	/// <summary>
	/// Private, so reached through SendMessage; activates through the same once-only trigger path.
	/// </summary>
	private void ActivateTutorial(Transform callbackTransform)
	{
		savedCallbackTransform = callbackTransform;
		OnTriggerEnter(GameObject.FindWithTag("Player").transform.collider);
	}
}
