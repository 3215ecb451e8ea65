/*
 * Plays an opening comic as a timed sequence. Update counts nextPhaseTimer down, and each time it
 * reaches zero it runs one step for comicState. That step brings in or dismisses panels, sets the
 * next delay and moves to the next state. Steps run in enum order across three pages, each ending
 * with a fade-out that dismisses that page's panels. End then shows the loading screen and loads
 * level "s1". A tap or left click zeroes the timer so the next step runs on the following frame,
 * except once FadeOut3 or End is reached.
 */
using UnityEngine;

public class BeginningMotionComic : MonoBehaviour
{
	public enum ComicStateB
	{
		P1P1,
		TP1,
		P1P2,
		P1P3,
		FadeOut1,
		P2P1,
		P2P2,
		TP2,
		TP3,
		TP4,
		FadeOut2,
		P3P1,
		P3P2,
		TP5,
		TP6,
		TP7,
		TP8,
		TP9,
		P3P3,
		FadeOut3,
		End
	}

	/// <summary>
	/// Inspector-set delay after panel steps; caption chains use timeBetweenText instead, and
	/// fade-outs use a fixed 1.25 s.
	/// </summary>
	[SerializeField]
	private float TimeBetweenPanels;
	
	[SerializeField]
	private UIPanelManager P1P1;
	
	[SerializeField]
	private UIPanelManager P1P2;
	
	[SerializeField]
	private UIPanelManager P1P3;
	
	[SerializeField]
	private UIPanelManager P2P1;
	
	[SerializeField]
	private UIPanelManager P2P2;
	
	[SerializeField]
	private UIPanelManager P3P1;
	
	[SerializeField]
	private UIPanelManager P3P2;
	
	[SerializeField]
	private UIPanelManager P3P3;
	
	[SerializeField]
	private UIPanelManager TP1;
	
	[SerializeField]
	private UIPanelManager TP2;
	
	[SerializeField]
	private UIPanelManager TP3;
	
	[SerializeField]
	private UIPanelManager TP4;
	
	[SerializeField]
	private UIPanelManager TP5;
	
	[SerializeField]
	private UIPanelManager TP6;
	
	[SerializeField]
	private UIPanelManager TP7;
	
	[SerializeField]
	private UIPanelManager TP8;
	
	[SerializeField]
	private UIPanelManager TP9;
	
	[SerializeField]
	private UIPanelManager LoadingScreen;
	
	/// <summary>
	/// Starts at 0 with comicState at P1P1, so the first Update brings in P1P1 at once.
	/// </summary>
	private float nextPhaseTimer;

	/// <summary>
	/// Used exactly when a caption is followed by another caption, e.g. TP2 to TP3 and TP5 through
	/// TP8.
	/// </summary>
	private float timeBetweenText = 3.0f;

	private ComicStateB comicState;
	
	// Use this for initialization
	void Start ()
	{
	}
		
	// Update is called once per frame
	void Update ()
	{
		nextPhaseTimer -= Time.deltaTime;
		
		// Each step sets the delay before the step it leads to; P1P1 sets 0.5, so TP1 appears half
		// a second later.
		if(nextPhaseTimer <= 0)
		{
			switch(comicState)
			{
			case ComicStateB.P1P1:
				nextPhaseTimer = 0.5f;
				P1P1.BringIn(0);
				comicState = ComicStateB.TP1;
				break;
			case ComicStateB.TP1:
				nextPhaseTimer = TimeBetweenPanels;
				TP1.BringIn(0);
				comicState = ComicStateB.P1P2;
				break;
			case ComicStateB.P1P2:
				nextPhaseTimer = TimeBetweenPanels;
				P1P2.BringIn(0);
				comicState = ComicStateB.P1P3;
				break;
			case ComicStateB.P1P3:
				nextPhaseTimer = TimeBetweenPanels;
				P1P3.BringIn(0);
				comicState = ComicStateB.FadeOut1;
				break;
			// Dismisses every panel of page one, then waits 1.25 s before page two starts.
			case ComicStateB.FadeOut1:
				nextPhaseTimer = 1.25f;
				P1P1.Dismiss();
				P1P2.Dismiss();
				P1P3.Dismiss();
				TP1.Dismiss();
				comicState = ComicStateB.P2P1;
				break;
			case ComicStateB.P2P1:
				nextPhaseTimer = TimeBetweenPanels;
				P2P1.BringIn(0);
				comicState = ComicStateB.P2P2;
				break;
			case ComicStateB.P2P2:
				nextPhaseTimer = 0.5f;
				P2P2.BringIn(0);
				comicState = ComicStateB.TP2;
				break;
			case ComicStateB.TP2:
				nextPhaseTimer = timeBetweenText;
				TP2.BringIn(0);
				comicState = ComicStateB.TP3;
				break;
			case ComicStateB.TP3:
				nextPhaseTimer = timeBetweenText;
				TP3.BringIn(0);
				comicState = ComicStateB.TP4;
				break;
			case ComicStateB.TP4:
				nextPhaseTimer = TimeBetweenPanels;
				TP4.BringIn(0);
				comicState = ComicStateB.FadeOut2;
				break;
			case ComicStateB.FadeOut2:
				nextPhaseTimer = 1.25f;
				P2P1.Dismiss();
				P2P2.Dismiss();
				TP2.Dismiss();
				TP3.Dismiss();
				TP4.Dismiss();				
				comicState = ComicStateB.P3P1;
				break;
				
			case ComicStateB.P3P1:
				nextPhaseTimer = TimeBetweenPanels;
				P3P1.BringIn(0);
				comicState = ComicStateB.P3P2;
				break;
			case ComicStateB.P3P2:
				nextPhaseTimer = 0.5f;
				P3P2.BringIn(0);
				comicState = ComicStateB.TP5;
				break;				
			case ComicStateB.TP5:
				nextPhaseTimer = timeBetweenText;
				TP5.BringIn(0);
				comicState = ComicStateB.TP6;
				break;
			case ComicStateB.TP6:
				nextPhaseTimer = timeBetweenText;
				TP6.BringIn(0);
				comicState = ComicStateB.TP7;
				break;
			case ComicStateB.TP7:
				nextPhaseTimer = timeBetweenText;
				TP7.BringIn(0);
				comicState = ComicStateB.TP8;
				break;
			case ComicStateB.TP8:
				nextPhaseTimer = timeBetweenText;
				TP8.BringIn(0);
				comicState = ComicStateB.TP9;
				break;
			case ComicStateB.TP9:
				nextPhaseTimer = TimeBetweenPanels;
				TP9.BringIn(0);
				comicState = ComicStateB.P3P3;
				break;
				
			case ComicStateB.P3P3:
				nextPhaseTimer = TimeBetweenPanels;
				P3P3.BringIn(0);
				comicState = ComicStateB.FadeOut3;
				break;
			case ComicStateB.FadeOut3:
				nextPhaseTimer = 1.25f;
				P3P1.Dismiss();
				P3P2.Dismiss();
				P3P3.Dismiss();
				TP5.Dismiss();
				TP6.Dismiss();
				TP7.Dismiss();
				TP8.Dismiss();
				TP9.Dismiss();	
				comicState = ComicStateB.End;
				break;
			case ComicStateB.End:
				// The loading screen is shown without transition just before s1 is loaded.
				LoadingScreen.BringInImmediate(0);
				Application.LoadLevel("s1");
				break;
			}
		}
		
		//switch touch controls with this.
		switch(Application.platform)
		{
		// On mobile only a touch in its Began phase counts, so holding a finger down skips a
		// single step.
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
		{
			if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				// Ignoring input from FadeOut3 onward means P3P3 and the final fade always run
				// their full delays.
				if(comicState == ComicStateB.FadeOut3 || comicState == ComicStateB.End)
				{
					break;
				}
				else
				{
					nextPhaseTimer = 0;
				}
			}
			break;
		}
		// Other platforms use a press of the left mouse button in place of a touch.
		default:
		{
			if(Input.GetMouseButtonDown(0))
			{
				if(comicState == ComicStateB.FadeOut3 || comicState == ComicStateB.End)
				{
					break;
				}
				else
				{
					nextPhaseTimer = 0;
				}
			}
			break;
		}
		}
	}
}
