using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives the trash sorting mini-game: spawns draggable trash from launchers, counts misses, and
/// reports success or failure to the trigger script. SetupGame must run before Update, since Update
/// uses the list, sound manager and green point transforms it sets.
/// </summary>
public class EZTrashCollectionGame : MonoBehaviour {
	
	/// <summary>
	/// The trigger for this mini-game, will need this populated for the outcomes
	/// for the mini-game
	/// </summary>
	private TrashCollectionGame triggerScript;
	
	/*
	 * Variables for randomizing the trash being spawned
	 * onto the board from a list of selectable items
	 */
	public float minXtrashSpawnVel;
	/// <summary>
	/// Both ranges are fed straight to Random.Range, so each min should not exceed its max.
	/// </summary>
	public float maxXtrashSpawnVel;
	
	public float minYtrashSpawnVel;
	public float maxYtrashSpawnVel;
	
	/*
	 * Representation of the different bins actually being drawn
	 * onto the screen, must be done like this so we can interact
	 */
	public UIButton alumBin;
	public UIButton trashBin;
	public UIButton paperBin;
	public UIButton plasticBin;
	public UIButton glassBin;
	
	/*
	 * All of the 'draggable' trash objects that can be spawned
	 * onto the screen
	 */
	public GameObject alumSardines;
	public GameObject alumSoda;
	public GameObject alumTinCan;
	
	public GameObject glassBeaker;
	public GameObject glassCatsup;
	public GameObject glassSoda;
	
	public GameObject paperBook;
	public GameObject paperHomework;
	public GameObject paperNews;
	
	public GameObject plastic2Liter;
	public GameObject plasticHalfGallon;
	public GameObject plasticJug;
	
	public GameObject trashApple;
	public GameObject trashDucky;
	public GameObject trashFishbone;
	public GameObject trashPeel;
	
	/*
	 * Array used to disable the contact squares shown above the bins
	 * (Currently showing as green by default, is a prototype thing)
	 */
	public UIButton greenPointOne;
	private Transform gpOneTrans;
	public UIButton greenPointTwo;
	private Transform gpTwoTrans;
	public UIButton greenPointThree;
	private Transform gpThreeTrans;
	public UIButton greenPointFour;
	private Transform gpFourTrans;
	
	/*
	 * Internal variables which keep track of the number of types of items
	 * which have been registered with the mini-game, used to determine not only
	 * how many types can be spawned, but also how much/many positions the bins
	 * will be placed in
	 */
	private bool alumTypeEnabled;
	private bool plasticTypeEnabled;
	private bool glassTypeEnabled;
	private bool paperTypeEnabled;
	private bool trashTypeEnabled;
	private int numTypes;
	
	/* Internal list to keep track of all active trash objects */
	private List<GameObject> trashList;
	
	/*
	 * Internal variables which keep track of how many are spawned and
	 * when they should be instead.
	 */
	private float timeSinceLastSpawn;
	/// <summary>
	/// Both come from the trigger script in SetupGame. spawn_rate is in seconds between spawns.
	/// </summary>
	private int max_trash;
	private float spawn_rate;
	private int totalSpawned;
	/// <summary>
	/// Misses left before failure. It starts at 4, one per green point square, and each lost item
	/// takes one away.
	/// </summary>
	private int greenPoints;
	private bool game_active;
	private bool awaitingTutorial;
	
	/* Transformation of the 'panel' that contains all of the relevant introductory elements */
	private Transform sortingGamePanelTransform;
	
	/*
	 * Launchers on the left and right hand side of the screen, determines
	 * respectively where the left/right velocity will be -1/1 to find the actual
	 * value for the spawn velocity of the items.
	 */
	public Vector3 leftLauncherPos;
	public Vector3 rightLauncherPos;
	
	/*
	 * The UIPanel which displays the success/information around the game, along with
	 * the textual objects which display that text.
	 */
	public UIPanelManager EndOfGamePanel;
	public SpriteText success;
	public SpriteText info;
	public SpriteText details;
	private bool isSuccessful;
	
	private SoundManager sm;
	
	
	private void EndTutorial() {
		awaitingTutorial = false;
		game_active = true;
	}
	
	private void Start() {
		game_active = false;
		greenPoints = 4;
	}
	
	/// <summary>
	/// Returns to main menu, not currently used
	/// </summary>
	private void ReturnToMainMenu()
	{
		TrashersGameManager.Instance.LevelLoad("mainmenu");
	}
	
	/// <summary>
	/// Setups the game.  Based off of the various parameters contained within the
	/// prefab passed in from the TrashCollectionGame.cs script when loaded into the
	/// game
	/// </summary>
	public void SetupGame()
	{
		GameObject mg_trigger = TrashersGameManager.Instance.getActiveTrashGame();
		triggerScript = (TrashCollectionGame) mg_trigger.GetComponent(typeof(TrashCollectionGame));
		
		sortingGamePanelTransform = transform.FindChild("TrashSortingPanel");
		
		// This value is overwritten a few lines below with 0, so the first item always waits a
		// full spawn_rate.
		timeSinceLastSpawn = (triggerScript.spawnRate / 2);
		trashList = new List<GameObject>();
		max_trash = triggerScript.maxTrash;
		spawn_rate = triggerScript.spawnRate;
		timeSinceLastSpawn = 0;
		numTypes = 0;
		totalSpawned = 0;
		greenPoints = 4;
		
		alumTypeEnabled = triggerScript.aluminiumTypeEnabled;
		paperTypeEnabled = triggerScript.paperTypeEnabled;
		glassTypeEnabled = triggerScript.glassTypeEnabled;
		plasticTypeEnabled = triggerScript.plasticTypeEnabled;
		trashTypeEnabled = triggerScript.trashTypeEnabled;
		
		// Disabled bins are pushed to z = -1000 rather than deactivated, and numTypes counts the
		// enabled bins. At least one type must be enabled, or randomDraggableTrash recurses
		// forever.
		Vector3 pos = alumBin.transform.localPosition;
			
		if(alumTypeEnabled){
			pos.z = 5;
			numTypes++;
		} else {
			pos.z = -1000f;
		}
		alumBin.transform.localPosition = pos;
		
		pos = paperBin.transform.localPosition;
		
		if(paperTypeEnabled){
			pos.z = 5;
			numTypes++;
		} else {
			pos.z = -1000f;
		}
		paperBin.transform.localPosition = pos;
		
		pos = glassBin.transform.localPosition;
		
		if(glassTypeEnabled){
			pos.z = 5;
			numTypes++;
		} else {
			pos.z = -1000f;
		}
		glassBin.transform.localPosition = pos;
		
		pos = plasticBin.transform.localPosition;
		
		if(plasticTypeEnabled){
			pos.z = 5;
			numTypes++;
		} else {
			pos.z = -1000f;
		}
		plasticBin.transform.localPosition = pos;
		
		pos = trashBin.transform.localPosition;
		
		if(trashTypeEnabled){
			pos.z = 5;
			numTypes++;
		} else {
			pos.z = -1000f;
		}
		trashBin.transform.localPosition = pos;
		
		GameObject tempSM = (GameObject.FindWithTag("SoundMgr"));
		sm = (SoundManager)(tempSM.GetComponent("SoundManager"));
		
		gpOneTrans = greenPointOne.transform;
		// Squares start at scale 2. ShrinkTransformToZero takes them down at 2 units per second,
		// so one takes about a second to vanish.
		gpOneTrans.localScale = new Vector3 (2f,2f,2f);
		pos = gpOneTrans.localPosition;
		pos.z = 4f;
		gpOneTrans.localPosition = pos;
		
		gpTwoTrans = greenPointTwo.transform;
		gpTwoTrans.localScale = new Vector3 (2f,2f,2f);
		pos = gpTwoTrans.localPosition;
		pos.z = 4f;
		gpTwoTrans.localPosition = pos;
		
		gpThreeTrans = greenPointThree.transform;
		gpThreeTrans.localScale = new Vector3 (2f,2f,2f);
		pos = gpThreeTrans.localPosition;
		pos.z = 4f;
		gpThreeTrans.localPosition = pos;
		
		gpFourTrans = greenPointFour.transform;
		gpFourTrans.localScale = new Vector3 (2f,2f,2f);
		pos = gpFourTrans.localPosition;
		pos.z = 4f;
		gpFourTrans.localPosition = pos;
		
		CombatManager cm = GameObject.Find("CombatArenaV2").GetComponent<CombatManager>();
		
		// Trash sorting mini-game tutorial code starts here
		if(Application.loadedLevelName == "s1") {
			
			// On s1 the first play waits for the tutorial cutscene, and EndTutorial later sets
			// game_active. The flag is set now, so the tutorial is never shown again.
			if(!cm.hasPlayedTrashCollectionGame) {
				
				awaitingTutorial = true;
				
				cm.trashCollection = this;
				
				cm.hasPlayedTrashCollectionGame = true;
				
				GameObject.Find("TempCutsceneTrash1").GetComponent<TempCutsceneMgr>().EnableCutsceneTrash();
			}
			else {
				game_active = true;
			}
		}
		else {
			game_active = true;
		}
	}
	
	/// <summary>
	/// Update is called once per frame, controls the updates per
	/// spawn/gameplay iteration (as well as flashing the green check boxes
	/// to signal the player they did a good job)
	/// </summary>
	private void Update() {
		
		// Only run while the game is in the state that hosts this mini-game
		if(!TrashersGameManager.Instance.isGameState(TrashersGameManager.GameState.TrashCollection)){
			// This runs only in the TrashCollection state, which is the state that hosts this mini-game.
			return;
		}
		
		//Flickering the green check boxes
		switch (greenPoints){
		case 4:
			break;
		case 3:
			ShrinkTransformToZero(gpOneTrans);
			break;
		case 2:
			ShrinkTransformToZero(gpOneTrans);
			ShrinkTransformToZero(gpTwoTrans);
			break;
		case 1:
			ShrinkTransformToZero(gpOneTrans);
			ShrinkTransformToZero(gpTwoTrans);
			ShrinkTransformToZero(gpThreeTrans);
			break;
		case 0:
			ShrinkTransformToZero(gpOneTrans);
			ShrinkTransformToZero(gpTwoTrans);
			ShrinkTransformToZero(gpThreeTrans);
			ShrinkTransformToZero(gpFourTrans);
			break;
		default:
			break;
		}
		
		//Game Logic
		if(game_active){
			if(sm.ClipIsPlaying(SoundManager.TruckSounds.Move))
			{
				sm.StopPlaying(SoundManager.TruckSounds.Move);
			}
			if(sm.ClipIsPlaying(SoundManager.TruckSounds.Idle))
			{
				sm.StopPlaying(SoundManager.TruckSounds.Idle);
			}
			
			// The failure check comes before the success check, so losing the last point on the
			// final item still counts as a failure.
			if(greenPoints <= 0){
				Debug.Log("EZTrashCollectionGame::Update - Out of Green Points, ending mini-game");
				
				while (trashList.Count != 0) {
					GameObject active_trash = trashList[0];
					IUIObject uiTrash = (IUIObject) active_trash.GetComponent(typeof(IUIObject));
					
					// Drags are cancelled before Destroy so no drag stays tied to a destroyed
					// object.
					uiTrash.CancelDrag();
					
					trashList.Remove(active_trash);
					Destroy(active_trash);
				}
				
				success.Text = "Failure";
				info.Text = "What a mess!";
				details.Text = "Better luck next time!";
				
				EndOfGamePanel.BringIn(0);
				
				isSuccessful = false;
				game_active = false;
			}
			else if(totalSpawned >= max_trash && trashList.Count == 0) {
				Debug.Log("EZTrashCollectionGame::Update - Trash Sorting Game Success!");
				
				while (trashList.Count != 0) {
					GameObject dead_trash = trashList[0];
					trashList.Remove(dead_trash);
					Destroy(dead_trash);
				}
				
				success.Text = "Success";
				info.Text = "You successfully sorted the trash!";
				details.Text = "Skiff Powerup Acquired!";
				
				EndOfGamePanel.BringIn(0);
				
				isSuccessful = true;
				game_active = false;
			}
			else {
				if(totalSpawned < max_trash) {
					timeSinceLastSpawn += Time.deltaTime;
					
					// With a 60 fps frame and spawn_rate 2, about 120 frames pass between spawns.
					// Any leftover time is dropped on reset.
					if(timeSinceLastSpawn > spawn_rate) {
						timeSinceLastSpawn = 0;
					
						GameObject draggable_trash = (GameObject) Instantiate(randomDraggableTrash(), Vector3.zero, Quaternion.Euler(Vector3.zero));
						trashList.Add(draggable_trash);
					
						draggable_trash.transform.parent = sortingGamePanelTransform;
					
						// A value <= 0 picks the left launcher. A value >= 0 flips vel_x to point
						// left, so exactly 0 starts on the left and moves left.
						float leftOrRight = Random.Range(-1f, 1f);
					
						if(leftOrRight <= 0f){
							draggable_trash.transform.localPosition = leftLauncherPos;
						}
						else {
							draggable_trash.transform.localPosition = rightLauncherPos;
						}
					
						EZDraggableTrash myTrash =  (EZDraggableTrash) draggable_trash.GetComponent(typeof(EZDraggableTrash));
					
						float vel_x = Random.Range(minXtrashSpawnVel, maxXtrashSpawnVel);
						float vel_y = Random.Range(minYtrashSpawnVel, maxYtrashSpawnVel);
						
						if(leftOrRight >= 0f){
							vel_x = -vel_x;
						}
					
						myTrash.setVelocity(new Vector3(vel_x, vel_y, 0));
					
						// Gravity is fixed here rather than set per level.
						myTrash.setGravity(-25.5f);
						myTrash.setActive();
						myTrash.RegisterSortingGame(this);
					
						totalSpawned += 1;
					}
				}
			}
		}
	}
	
	public void EndGame(){
		// The trigger is told the outcome before the panel closes. The skiff and tutorial follow
		// only on success.
		triggerScript.GameCompleted(isSuccessful);
		
		EndOfGamePanel.Dismiss();
		
		if(isSuccessful) {
			// A failure here would indicate that the GameScript was not attached correctly to the HUD
        	GameObject.Find("HUD").GetComponent<InGameGUI>().BringInSkiff();
			// Now check for the tutorial messages that might be expected...
			GameObject.Find("CombatArenaV2").SendMessage("NeedSkiffTutorial", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Called by a trash item that was lost or put in the wrong bin. It costs one green point.
	/// </summary>
	public void trashLost(GameObject trashObject){
		GameObject.FindGameObjectWithTag("SoundMgr").GetComponent<SoundManager>().PlaySound(SoundManager.TrashSounds.Wrong);
		
		trashList.Remove(trashObject);
		Destroy(trashObject);
		greenPoints--;
	}
	
	/// <summary>
	/// Correct sort: the item is removed with no penalty.
	/// </summary>
	public void trashSorted(GameObject trashObject) {
		GameObject.FindGameObjectWithTag("SoundMgr").GetComponent<SoundManager>().PlaySound(SoundManager.TrashSounds.Correct);
		
		trashList.Remove(trashObject);
		Destroy(trashObject);
	}
	
	/// <summary>
	/// Shrinks a uniform scale by 2 per second. The last step is skipped rather than clamped, so
	/// the scale stops at a small positive value instead of 0.
	/// </summary>
	private void ShrinkTransformToZero(Transform obj){
		
		/**
		 * From Unity Scripting API Reference, Time.deltaTime
		 * 
		 * Description: Increasing or decreasing the object's position according to speed every Update
		 * will appear jumpy unless that change is smoothed by the time difference between the last frame and the current frame. 
		 * 
		 * For this reason you can always multiply change to any value by Time.deltaTime (in meters per second) to make changing
		 * rate of object frame independend.
		 * 
		**/
		
		float shrinkSpeed = 2f;
		float currScale = obj.localScale.x;
		
		currScale -= (shrinkSpeed * Time.deltaTime);
		
		if(currScale <= 0){
			return;
		}
		
		Vector3 temp = new Vector3 (currScale, currScale, currScale);
		obj.localScale = temp;
	}
	
	/// <summary>
	/// Randomly returns a trash object from the bucket of available trash to be spawned into the mini-game
	/// </summary>
	/// <returns>
	/// A <see cref="GameObject"/>
	/// </returns>
	private GameObject randomDraggableTrash(){
		//Start rolling our RNG from between 1 and 5.
		//this way nothing is left out if a trash type is not enabled for a level
		int randVal = Random.Range (1, 6);
		
		switch (randVal){
		case 1:
			if(alumTypeEnabled){
				return randomAlumTrash();
			}
			else {
				return randomDraggableTrash();
			}
		case 2:
			if(paperTypeEnabled){
				return randomPaperTrash();
			}
			else {
				return randomDraggableTrash();
			}
		case 3:
			if(glassTypeEnabled){
				return randomGlassTrash();
			}
			else {
				return randomDraggableTrash();
			}
		case 4:
			if(plasticTypeEnabled){
				return randomPlasticTrash();
			}
			else {
				return randomDraggableTrash();
			}
		case 5:
			if(trashTypeEnabled){
				return randomGenericTrash();
			}
			else {
				return randomDraggableTrash();
			}
		default:
			return trashPeel;
		}
	}
	
	/// <summary>
	/// Randomly generates a type of trash from the selection of trash items
	/// that fall into the 'Trash' category
	/// </summary>
	/// <returns>
	/// The generic trash.
	/// </returns>
	private GameObject randomGenericTrash(){
		
		// This gives 1 to 4, so each of the four items is equally likely and default is never
		// reached.
		int randVal = Random.Range (1,5);
		
		switch (randVal){
		case 1:
			return trashApple;
		case 2:
			return trashDucky;
		case 3:
			return trashFishbone;
		case 4:
			return trashPeel;
		default:
			return trashPeel;
		}
	}
	
	/// <summary>
	/// Randomly generates a type of trash from the selection of trash items
	/// that fall into the 'Plastic' category
	/// </summary>
	/// <returns>
	/// The plastic trash.
	/// </returns>
	private GameObject randomPlasticTrash(){
		
		// This gives 1 to 3. The same rule applies to the paper, glass and aluminium pickers
		// below.
		int randVal = Random.Range (1,4);
		
		switch (randVal){
		case 1:
			return plastic2Liter;
		case 2:
			return plasticHalfGallon;
		case 3:
			return plasticJug;
		default:
			return plastic2Liter;
		}
		
	}
	
	/// <summary>
	/// Randomly generates a type of trash from the selection of trash items
	/// that fall into the 'Paper' category
	/// </summary>
	/// <returns>
	/// The paper trash.
	/// </returns>
	private GameObject randomPaperTrash(){
		
		int randVal = Random.Range (1,4);
		
		switch (randVal){
		case 1:
			return paperBook;
		case 2:
			return paperHomework;
		case 3:
			return paperNews;
		default:
			return paperNews;
		}
		
	}
	
	/// <summary>
	/// Randomly generates a type of trash from the selection of trash items
	/// that fall into the 'Glass' category
	/// </summary>
	/// <returns>
	/// The glass trash.
	/// </returns>
	private GameObject randomGlassTrash(){
		
		int randVal = Random.Range (1,4);
		
		switch (randVal){
		case 1:
			return glassBeaker;
		case 2:
			return glassCatsup;
		case 3:
			return glassSoda;
		default:
			return glassCatsup;
		}
		
	}
	
	/// <summary>
	/// Randomly generates a type of trash from the selection of trash items
	/// that fall into the 'Aluminium' category
	/// </summary>
	/// <returns>
	/// The alum trash.
	/// </returns>
	private GameObject randomAlumTrash(){
		int randVal = Random.Range (1,4);
		
		switch (randVal){
		case 1:
			return alumSardines;
		case 2:
			return alumSoda;
		case 3:
			return alumTinCan;
		default:
			return alumSoda;
		}
		
	}
}
