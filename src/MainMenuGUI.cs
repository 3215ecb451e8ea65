/*
 * Runs the main menu. It brings in panels through two UIPanelManager instances. While the panel
 * with index 90 is current, it keeps the volume sliders and the game manager's volumes in step.
 * While the panel with index 99 is current, the player can pan it sideways by dragging a finger on
 * Android and iPhone, or by right-click steps on other platforms. LevelSelectButtonPressed reads
 * unlock flags, purchase flags, saved trophies and saved times from TrashersGameManager.Instance,
 * lays out the level grid by moving lock icons, trophy buttons and time labels along z, and then
 * brings in the LevelSelect panel. The LoadLevel methods repeat the same unlock and purchase
 * checks before loading a scene. The per-frame state in firstCheck, lastPosition, velocity and dir
 * is touched only by Start and Update.
 */
using UnityEngine;

public class MainMenuGUI : MonoBehaviour
{
	/// <summary>
	/// Update reads this manager's CurrentPanel each frame: its index chooses between volume
	/// syncing (90) and panning (99), and its transform is the one moved while panning.
	/// </summary>
	public UIPanelManager mainMenu;

	public UISlider sfxVolumeSlider;

	public UISlider musicVolumeSlider;

	/// <summary>
	/// Buy button for the second world. LevelSelectButtonPressed moves it to y -2000 once the world
	/// is purchased, and otherwise only sets its z to 0.5; buyWorld3Button follows the same rule
	/// for the third world.
	/// </summary>
	public UIButton buyWorld2Button;

	public UIButton buyWorld3Button;

	/// <summary>
	/// Lock icons, one per level. LevelSelectButtonPressed places them only along z. Each lock is
	/// paired with its own trophy buttons and time label below, and the second and third locks of
	/// each group use the _x_3 and _x_2 fields respectively.
	/// </summary>
	public UIButton levelS1lock;

	public UIButton levelS2lock;

	public UIButton levelS3lock;

	public UIButton levelU1lock;

	public UIButton levelU2lock;

	public UIButton levelU3lock;

	public UIButton levelF1lock;

	public UIButton levelF2lock;

	public UIButton levelF3lock;

	/// <summary>
	/// Trophy buttons and time label for each level, named by two numbers. At most one of the three
	/// trophies per level is brought to z -150, chosen by the saved trophy value.
	/// </summary>
	[SerializeField]
	private UIButton Gold_1_1;

	[SerializeField]
	private UIButton Silver_1_1;

	[SerializeField]
	private UIButton Bronze_1_1;

	[SerializeField]
	private SpriteText Time_1_1;

	[SerializeField]
	private UIButton Gold_1_2;

	[SerializeField]
	private UIButton Silver_1_2;

	[SerializeField]
	private UIButton Bronze_1_2;

	[SerializeField]
	private SpriteText Time_1_2;

	[SerializeField]
	private UIButton Gold_1_3;

	[SerializeField]
	private UIButton Silver_1_3;

	[SerializeField]
	private UIButton Bronze_1_3;

	[SerializeField]
	private SpriteText Time_1_3;

	[SerializeField]
	private UIButton Gold_2_1;

	[SerializeField]
	private UIButton Silver_2_1;

	[SerializeField]
	private UIButton Bronze_2_1;

	[SerializeField]
	private SpriteText Time_2_1;

	[SerializeField]
	private UIButton Gold_2_2;

	[SerializeField]
	private UIButton Silver_2_2;

	[SerializeField]
	private UIButton Bronze_2_2;

	[SerializeField]
	private SpriteText Time_2_2;

	[SerializeField]
	private UIButton Gold_2_3;

	[SerializeField]
	private UIButton Silver_2_3;

	[SerializeField]
	private UIButton Bronze_2_3;

	[SerializeField]
	private SpriteText Time_2_3;

	[SerializeField]
	private UIButton Gold_3_1;

	[SerializeField]
	private UIButton Silver_3_1;

	[SerializeField]
	private UIButton Bronze_3_1;

	[SerializeField]
	private SpriteText Time_3_1;

	[SerializeField]
	private UIButton Gold_3_2;

	[SerializeField]
	private UIButton Silver_3_2;

	[SerializeField]
	private UIButton Bronze_3_2;

	[SerializeField]
	private SpriteText Time_3_2;

	[SerializeField]
	private UIButton Gold_3_3;

	[SerializeField]
	private UIButton Silver_3_3;

	[SerializeField]
	private UIButton Bronze_3_3;

	[SerializeField]
	private SpriteText Time_3_3;

	public UIPanel suburbia;

	public UIPanel urbanon;

	public UIPanel fortress;

	private bool foundSwipe;

	private bool isLevelSelect;

	/// <summary>
	/// Touch position from the previous moved frame. It is reset to zero whenever no finger is
	/// down, and zero is read as meaning there is no previous position.
	/// </summary>
	private Vector2 lastPosition = Vector2.zero;

	/// <summary>
	/// Horizontal pan speed in local units per second. It is recomputed from the touch delta on
	/// every moved frame.
	/// </summary>
	private float velocity;

	/// <summary>
	/// Stays true until the first frame on which the panel with index 90 is current; on that frame
	/// the sliders load their values instead of writing them. Only Start sets it to true, so the
	/// load happens once in the component's lifetime.
	/// </summary>
	private bool firstCheck;

	/// <summary>
	/// Step sign for right-click panning: -1 moves left and 1 moves right. It flips only when x is
	/// exactly 0 or -450, so between the ends the panel keeps moving the way it last went.
	/// </summary>
	private int dir = -1;

	private Vector3 targetFramePosition = Vector3.zero;

	private int frameState;

	/// <summary>
	/// Second panel manager, holding GameCenterPanel. It is dismissed when the level select opens
	/// and brought back along with the main menu.
	/// </summary>
	public UIPanelManager cheevoManager;

	private void Start()
	{
		// Unity's string-based Invoke calls Begin half a second later. Renaming Begin would break
		// this call without any compile error.
		Invoke("Begin", 0.5f);
		firstCheck = true;
	}

	public void Begin()
	{
		mainMenu.BringIn("MainMenuPanel");
		// Only Android brings in the achievements panel at startup; BackToMainMenu also does so on
		// iPhone.
		if (Application.platform == RuntimePlatform.Android)
		{
			cheevoManager.BringIn("GameCenterPanel");
		}
	}

	private void Update()
	{
		// No panel is current until Begin brings one in, so Update returns early for roughly the
		// first half second.
		if (mainMenu.CurrentPanel == null)
		{
			return;
		}
		if (mainMenu.CurrentPanel.index == 90)
		{
			// The first frame reads the stored volumes into the sliders. Without this step, the
			// writes below would push whatever the sliders held before into the game manager.
			if (firstCheck)
			{
				firstCheck = false;
				musicVolumeSlider.Value = TrashersGameManager.Instance.getMusicVol_2();
				sfxVolumeSlider.Value = TrashersGameManager.Instance.getSoundVol_2();
			}
			// Every later frame copies the slider values into the game manager, so moving a slider
			// changes the volume while it is dragged.
			TrashersGameManager.Instance.setSoundVol(sfxVolumeSlider.Value);
			TrashersGameManager.Instance.setMusicVol(musicVolumeSlider.Value);
		}
		// Panning applies only while the panel with index 99 is current; every other panel stops
		// here.
		if (mainMenu.CurrentPanel.index != 99)
		{
			return;
		}
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
			// Only the first touch is used. Frames where it is present but not moving leave the
			// panel and lastPosition unchanged.
			if (Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Moved)
				{
					float direction;
					// lastPosition is zero on the first moved frame after a release, so direction is 0
					// and the panel does not move on that frame. This stops a jump caused by a
					// stale position from an earlier touch.
					if (lastPosition == Vector2.zero)
					{
						direction = 0f;
					}
					else
					{
						// The sign of the movement since the last moved frame gives the direction.
						// The size of the touch's own deltaPosition gives the speed.
						if (touch.position.x - lastPosition.x > 0f)
						{
							direction = 1f;
						}
						else
						{
							direction = -1f;
						}
					}
					// 450 divided by 50 is 9, so velocity is 9 units per second for each pixel of
					// movement in this frame. Example: a 10-pixel drag to the right gives 90, and
					// at 60 fps the panel shifts 1.5 units.
					velocity = 450f * direction * touch.deltaPosition.magnitude / 50f;
					Vector3 localPosition = mainMenu.CurrentPanel.transform.localPosition;
					localPosition.x += velocity * Time.deltaTime;
					// Keeps x between -450 and 0, the same two ends at which the right-click path
					// turns around.
					if (localPosition.x < -450f)
					{
						localPosition.x = -450f;
					}
					if (localPosition.x > 0f)
					{
						localPosition.x = 0f;
					}
					mainMenu.CurrentPanel.transform.localPosition = localPosition;
					lastPosition = touch.position;
				}
			}
			else
			{
				// Lifting the finger clears the stored position, so the next drag starts with a
				// zero-direction frame.
				lastPosition = Vector2.zero;
			}
			velocity -= 350f * Time.deltaTime;
			break;
		default:
			// In Unity, mouse button 1 is the right button.
			if (Input.GetMouseButtonDown(1))
			{
				if (mainMenu.CurrentPanel.transform.localPosition.x == 0f)
				{
					dir = -1;
				}
				if (mainMenu.CurrentPanel.transform.localPosition.x == -450f)
				{
					dir = 1;
				}
				// Each click moves the panel 225 units, half of the range. Traced from 0: -225,
				// then -450, where dir flips, then -225 and back to 0. The exact float comparisons
				// above rely on x staying on multiples of 225.
				mainMenu.CurrentPanel.transform.localPosition += new Vector3(225f, 0f, 0f) * dir;
			}
			break;
		}
	}

	public void StartButtonPressed()
	{
		// Loads scene s1 directly, without the comic strip that LoadLevelS1 opens.
		TrashersGameManager.Instance.LevelLoad("s1");
	}

	public void ResetDataPressed()
	{
		// The profile is reset right away, before the confirmation panel appears.
		TrashersGameManager.Instance.ResetProfile();
		mainMenu.BringIn("ResetConfirmPanel");
	}

	public void ConfirmPanelDismissed()
	{
		// Returns to the options panel once the reset confirmation is dismissed.
		mainMenu.BringIn("OptionsPanel");
	}

	public void AchievementsButtonPressed()
	{
		// On iPhone, Game Center shows achievements if the player is signed in; otherwise the
		// press only starts sign-in. On every platform, BringInOpenFeint is then called with
		// false.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (GameCenterBinding.isPlayerAuthenticated())
			{
				GameCenterBinding.showAchievements();
			}
			else
			{
				GameCenterBinding.authenticateLocalPlayer();
			}
		}
		TrashersGameManager.BringInOpenFeint(false);
	}

	public void AchievementsButtonPressed2()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (GameCenterBinding.isPlayerAuthenticated())
			{
				GameCenterBinding.showAchievements();
			}
			else
			{
				GameCenterBinding.authenticateLocalPlayer();
			}
		}
		// Differs from AchievementsButtonPressed only in passing true to BringInOpenFeint.
		TrashersGameManager.BringInOpenFeint(true);
	}

	public void BackToMainMenu()
	{
		mainMenu.BringIn("MainMenuPanel");
		// Unlike Begin, this brings in the achievements panel on iPhone as well as on Android.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			cheevoManager.BringIn("GameCenterPanel");
		}
	}

	public void PurchaseGame_1()
	{
		// Starts the purchase and returns to the main menu at once, without waiting for the result
		// here. The new state is picked up through isGamePurchased_1 the next time the level
		// select opens.
		IABAndroid.purchaseProduct("rghtrasherslevel2");
		BackToMainMenu();
	}

	public void PurchaseGame_2()
	{
		// Same as PurchaseGame_1, for the other product; its result shows up through
		// isGamePurchased_2.
		IABAndroid.purchaseProduct("rghtrasherslevel3");
		BackToMainMenu();
	}

	public void LevelSelectButtonPressed()
	{
		Debug.Log("MainMenuGUI::LevelSelectButtonPressed");
		// Hides the achievements panel while the level grid is shown; BackToMainMenu brings it
		// back.
		cheevoManager.Dismiss();
		Vector3 localPosition;
		// A bought world has its buy button moved down to y -2000. An unbought one only has its z
		// set, while x and y stay where they are.
		if (TrashersGameManager.Instance.isGamePurchased_1())
		{
			localPosition = buyWorld2Button.transform.localPosition;
			localPosition.y = -2000f;
			buyWorld2Button.transform.localPosition = localPosition;
		}
		else
		{
			localPosition = buyWorld2Button.transform.localPosition;
			localPosition.z = 0.5f;
			buyWorld2Button.transform.localPosition = localPosition;
		}
		if (TrashersGameManager.Instance.isGamePurchased_2())
		{
			localPosition = buyWorld3Button.transform.localPosition;
			localPosition.y = -2000f;
			buyWorld3Button.transform.localPosition = localPosition;
		}
		else
		{
			localPosition = buyWorld3Button.transform.localPosition;
			localPosition.z = 0.5f;
			buyWorld3Button.transform.localPosition = localPosition;
		}
		// The nine blocks below share one pattern and move elements only along z, keeping x and y.
		// An available level sends its lock to z -1000 and shows at most one trophy plus its time
		// at z -150. An unavailable level brings the lock to -150 and sends its trophies and time
		// to -1000.
		localPosition = levelS1lock.transform.localPosition;
		if (TrashersGameManager.Instance.getLevelS1Unlock())
		{
			localPosition.z = -1000f;
			// All three trophies go back to -1000 first so that only the earned one comes forward
			// in the switch. Without this, reopening the level select after a change in the saved
			// trophy could leave two trophies showing.
			Vector3 itemPosition = Gold_1_1.transform.localPosition;
			Gold_1_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_1_1.transform.localPosition;
			Silver_1_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_1_1.transform.localPosition;
			Bronze_1_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			// 1 means gold, 2 silver and 3 bronze. Any other value, such as 0, leaves all three
			// trophies at -1000.
			switch (TrashersGameManager.Instance.getSavedLevel_1_1_Trophy())
			{
			case 1:
				Gold_1_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 2:
				Silver_1_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 3:
				Bronze_1_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			}
			float seconds = TrashersGameManager.Instance.getSavedLevel_1_1_Time();
			// Splits the saved seconds into whole minutes and a remainder. Example: 135.7 gives 2
			// minutes and 15.7 seconds, shown as 02:15; the fraction is dropped, not rounded.
			float minutes = Mathf.FloorToInt(seconds / 60f);
			seconds -= minutes * 60f;
			Time_1_1.Text = $"{minutes:00}:{Mathf.FloorToInt(seconds):00}";
			itemPosition = Time_1_1.transform.localPosition;
			// The label comes forward only when the remainder is nonzero. A saved time of 0, or an
			// exact whole number of minutes, leaves the label's z where it was.
			if (seconds != 0f)
			{
				Time_1_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
			}
		}
		else
		{
			localPosition.z = -150f;
			Vector3 itemPosition = Gold_1_1.transform.localPosition;
			Gold_1_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_1_1.transform.localPosition;
			Silver_1_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_1_1.transform.localPosition;
			Bronze_1_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Time_1_1.transform.localPosition;
			Time_1_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
		}
		levelS1lock.transform.localPosition = localPosition;
		// This second lock of the first group is paired with the _1_3 trophies, time label and
		// saved getters, and the third lock with the _1_2 ones. The U and F groups pair the same
		// way, so keep each lock, its fields and its getters together when editing.
		localPosition = levelS2lock.transform.localPosition;
		if (TrashersGameManager.Instance.getLevelS2Unlock())
		{
			localPosition.z = -1000f;
			Vector3 itemPosition = Gold_1_3.transform.localPosition;
			Gold_1_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_1_3.transform.localPosition;
			Silver_1_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_1_3.transform.localPosition;
			Bronze_1_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			switch (TrashersGameManager.Instance.getSavedLevel_1_3_Trophy())
			{
			case 1:
				Gold_1_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 2:
				Silver_1_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 3:
				Bronze_1_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			}
			float seconds = TrashersGameManager.Instance.getSavedLevel_1_3_Time();
			float minutes = Mathf.FloorToInt(seconds / 60f);
			seconds -= minutes * 60f;
			Time_1_3.Text = $"{minutes:00}:{Mathf.FloorToInt(seconds):00}";
			itemPosition = Time_1_3.transform.localPosition;
			if (seconds != 0f)
			{
				Time_1_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
			}
		}
		else
		{
			localPosition.z = -150f;
			Vector3 itemPosition = Gold_1_3.transform.localPosition;
			Gold_1_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_1_3.transform.localPosition;
			Silver_1_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_1_3.transform.localPosition;
			Bronze_1_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Time_1_3.transform.localPosition;
			Time_1_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
		}
		levelS2lock.transform.localPosition = localPosition;
		localPosition = levelS3lock.transform.localPosition;
		if (TrashersGameManager.Instance.getLevelS3Unlock())
		{
			localPosition.z = -1000f;
			Vector3 itemPosition = Gold_1_2.transform.localPosition;
			Gold_1_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_1_2.transform.localPosition;
			Silver_1_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_1_2.transform.localPosition;
			Bronze_1_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			switch (TrashersGameManager.Instance.getSavedLevel_1_2_Trophy())
			{
			case 1:
				Gold_1_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 2:
				Silver_1_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 3:
				Bronze_1_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			}
			float seconds = TrashersGameManager.Instance.getSavedLevel_1_2_Time();
			float minutes = Mathf.FloorToInt(seconds / 60f);
			seconds -= minutes * 60f;
			Time_1_2.Text = $"{minutes:00}:{Mathf.FloorToInt(seconds):00}";
			itemPosition = Time_1_2.transform.localPosition;
			if (seconds != 0f)
			{
				Time_1_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
			}
		}
		else
		{
			localPosition.z = -150f;
			Vector3 itemPosition = Gold_1_2.transform.localPosition;
			Gold_1_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_1_2.transform.localPosition;
			Silver_1_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_1_2.transform.localPosition;
			Bronze_1_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Time_1_2.transform.localPosition;
			Time_1_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
		}
		levelS3lock.transform.localPosition = localPosition;
		localPosition = levelU1lock.transform.localPosition;
		// U1 has no unlock flag of its own: buying the second world is enough to make it
		// available, and LoadLevelU1 checks the same thing.
		if (TrashersGameManager.Instance.isGamePurchased_1())
		{
			localPosition.z = -1000f;
			Vector3 itemPosition = Gold_2_1.transform.localPosition;
			Gold_2_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_2_1.transform.localPosition;
			Silver_2_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_2_1.transform.localPosition;
			Bronze_2_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			switch (TrashersGameManager.Instance.getSavedLevel_2_1_Trophy())
			{
			case 1:
				Gold_2_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 2:
				Silver_2_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 3:
				Bronze_2_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			}
			float seconds = TrashersGameManager.Instance.getSavedLevel_2_1_Time();
			float minutes = Mathf.FloorToInt(seconds / 60f);
			seconds -= minutes * 60f;
			Time_2_1.Text = $"{minutes:00}:{Mathf.FloorToInt(seconds):00}";
			itemPosition = Time_2_1.transform.localPosition;
			if (seconds != 0f)
			{
				Time_2_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
			}
		}
		else
		{
			localPosition.z = -150f;
			Vector3 itemPosition = Gold_2_1.transform.localPosition;
			Gold_2_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_2_1.transform.localPosition;
			Silver_2_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_2_1.transform.localPosition;
			Bronze_2_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Time_2_1.transform.localPosition;
			Time_2_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
		}
		levelU1lock.transform.localPosition = localPosition;
		localPosition = levelU2lock.transform.localPosition;
		// U2 and U3 need both their own unlock flag and the second-world purchase; LoadLevelU2 and
		// LoadLevelU3 use the same conditions.
		if (TrashersGameManager.Instance.getLevelU2Unlock() && TrashersGameManager.Instance.isGamePurchased_1())
		{
			localPosition.z = -1000f;
			Vector3 itemPosition = Gold_2_3.transform.localPosition;
			Gold_2_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_2_3.transform.localPosition;
			Silver_2_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_2_3.transform.localPosition;
			Bronze_2_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			switch (TrashersGameManager.Instance.getSavedLevel_2_3_Trophy())
			{
			case 1:
				Gold_2_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 2:
				Silver_2_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 3:
				Bronze_2_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			}
			float seconds = TrashersGameManager.Instance.getSavedLevel_2_3_Time();
			float minutes = Mathf.FloorToInt(seconds / 60f);
			seconds -= minutes * 60f;
			Time_2_3.Text = $"{minutes:00}:{Mathf.FloorToInt(seconds):00}";
			itemPosition = Time_2_3.transform.localPosition;
			if (seconds != 0f)
			{
				Time_2_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
			}
		}
		else
		{
			localPosition.z = -150f;
			Vector3 itemPosition = Gold_2_3.transform.localPosition;
			Gold_2_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_2_3.transform.localPosition;
			Silver_2_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_2_3.transform.localPosition;
			Bronze_2_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Time_2_3.transform.localPosition;
			Time_2_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
		}
		levelU2lock.transform.localPosition = localPosition;
		localPosition = levelU3lock.transform.localPosition;
		if (TrashersGameManager.Instance.getLevelU3Unlock() && TrashersGameManager.Instance.isGamePurchased_1())
		{
			localPosition.z = -1000f;
			Vector3 itemPosition = Gold_2_2.transform.localPosition;
			Gold_2_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_2_2.transform.localPosition;
			Silver_2_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_2_2.transform.localPosition;
			Bronze_2_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			switch (TrashersGameManager.Instance.getSavedLevel_2_2_Trophy())
			{
			case 1:
				Gold_2_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 2:
				Silver_2_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 3:
				Bronze_2_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			}
			float seconds = TrashersGameManager.Instance.getSavedLevel_2_2_Time();
			float minutes = Mathf.FloorToInt(seconds / 60f);
			seconds -= minutes * 60f;
			Time_2_2.Text = $"{minutes:00}:{Mathf.FloorToInt(seconds):00}";
			itemPosition = Time_2_2.transform.localPosition;
			if (seconds != 0f)
			{
				Time_2_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
			}
		}
		else
		{
			localPosition.z = -150f;
			Vector3 itemPosition = Gold_2_2.transform.localPosition;
			Gold_2_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_2_2.transform.localPosition;
			Silver_2_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_2_2.transform.localPosition;
			Bronze_2_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Time_2_2.transform.localPosition;
			Time_2_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
		}
		levelU3lock.transform.localPosition = localPosition;
		localPosition = levelF1lock.transform.localPosition;
		// F1 depends only on the third-world purchase, matching LoadLevelF1.
		if (TrashersGameManager.Instance.isGamePurchased_2())
		{
			localPosition.z = -1000f;
			Vector3 itemPosition = Gold_3_1.transform.localPosition;
			Gold_3_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_3_1.transform.localPosition;
			Silver_3_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_3_1.transform.localPosition;
			Bronze_3_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			switch (TrashersGameManager.Instance.getSavedLevel_3_1_Trophy())
			{
			case 1:
				Gold_3_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 2:
				Silver_3_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 3:
				Bronze_3_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			}
			float seconds = TrashersGameManager.Instance.getSavedLevel_3_1_Time();
			float minutes = Mathf.FloorToInt(seconds / 60f);
			seconds -= minutes * 60f;
			Time_3_1.Text = $"{minutes:00}:{Mathf.FloorToInt(seconds):00}";
			itemPosition = Time_3_1.transform.localPosition;
			if (seconds != 0f)
			{
				Time_3_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
			}
		}
		else
		{
			localPosition.z = -150f;
			Vector3 itemPosition = Gold_3_1.transform.localPosition;
			Gold_3_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_3_1.transform.localPosition;
			Silver_3_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_3_1.transform.localPosition;
			Bronze_3_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Time_3_1.transform.localPosition;
			Time_3_1.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
		}
		levelF1lock.transform.localPosition = localPosition;
		localPosition = levelF2lock.transform.localPosition;
		// F2 and F3 need both their unlock flag and the third-world purchase, matching LoadLevelF2
		// and LoadLevelF3.
		if (TrashersGameManager.Instance.getLevelF2Unlock() && TrashersGameManager.Instance.isGamePurchased_2())
		{
			localPosition.z = -1000f;
			Vector3 itemPosition = Gold_3_3.transform.localPosition;
			Gold_3_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_3_3.transform.localPosition;
			Silver_3_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_3_3.transform.localPosition;
			Bronze_3_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			switch (TrashersGameManager.Instance.getSavedLevel_3_3_Trophy())
			{
			case 1:
				Gold_3_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 2:
				Silver_3_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 3:
				Bronze_3_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			}
			float seconds = TrashersGameManager.Instance.getSavedLevel_3_3_Time();
			float minutes = Mathf.FloorToInt(seconds / 60f);
			seconds -= minutes * 60f;
			Time_3_3.Text = $"{minutes:00}:{Mathf.FloorToInt(seconds):00}";
			itemPosition = Time_3_3.transform.localPosition;
			if (seconds != 0f)
			{
				Time_3_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
			}
		}
		else
		{
			localPosition.z = -150f;
			Vector3 itemPosition = Gold_3_3.transform.localPosition;
			Gold_3_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_3_3.transform.localPosition;
			Silver_3_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_3_3.transform.localPosition;
			Bronze_3_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Time_3_3.transform.localPosition;
			Time_3_3.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
		}
		levelF2lock.transform.localPosition = localPosition;
		localPosition = levelF3lock.transform.localPosition;
		if (TrashersGameManager.Instance.getLevelF3Unlock() && TrashersGameManager.Instance.isGamePurchased_2())
		{
			localPosition.z = -1000f;
			Vector3 itemPosition = Gold_3_2.transform.localPosition;
			Gold_3_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_3_2.transform.localPosition;
			Silver_3_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_3_2.transform.localPosition;
			Bronze_3_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			switch (TrashersGameManager.Instance.getSavedLevel_3_2_Trophy())
			{
			case 1:
				Gold_3_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 2:
				Silver_3_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			case 3:
				Bronze_3_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
				break;
			}
			float seconds = TrashersGameManager.Instance.getSavedLevel_3_2_Time();
			float minutes = Mathf.FloorToInt(seconds / 60f);
			seconds -= minutes * 60f;
			Time_3_2.Text = $"{minutes:00}:{Mathf.FloorToInt(seconds):00}";
			itemPosition = Time_3_2.transform.localPosition;
			if (seconds != 0f)
			{
				Time_3_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -150f);
			}
		}
		else
		{
			localPosition.z = -150f;
			Vector3 itemPosition = Gold_3_2.transform.localPosition;
			Gold_3_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Silver_3_2.transform.localPosition;
			Silver_3_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Bronze_3_2.transform.localPosition;
			Bronze_3_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
			itemPosition = Time_3_2.transform.localPosition;
			Time_3_2.transform.localPosition = new Vector3(itemPosition.x, itemPosition.y, -1000f);
		}
		levelF3lock.transform.localPosition = localPosition;
		// The panel is brought in only after every lock, trophy and time label has been placed.
		mainMenu.BringIn("LevelSelect");
		isLevelSelect = true;
	}

	public void LoadLevelS1()
	{
		// Loads without any unlock or purchase check, and opens BeginningComicStrip rather than
		// s1.
		TrashersGameManager.Instance.LevelLoad("BeginningComicStrip");
	}

	public void LoadLevelS2()
	{
		// Each loader repeats the condition LevelSelectButtonPressed uses for that level's lock,
		// so tapping a locked level does nothing. Change the two together, or the grid and the
		// loaders will disagree.
		if (TrashersGameManager.Instance.getLevelS2Unlock())
		{
			TrashersGameManager.Instance.LevelLoad("s2");
		}
	}

	public void LoadLevelS3()
	{
		if (TrashersGameManager.Instance.getLevelS3Unlock())
		{
			TrashersGameManager.Instance.LevelLoad("s3");
		}
	}

	public void LoadLevelU1()
	{
		// Second-world purchase only, the same condition that hides levelU1lock.
		if (TrashersGameManager.Instance.isGamePurchased_1())
		{
			TrashersGameManager.Instance.LevelLoad("u1");
		}
	}

	public void LoadLevelU2()
	{
		// Requires both the U2 unlock and the second-world purchase, as the grid does for
		// levelU2lock.
		if (TrashersGameManager.Instance.getLevelU2Unlock() && TrashersGameManager.Instance.isGamePurchased_1())
		{
			TrashersGameManager.Instance.LevelLoad("u2");
		}
	}

	public void LoadLevelU3()
	{
		// Requires both the U3 unlock and the second-world purchase, as the grid does for
		// levelU3lock.
		if (TrashersGameManager.Instance.getLevelU3Unlock() && TrashersGameManager.Instance.isGamePurchased_1())
		{
			TrashersGameManager.Instance.LevelLoad("u3");
		}
	}

	public void LoadLevelF1()
	{
		// Third-world purchase only, the same condition that hides levelF1lock.
		if (TrashersGameManager.Instance.isGamePurchased_2())
		{
			TrashersGameManager.Instance.LevelLoad("f1");
		}
	}

	public void LoadLevelF2()
	{
		// Requires both the F2 unlock and the third-world purchase, as the grid does for
		// levelF2lock.
		if (TrashersGameManager.Instance.getLevelF2Unlock() && TrashersGameManager.Instance.isGamePurchased_2())
		{
			TrashersGameManager.Instance.LevelLoad("f2");
		}
	}

	public void LoadLevelF3()
	{
		// Requires both the F3 unlock and the third-world purchase, as the grid does for
		// levelF3lock.
		if (TrashersGameManager.Instance.getLevelF3Unlock() && TrashersGameManager.Instance.isGamePurchased_2())
		{
			TrashersGameManager.Instance.LevelLoad("f3");
		}
	}
}
