/*
 * Shows a one-time tutorial popup. It starts from a physics trigger, at level start, or by a
 * message from the previous trigger in a chain. On activation it halts the player, takes the modal
 * dialog lock, stops the truck sounds and may destroy linked triggers. OnGUI then draws a label,
 * an image and a button, each centred on screen and moved by its offsets. Pressing the button
 * releases the player and the lock, hands off to the next trigger or signals the saved callback
 * object, and destroys this object.
 */
using UnityEngine;



public class InfoScreenTrigger : MonoBehaviour {
	
    /// <summary>
    /// When StickToParent is set and this is a valid transform, this object is moved once to its position
    /// as soon as the two are more than one unit apart.
    /// </summary>
	public Transform ParentObject;
    public bool StickToParent;
	
	public bool drawTextBox;
	public string textBox;
	public float textBoxXoffset;
	public float textBoxYoffset;
	public float textBoxWidth;
	public float textBoxHeight;
	
	public bool drawImage;
	public Texture2D image;
	public float imageXoffset;
	public float imageYoffset;
	public float imageWidth;
	public float imageHeight;
	
	public string buttonText;
	public float buttonXoffset;
	public float buttonYoffset;
	public float buttonWidth;
	public float buttonHeight;
	public GUIStyle buttonStyle;
	
	public GameObject trashHUD;
	public bool KillLinkedTriggersOnActivate;
	public GameObject[] linkedTriggers;
	
	TapControl playerControl;
	private bool InfoScreenActive = false;
    private bool UpdatedToParentLocation = false;
	
	public bool ActivateOnLevelStart = false;
	
	/// <summary>
	/// Makes sure the activation code runs only once, however many times the trigger is entered or
	/// the method is called.
	/// </summary>
	private bool triggeredOnce = false;
	
	public Transform nextTutorialTrigger;
	
	SoundManager sm;
	
	// Use this for initialization
	void Start () {
		// Finds the sound manager by its tag so activation can stop the truck's idle and move
		// sounds.
		sm = GameObject.FindWithTag("SoundMgr").GetComponent("SoundManager") as SoundManager;
		if(ActivateOnLevelStart)
		{
			ActivateTutorialNull();
		}
	}
	
	void OnGUI()
	{
		if(InfoScreenActive)
		{
			float width;
			float height;
			if(drawTextBox)
			{
				// Centres the box and then adds its offset. For example, an 800-wide screen and a
				// 200-wide box give x = 300 + textBoxXoffset. Screen.width/2 is integer division.
				width = Screen.width/2 - textBoxWidth/2;
				height = Screen.height/2 - textBoxHeight/2;
				GUI.Label(new Rect(width + textBoxXoffset, height + textBoxYoffset, textBoxWidth, textBoxHeight), textBox);
			}
			if(drawImage)
			{
				width = Screen.width/2 - imageWidth /2;
				height = Screen.height/2 - imageHeight /2;
				GUI.DrawTexture(new Rect(width + imageXoffset, height + imageYoffset, imageWidth, imageHeight), image);
			}
			width = Screen.width/2 - buttonWidth /2;
			height = Screen.height/2 - buttonHeight /2;
			// After the click the player and the modal lock are released, control passes along the
			// chain, and the object is destroyed, so the popup shows only once.
			if(GUI.Button(new Rect(width + buttonXoffset, height + buttonYoffset, buttonWidth, buttonHeight), buttonText, buttonStyle))
			{
				playerControl.ObstacleComplete();
				TrashersGameManager.Instance.ModalDialogRelease();
				CheckLinkedTutorial();
				Destroy(gameObject);
			}
		}
	}
	
    void OnTriggerEnter()
	{
		if(!triggeredOnce)
		{
			playerControl = GameObject.FindWithTag("Player").GetComponent("TapControl") as TapControl;
			playerControl.ObstacleEncounter();
			TrashersGameManager.Instance.ModalDialogCapture();
			InfoScreenActive = true;
			
			if(sm.ClipIsPlaying(SoundManager.TruckSounds.Idle))
			{
				sm.StopPlaying(SoundManager.TruckSounds.Idle);
			}
			if(sm.ClipIsPlaying(SoundManager.TruckSounds.Move))
			{
				sm.StopPlaying(SoundManager.TruckSounds.Move);
			}
			
			// Destroys linked triggers so the other popups in the same group cannot fire as well.
			if(KillLinkedTriggersOnActivate && linkedTriggers.Length > 0)
			{
				foreach(GameObject trigger in linkedTriggers)
				{
					Destroy(trigger);
				}
			}
			
			triggeredOnce = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
        if (StickToParent && !UpdatedToParentLocation && ParentObject)
        {
            if (Vector3.Distance(ParentObject.position, transform.position) > 1)
            {
                transform.position = ParentObject.position;
                UpdatedToParentLocation = true;
            }
        }
	}
    
	public bool IsInfoScreenActive()
	{
		return InfoScreenActive;
	}
	
	/// <summary>
	/// With a next trigger, sends it the saved callback or, if there is none, the null variant.
	/// Otherwise the callback object, if any, receives SetCanActivate(true).
	/// </summary>
	private void CheckLinkedTutorial()
	{
		if(nextTutorialTrigger)
		{
			if(savedCallbackTransform)
			{
				nextTutorialTrigger.gameObject.SendMessage("ActivateTutorial", savedCallbackTransform);
			}
			else
			{
				nextTutorialTrigger.gameObject.SendMessage("ActivateTutorialNull");
			}
		}
		else if(savedCallbackTransform)
		{
			savedCallbackTransform.gameObject.SendMessage("SetCanActivate", true);
		}
	}
	
	private Transform savedCallbackTransform;
	
	/// <summary>
	/// Reached through SendMessage from CheckLinkedTutorial on the previous trigger; it stores the
	/// callback and then runs the normal activation.
	/// </summary>
	private void ActivateTutorial(Transform callbackTransform)
	{
		savedCallbackTransform = callbackTransform;
		OnTriggerEnter();
	}
	
	private void ActivateTutorialNull()
	{
		savedCallbackTransform = null;
		OnTriggerEnter();
	}
}
