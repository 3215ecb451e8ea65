/*
 * Runs the in-level HUD and menus: the timer, the enemies-left digits, the garbage meter needle,
 * the hourglass medal icons, the skiff-stun counter, the pause and level-complete panels and the
 * achievement popup. TrashersGameManager holds the game data; Start registers this object with it,
 * and GameStateChanged swaps panels for the current state, sometimes also checking the previous
 * one. Update polls the manager every frame: it refreshes the HUD only while Exploring, writes
 * slider values back into the volumes while paused, and grows the medal checkmarks while in Goal.
 * Single icons are shown or hidden by moving their local z far forward or back, not by disabling
 * them.
 */
using UnityEngine;

public class InGameGUI : MonoBehaviour {
	
	private Transform MonsterIcon_Green_T;
	public UIButton MonsterIcon_Green;
	private Transform MonsterIcon_Red_T;
	public UIButton MonsterIcon_Red;
	private Transform MeterNeedle_T;
	public UIButton MeterNeedle;
	
	/// <summary>
	/// Euler-angle extremes for the meter needle; UpdateMeter scales one of them by a fraction
	/// between 0 and 1 to get the needle's target rotation.
	/// </summary>
	public Vector3 furthestLeftRotation;
	public Vector3 furthestRightRotation;
	public Vector3 centerRotation;
	
	public UIPanelManager garbageMeter;
	private Transform garbageMeterFullTrans;
	private float targetGMeterValue;
	private float GMeterFillRate;
	
	public SpriteText TimerText;
	public SpriteText EnemiesLeftText_ones;
	public SpriteText EnemiesLeftText_tens;
	
	public UISlider sfxVolumeSlider;
	public UISlider musicVolumeSlider;
	
	public UIPanelManager skiffPanel;
	
	public UIPanelManager pauseCombat;
	
	public SpriteText skiffStunText;
	/// <summary>
	/// Stun charges the player holds: BringInSkiff adds one, SkiffStunButton spends one and clamps
	/// the count at zero. While it is positive, the skiff panel comes back when the state returns
	/// to Exploring.
	/// </summary>
	public int numSkiffStuns;
	
	public UIPanelManager levelComplete;
	public SpriteText completeTimeText;
	
	public SpriteText bronzeTimeText;
	public SpriteText silverTimeText;
	public SpriteText goldTimeText;
	
	public SpriteText bronzeTimeText_pause;
	public SpriteText silverTimeText_pause;
	public SpriteText goldTimeText_pause;
	
	public UIButton nextLevelLock;
	public UIButton bronzeCheckmark;
	/// <summary>
	/// Set by UpdateLevelCompleteMessage for each medal time that was met and cleared by Update
	/// once that checkmark has grown to full size; silver and gold use the same pattern.
	/// </summary>
	private bool awardBronzeCheck;
	public UIButton silverCheckmark;
	private bool awardSilverCheck;
	public UIButton goldCheckmark;
	private bool awardGoldCheck;
	
	public EZTrashCollectionGame ezTrashCollectionScript;
	public UIPanelManager trashCollection;
	
	public UIPanelManager pauseMenu;
	
	public UIPanelManager backButton;
	public UIButton goldHourglass;
	private Transform goldHourTrans;
	public UIButton silverHourglass;
	private Transform silverHourTrans;
	public UIButton bronzeHourglass;
	private Transform bronzeHourTrans;
	
	public UIPanelManager cheevoManager;
	public SpriteText cheevoText;
	public UIButton cheevoTrophyIcon;
	
	public UIButton cheevoBossOneIcon;
	public UIButton cheevoBossTwoIcon;
	public UIButton cheevoBossThreeIcon;
	public UIButton cheevoEnemiesFive;
	public UIButton cheevoEnemiesTwentyFive;
	public UIButton cheevoEnemiesFifty;
	public UIButton cheevoEnemiesOneHundred;
	public UIButton cheevoSortedFive;
	public UIButton cheevoSortedTen;
	public UIButton cheevoSortedTwentyFive;
	public UIButton cheevoSortedFifty;
	
	private bool cheevoDisplaying;
	/// <summary>
	/// Seconds left before the achievement panel is dismissed; Update counts it down only while
	/// cheevoDisplaying is true.
	/// </summary>
	private float cheevoDuration;
	
	public UIPanelManager gameOver;
	
	/// <summary>
	/// Found by tag in Start; UpdateMeter broadcasts Show or Hide to it every Exploring frame.
	/// </summary>
	private GameObject playerTruck_obj;
	
	// Use this for initialization
	void Start () {
		// Start caches transforms, hides the icons that should start hidden, syncs the sliders and
		// registers with the manager.
		GMeterFillRate = 0.005f;
		
		targetGMeterValue = 0f;
		
		MonsterIcon_Green_T = MonsterIcon_Green.transform;
		MonsterIcon_Red_T = MonsterIcon_Red.transform;
		MeterNeedle_T = MeterNeedle.transform;
		
		// Pushes the green monster icon 1000 units along z to hide it until UpdateMeter puts one
		// of the two icons in its visible spot.
		MonsterIcon_Green_T.localPosition += new Vector3(0f,0f,1000f);
		goldHourTrans = goldHourglass.transform;
		silverHourTrans = silverHourglass.transform;
		bronzeHourTrans = bronzeHourglass.transform;
		// Begin brings in the pause button and garbage meter half a second later, not during
		// Start.
		Invoke("Begin", 0.5f);
		numSkiffStuns = 0;
		
		TrashersGameManager.Instance.RegisterInGameGUI(gameObject);
		// The sliders start at the stored volumes because Update copies slider values back into
		// the manager while paused; without this the stored volumes would be overwritten with the
		// slider defaults.
		musicVolumeSlider.Value = TrashersGameManager.Instance.getMusicVol_2();
		sfxVolumeSlider.Value = TrashersGameManager.Instance.getSoundVol_2();
		
		EnemiesLeftText_ones.pixelPerfect = false;
		EnemiesLeftText_ones.characterSize = 10f;
		EnemiesLeftText_tens.pixelPerfect = false;
		EnemiesLeftText_tens.characterSize = 10f;
		
		// Moves the next-level lock 1000 back in z. UpdateLevelCompleteMessage adds 995 when the
		// next level is locked, which leaves the lock 5 behind its placed position and makes it
		// visible.
		nextLevelLock.transform.localPosition += new Vector3(0f,0f,-1000f);
		
		playerTruck_obj = GameObject.FindGameObjectWithTag("Player");
	}
	
	/// <summary>
	/// Each call shows the skiff panel and grants exactly one more stun.
	/// </summary>
	public void BringInSkiff()
	{
		skiffPanel.BringIn(0);
		numSkiffStuns++;
	}
	
	public void Begin()
	{
		pauseMenu.BringIn("PauseButtonPanel");
		garbageMeter.BringIn("GarbageMeterPanel");
	}
	
	/// <summary>
	/// Reads the static CurrentGameState and sometimes the instance's PrevGameState; a state with
	/// no case here changes nothing.
	/// </summary>
	public void GameStateChanged()
	{
		switch(TrashersGameManager.CurrentGameState)
		{
			case TrashersGameManager.GameState.Exploring:
			{
				Debug.Log("InGameGUI::GameStateChanged - Exploring");
				
				pauseMenu.BringIn("PauseButtonPanel");
				garbageMeter.BringIn("GarbageMeterPanel");
				pauseCombat.Dismiss();
				backButton.Dismiss();
				trashCollection.Dismiss();
				pauseCombat.Dismiss();
				// The skiff panel returns only if stuns remain, because the Combat and
				// TrashCollection cases dismiss it.
				if(numSkiffStuns > 0)
				{
					skiffPanel.BringIn(0);
				}
				break;
			}
			case TrashersGameManager.GameState.Pause:
			{
				// When pausing out of trash sorting, the sorting and combat panels are removed
				// immediately rather than animated out; the TrashCollection case brings the
				// sorting panel back with BringInImmediate on resume.
				if(TrashersGameManager.Instance.PrevGameState == TrashersGameManager.GameState.TrashCollection)
				{
					trashCollection.DismissImmediate();
					pauseCombat.DismissImmediate();
				}
				
				sfxVolumeSlider.Value = TrashersGameManager.Instance.getSoundVol_2();
				musicVolumeSlider.Value = TrashersGameManager.Instance.getMusicVol_2();
				
				// Each medal time is split into whole minutes and remaining seconds, e.g. 135 s
				// gives minutes 2 and seconds 15, shown as "02:15".
				float minutes;
				float bronzeTime = TrashersGameManager.Instance.getBronzeTime();
				minutes = Mathf.FloorToInt(bronzeTime / 60f);
				bronzeTime -= minutes * 60;
				bronzeTimeText_pause.Text = string.Format("{0:00}:{1:00}", minutes, bronzeTime);
				
				float silverTime = TrashersGameManager.Instance.getSilverTime();
				minutes = Mathf.FloorToInt(silverTime / 60f);
				silverTime -= minutes * 60;
				silverTimeText_pause.Text = string.Format("{0:00}:{1:00}", minutes, silverTime);
				
				float goldTime =  TrashersGameManager.Instance.getGoldTime();
				minutes = Mathf.FloorToInt(goldTime / 60f);
				goldTime -= minutes * 60;
				goldTimeText_pause.Text = string.Format("{0:00}:{1:00}", minutes, goldTime);
				
				pauseMenu.BringIn("PauseOptionsPanel");
				garbageMeter.Dismiss();
				backButton.BringIn("BackButtonPanel");
				
				break;
			}
			case TrashersGameManager.GameState.Cutscene:
			{
				garbageMeter.Dismiss();
				break;
			}
			case TrashersGameManager.GameState.Combat:
			{
				// Coming back from pause, the combat panel is brought in and the pause-only panels
				// are dismissed; the lines after this block then run for every entry into Combat.
				if(TrashersGameManager.Instance.PrevGameState == TrashersGameManager.GameState.Pause)
				{
					pauseCombat.BringIn(0);
					garbageMeter.Dismiss();
					backButton.Dismiss();
				}
				
				skiffPanel.Dismiss();
				pauseCombat.BringIn(0);
				
				garbageMeter.Dismiss();
				pauseMenu.Dismiss();
				
				break;
			}
			case TrashersGameManager.GameState.TrashCollection:
			{
				// Resuming from pause restores the sorting panel immediately without calling
				// SetupGame, so the game in progress is kept. A fresh entry animates the panel in
				// and calls SetupGame to start a new round.
				if(TrashersGameManager.Instance.PrevGameState == TrashersGameManager.GameState.Pause)
				{
					pauseCombat.BringIn(0);
					garbageMeter.Dismiss();
					backButton.Dismiss();
					pauseMenu.Dismiss();
					trashCollection.BringInImmediate("TrashSortingPanel");
				}
				else
				{
					garbageMeter.Dismiss();
					skiffPanel.Dismiss();
					pauseMenu.Dismiss();
					pauseCombat.BringIn(0);
					trashCollection.BringIn("TrashSortingPanel");
					
					ezTrashCollectionScript.SetupGame();
				}
				
				break;
			}
			case TrashersGameManager.GameState.Goal:
			{
				pauseMenu.Dismiss();
				garbageMeter.Dismiss();
				// Computes the rating, saves it and chooses which level-complete panel to show.
				UpdateLevelCompleteMessage();
				
				break;
			}
			case TrashersGameManager.GameState.LoadingScreen:
			{
				pauseMenu.Dismiss();
				garbageMeter.Dismiss();
				break;
			}
			case TrashersGameManager.GameState.GameOver:
			{
				Debug.Log("InGameGUI::GameStateChanged - GameOver");
				pauseMenu.Dismiss();
				garbageMeter.Dismiss();
				skiffPanel.Dismiss();
				gameOver.BringIn("GameOverPanel");
				break;
			}
			
			default:
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// A stun is spent only when isSkiffPooping returns false. The count is then clamped at zero,
	/// and the panel is dismissed once no stuns remain.
	/// </summary>
	void SkiffStunButton()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		TapControl playerTC = player.GetComponent<TapControl>();
		if(!playerTC.isSkiffPooping())
		{
			numSkiffStuns--;
			playerTC.GeneratePoopPath();
			if(numSkiffStuns <= 0)
			{
				numSkiffStuns = 0;
				skiffPanel.Dismiss();
			}
		}
	}
	
	void Update()
	{
		if(cheevoDisplaying)
		{
			// Counts the achievement popup's remaining time down by frame time and dismisses it
			// once the time drops below zero.
			cheevoDuration -= Time.deltaTime;
			if(cheevoDuration < 0f)
			{
				cheevoManager.Dismiss();
				cheevoDisplaying = false;
			}
		}
		
		if(TrashersGameManager.Instance.isGameState(TrashersGameManager.GameState.Exploring))
		{
			float currentLevelTimer = TrashersGameManager.Instance.getCurrentLevelTimer();
			// Clamps a negative timer to zero so the display never shows negative time.
			if(currentLevelTimer < 0f)
			{
				currentLevelTimer = 0f;
			}
			// For example, 75.4 s gives minutes 1 and a remainder of 15.4, shown as "01:15.4" with
			// one decimal, unlike the whole-second medal times.
			float minutes = Mathf.FloorToInt(currentLevelTimer / 60f);
			currentLevelTimer -= minutes * 60;
			TimerText.Text = string.Format("{0:00}:{1:00.0}", minutes, currentLevelTimer);
			
			UpdateHourglassIcon();
			
			if(numSkiffStuns > 0)
			{
				skiffStunText.Text = numSkiffStuns.ToString();
			}
			else
			{
				skiffStunText.Text = string.Empty;
			}
			
			int enemiesLeft = TrashersGameManager.Instance.getEnemiesLeft();
			if(enemiesLeft < 0)
			{
				enemiesLeft = 0;
			}
			// The count is split into two digit sprites, e.g. 23 gives tens "2" and ones "3". The
			// tens digit is chosen only from 0, 1 and 2.
			if(enemiesLeft >= 20)
			{
				EnemiesLeftText_tens.Text = "2";
				EnemiesLeftText_ones.Text = (enemiesLeft % 10).ToString();
			}
			else if(enemiesLeft >= 10)
			{
				EnemiesLeftText_tens.Text = "1";
				EnemiesLeftText_ones.Text = (enemiesLeft % 10).ToString();
			}
			else
			{
				EnemiesLeftText_tens.Text = "0";
				EnemiesLeftText_ones.Text = enemiesLeft.ToString();
			}
			
			UpdateMeter();
		}
		
		// While paused, the slider values are pushed to the manager every frame, so dragging a
		// slider changes the volume at once.
		if(TrashersGameManager.Instance.isGameState(TrashersGameManager.GameState.Pause))
		{
			if(musicVolumeSlider != null)
			{
				TrashersGameManager.Instance.setMusicVol(musicVolumeSlider.Value);
			}
			if(sfxVolumeSlider != null)
			{
				TrashersGameManager.Instance.setSoundVol(sfxVolumeSlider.Value);
			}
		}
		
		// Each awarded checkmark starts at scale 0 and grows by 1.5 per second, so it reaches the
		// cap of 2 after about 1.33 s. Its flag is then cleared and the animation stops.
		if(TrashersGameManager.Instance.isGameState(TrashersGameManager.GameState.Goal))
		{
			Vector3 scaleVector;
			if(awardBronzeCheck)
			{
				float bronzeScalar = bronzeCheckmark.transform.localScale.x;
				bronzeScalar += 1.5f * Time.deltaTime;
				if(bronzeScalar >= 2f)
				{
					awardBronzeCheck = false;
					bronzeScalar = 2f;
				}
				scaleVector = new Vector3(bronzeScalar, bronzeScalar, bronzeScalar);
				bronzeCheckmark.transform.localScale = scaleVector;
			}
			if(awardSilverCheck)
			{
				float silverScalar = silverCheckmark.transform.localScale.x;
				silverScalar += 1.5f * Time.deltaTime;
				if(silverScalar >= 2f)
				{
					awardSilverCheck = false;
					silverScalar = 2f;
				}
				scaleVector = new Vector3(silverScalar, silverScalar, silverScalar);
				silverCheckmark.transform.localScale = scaleVector;
			}
			if(awardGoldCheck)
			{
				float goldScalar = goldCheckmark.transform.localScale.x;
				goldScalar += 1.5f * Time.deltaTime;
				if(goldScalar >= 2f)
				{
					awardGoldCheck = false;
					goldScalar = 2f;
				}
				scaleVector = new Vector3(goldScalar, goldScalar, goldScalar);
				goldCheckmark.transform.localScale = scaleVector;
			}
		}
	}
	
	/// <summary>
	/// Maps the trash left onto the needle, with the midpoint as the pivot. It also swaps the fight
	/// icon, shows or hides the truck's attachments and detects game over.
	/// </summary>
	void UpdateMeter()
	{
		int maxTrash = TrashersGameManager.Instance.GetMaxTrash();
		int gameOverTrash = TrashersGameManager.Instance.GetGameOverTrash();
		int midPointTrash = TrashersGameManager.Instance.GetMidPointTrash();
		int currentTrashLeft = TrashersGameManager.Instance.GetTrashLeftInLevel();
		bool canFight = TrashersGameManager.Instance.GetCanFight();
		
		// Leaves the needle and icons unchanged if the manager reports any zero threshold, which
		// also avoids dividing by a zero midpoint below.
		if(midPointTrash == 0 || gameOverTrash == 0 || maxTrash == 0)
		{
			return;
		}
		
		Vector3 target;
		
		if(currentTrashLeft > midPointTrash)
		{
			// Right half example: midpoint 50, game-over 100 and 75 left give 0.05 + 25/50 = 0.55
			// of furthestRightRotation. The fraction is capped at 1.
			float newTarget = 0.05f + (float)(currentTrashLeft - midPointTrash) / (float)(gameOverTrash - midPointTrash);
			if(newTarget > 1f)
			{
				newTarget = 1f;
			}
			target = furthestRightRotation * newTarget;
		}
		else
		{
			// Left half: an offset of round(gameOverTrash × 0.1 / (1 + enemies defeated)) is
			// subtracted first. With game-over 100 and no enemies defeated the offset is 10, so 30
			// left becomes 20 and the fraction is 1.05 − 20/50 = 0.65. With 4 defeated the offset
			// shrinks to 2.
			int compensatedLeftScale = currentTrashLeft - Mathf.RoundToInt((float)gameOverTrash * 0.1f / (1+TrashersGameManager.Instance.GetCurrentLevelEnemiesDefeated()));
			if(compensatedLeftScale < 0)
			{
				compensatedLeftScale = 0;
			}
			float newTarget = 1.05f - ((float)compensatedLeftScale) / ((float)midPointTrash);
			if(newTarget > 1f)
			{
				newTarget = 1f;
			}
			target = furthestLeftRotation * newTarget;
		}
		// The needle turns toward the target by at most 15 degrees per second, so jumps in trash
		// count show as smooth motion.
		MeterNeedle_T.localRotation = Quaternion.RotateTowards(MeterNeedle_T.localRotation, Quaternion.Euler(target), 15f * Time.deltaTime);
		
		// canFight decides which monster icon sits at the visible spot, while the other moves to z
		// 1000. DontRequireReceiver keeps the broadcast from failing when nothing handles Show or
		// Hide.
		if(canFight)
		{
			MonsterIcon_Green_T.localPosition = new Vector3(-24f, -14f, -0.3579912f);
			MonsterIcon_Red_T.localPosition = new Vector3(0f, 0f, 1000f);
			playerTruck_obj.BroadcastMessage("Show", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			MonsterIcon_Red_T.localPosition = new Vector3(-24f, -14f, -0.3579912f);
			MonsterIcon_Green_T.localPosition = new Vector3(0f, 0f, 1000f);
			playerTruck_obj.BroadcastMessage("Hide", SendMessageOptions.DontRequireReceiver);
		}
		
		// Going past the game-over amount switches the state to GameOver and snaps the needle to
		// -63 degrees about z instead of letting it rotate there.
		if(currentTrashLeft > gameOverTrash)
		{
			Debug.Log("InGameGUI::UpdateMeter - Game Over Detected");
			TrashersGameManager.Instance.ChangeGameState(TrashersGameManager.GameState.GameOver);
			MeterNeedle_T.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -63f));
		}
	}
	
	/// <summary>
	/// Shows only the best medal the running time can still earn: gold while elapsed ≤ gold time,
	/// then silver, then bronze. The shown icon goes to z 5 and the others to z -1000, keeping the
	/// shown icon's x and y. Once bronze has passed, all three are hidden and the spin step is
	/// skipped.
	/// </summary>
	void UpdateHourglassIcon()
	{
		Vector3 tempV3;
		float elapsed = TrashersGameManager.Instance.getCurrentLevelTimer();
		
		float goldTime = TrashersGameManager.Instance.getGoldTime();
		if(elapsed <= goldTime)
		{
			tempV3 = goldHourTrans.localPosition;
			tempV3.z = 5f;
			goldHourTrans.localPosition = tempV3;
			tempV3.z = -1000f;
			silverHourTrans.localPosition = tempV3;
			bronzeHourTrans.localPosition = tempV3;
		}
		else
		{
			float silverTime = TrashersGameManager.Instance.getSilverTime();
			if(elapsed <= silverTime)
			{
				tempV3 = silverHourTrans.localPosition;
				tempV3.z = 5f;
				silverHourTrans.localPosition = tempV3;
				tempV3.z = -1000f;
				goldHourTrans.localPosition = tempV3;
				bronzeHourTrans.localPosition = tempV3;
			}
			else
			{
				float bronzeTime = TrashersGameManager.Instance.getBronzeTime();
				if(elapsed <= bronzeTime)
				{
					tempV3 = bronzeHourTrans.localPosition;
					tempV3.z = 5f;
					bronzeHourTrans.localPosition = tempV3;
					tempV3.z = -1000f;
					silverHourTrans.localPosition = tempV3;
					goldHourTrans.localPosition = tempV3;
				}
				else
				{
					tempV3 = bronzeHourTrans.localPosition;
					tempV3.z = -1000f;
					bronzeHourTrans.localPosition = tempV3;
					silverHourTrans.localPosition = tempV3;
					goldHourTrans.localPosition = tempV3;
					return;
				}
			}
		}
		
		// The icons make one full turn during the first second of every ten, e.g. elapsed 20.5
		// gives 0.5 × 360 = 180 degrees, while elapsed 23 gives no rotation.
		float seconds = elapsed % 10f;
		if(seconds < 1f)
		{
			float rotDegree = seconds * 360f;
			tempV3 = new Vector3(0f, 0f, rotDegree);
		}
		else
		{
			tempV3 = Vector3.zero;
		}
		bronzeHourTrans.localRotation = Quaternion.Euler(tempV3);
		silverHourTrans.localRotation = Quaternion.Euler(tempV3);
		goldHourTrans.localRotation = Quaternion.Euler(tempV3);
	}
	
	public void PauseButtonTapped()
	{
		TrashersGameManager.Instance.Pause();
	}
	
	public void BackButtonTapped()
	{
		Debug.Log("BackButtonTapped");
		TrashersGameManager.Instance.Unpause();
		
	}
	
	/// <summary>
	/// Swaps the pause menu to the exit confirmation; CancelExitTapped swaps it back to the options
	/// panel.
	/// </summary>
	public void QuitButtonTapped()
	{
		pauseMenu.BringIn("ExitConfirmPanel");
	}
	
	public void ExitConfirmTapped()
	{
		TrashersGameManager.Instance.QuitToMainMenu();
	}
	
	public void CancelExitTapped()
	{
		pauseMenu.BringIn("PauseOptionsPanel");
	}
	
	/// <summary>
	/// Checks bronze, then silver, then gold, with each later match overwriting the rating, so the
	/// rating ends at 1 for gold, 2 for silver, 3 for bronze or 0 for none. Every medal met sets
	/// its flag, so a gold finish animates all three checkmarks. For example, 100 s against bronze
	/// 120 and silver 90 gives rating 3.
	/// </summary>
	public void UpdateLevelCompleteMessage()
	{
		int rating = 0;
		float currentTime = TrashersGameManager.Instance.getCurrentLevelTimer();
		float bronzeTime = TrashersGameManager.Instance.getBronzeTime();
		if(currentTime <= bronzeTime)
		{
			awardBronzeCheck = true;
			rating = 3;
		}
		float silverTime = TrashersGameManager.Instance.getSilverTime();
		if(currentTime <= silverTime)
		{
			awardSilverCheck = true;
			rating = 2;
		}
		float goldTime = TrashersGameManager.Instance.getGoldTime();
		if(currentTime <= goldTime)
		{
			awardGoldCheck = true;
			rating = 1;
		}
		// Saves before currentTime is reduced to seconds within the minute below; moving this call
		// after that step would save the wrong time.
		TrashersGameManager.Instance.LevelCompleteSave(Application.loadedLevelName, currentTime, rating);
		
		// Zeroes the checkmark scales so Update's growth animation starts from nothing; checkmarks
		// that were not awarded stay at zero and invisible.
		Vector3 tempScale = Vector3.zero;
		bronzeCheckmark.transform.localScale = tempScale;
		silverCheckmark.transform.localScale = tempScale;
		goldCheckmark.transform.localScale = tempScale;
		
		float minutes;
		minutes = Mathf.FloorToInt(currentTime / 60f);
		currentTime -= minutes * 60;
		completeTimeText.Text = string.Format("{0:00}:{1:00.0}", minutes, currentTime);
		
		minutes = Mathf.FloorToInt(bronzeTime / 60f);
		bronzeTime -= minutes * 60;
		bronzeTimeText.Text = string.Format("{0:00}:{1:00}", minutes, bronzeTime);
		
		minutes = Mathf.FloorToInt(silverTime / 60f);
		silverTime -= minutes * 60;
		silverTimeText.Text = string.Format("{0:00}:{1:00}", minutes, silverTime);
		
		minutes = Mathf.FloorToInt(goldTime / 60f);
		goldTime -= minutes * 60;
		goldTimeText.Text = string.Format("{0:00}:{1:00}", minutes, goldTime);
		
		// For the listed scene names, a level that has not been purchased shows the lock and panel
		// 1 instead of panel 2. FreeMessageComplete later swaps to panel 2.
		switch(Application.loadedLevelName)
		{
			case "s2":
			case "u1":
			case "u3":
			{
				if(!TrashersGameManager.Instance.isGamePurchased_1())
				{
					nextLevelLock.transform.localPosition += new Vector3(0f, 0f, 995f);
					levelComplete.BringIn(1);
					return;
				}
				break;
			}
			case "u2":
			case "f1":
			case "f3":
			{
				if(!TrashersGameManager.Instance.isGamePurchased_2())
				{
					nextLevelLock.transform.localPosition += new Vector3(0f, 0f, 995f);
					levelComplete.BringIn(1);
					return;
				}
				break;
			}
			default:
			{
				break;
			}
		}
		levelComplete.BringIn(2);
	}
	
	/// <summary>
	/// Replaces panel 1 of the level-complete manager with panel 2.
	/// </summary>
	public void FreeMessageComplete()
	{
		levelComplete.Dismiss();
		levelComplete.BringIn(2);
	}
	
	public void ReturnToMainMenu()
	{
		TrashersGameManager.Instance.QuitToMainMenu();
	}
	
	/// <summary>
	/// Uses the same scene and purchase check as UpdateLevelCompleteMessage and returns without
	/// loading when the next level is locked.
	/// </summary>
	public void NextLevelButton()
	{
		switch(Application.loadedLevelName)
		{
			case "s2":
			case "u1":
			case "u3":
			{
				if(!TrashersGameManager.Instance.isGamePurchased_1())
				{
					return;
				}
				break;
			}
			case "u2":
			case "f1":
			case "f3":
			{
				if(!TrashersGameManager.Instance.isGamePurchased_2())
				{
					return;
				}
				break;
			}
			default:
			{
				break;
			}
		}
		string nextLevel = TrashersGameManager.Instance.nextLevel();
		TrashersGameManager.Instance.LevelLoad(nextLevel);
	}
	
	/// <summary>
	/// Reloads the level the manager reports as current.
	/// </summary>
	public void ReplayLevelButton()
	{
		string currentLevel = TrashersGameManager.Instance.getCurrentLevel();
		TrashersGameManager.Instance.LevelLoad(currentLevel);
	}
	
	/// <summary>
	/// Starts the popup timer, hides all twelve icons, then shows the one that matches the current
	/// achievement. The trophy icon serves six achievements, and an achievement with no case leaves
	/// every icon hidden.
	/// </summary>
	public void AchievementReceived()
	{
		cheevoDisplaying = true;
		cheevoDuration = TrashersGameManager.Instance.AchievementNotificationDuration;
		cheevoText.Text = TrashersGameManager.Instance.getCurrentAchievementName();
		
		Vector3 hidePosition = new Vector3(78f, 40f, -1000f);
		Vector3 displayPosition = new Vector3(78f, 40f, 1f);
		
		cheevoTrophyIcon.transform.localPosition = hidePosition;
		cheevoBossOneIcon.transform.localPosition = hidePosition;
		cheevoBossTwoIcon.transform.localPosition = hidePosition;
		cheevoBossThreeIcon.transform.localPosition = hidePosition;
		cheevoEnemiesFive.transform.localPosition = hidePosition;
		cheevoEnemiesTwentyFive.transform.localPosition = hidePosition;
		cheevoEnemiesFifty.transform.localPosition = hidePosition;
		cheevoEnemiesOneHundred.transform.localPosition = hidePosition;
		cheevoSortedFive.transform.localPosition = hidePosition;
		cheevoSortedTen.transform.localPosition = hidePosition;
		cheevoSortedTwentyFive.transform.localPosition = hidePosition;
		cheevoSortedFifty.transform.localPosition = hidePosition;
		
		switch(TrashersGameManager.Instance.getCurrentCheevo())
		{
			case TrashersGameManager.Cheevos.HuntedLateNight:
			{
				cheevoTrophyIcon.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.EarlyBird:
			{
				cheevoTrophyIcon.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.CollectorOne:
			{
				cheevoTrophyIcon.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.CollectorTwo:
			{
				cheevoTrophyIcon.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.CollectorThree:
			{
				cheevoTrophyIcon.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.CollectorFour:
			{
				cheevoTrophyIcon.transform.localPosition = displayPosition;
				break;
			}
			
			case TrashersGameManager.Cheevos.BossOne:
			{
				cheevoBossOneIcon.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.BossTwo:
			{
				cheevoBossTwoIcon.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.BossThree:
			{
				cheevoBossThreeIcon.transform.localPosition = displayPosition;
				break;
			}
			
			case TrashersGameManager.Cheevos.EnemiesDefeatedFive:
			{
				cheevoEnemiesFive.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.EnemiesDefeatedTwentyFive:
			{
				cheevoEnemiesTwentyFive.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.EnemiesDefeatedFifty:
			{
				cheevoEnemiesFifty.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.EnemiesDefeatedOneHundred:
			{
				cheevoEnemiesOneHundred.transform.localPosition = displayPosition;
				break;
			}
			
			case TrashersGameManager.Cheevos.SortingMasterFive:
			{
				cheevoSortedFive.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.SortingMasterTen:
			{
				cheevoSortedTen.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.SortingMasterTwentyFive:
			{
				cheevoSortedTwentyFive.transform.localPosition = displayPosition;
				break;
			}
			case TrashersGameManager.Cheevos.SortingMasterFifty:
			{
				cheevoSortedFifty.transform.localPosition = displayPosition;
				break;
			}
		}
		
		cheevoManager.BringIn("AchievementPanel");
	}
		
}
