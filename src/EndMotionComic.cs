/*
 * Plays the ending comic as a timed sequence. Update counts nextPhaseTimer down, and each time it
 * runs out the switch brings in one panel or dismisses a page's panels, sets the wait for the next
 * step and moves comicState one step along. Most page panels wait 0.5 s, text panels wait
 * TimeBetweenPanels or 3 s, fades wait 1.25 s and the credits wait 90 s. A tap or click zeroes the
 * timer so the next step runs on the following frame, and after End the main menu level is loaded.
 */
using UnityEngine;

public class EndMotionComic : MonoBehaviour 
{
    /// <summary>
    /// The sequence comes from each case assigning the next comicState, not from member order, so
    /// reordering members does not change playback.
    /// </summary>
    public enum ComicState
    {
        P1P1,
        TP1,
        P1P2,
        TP2,

        FadeOut1A,

        P1P3,
        TP3,
        TP4,
        TP5,
        P1P4,
        FadeOut1B,

        P2P1,
        TP6,
        P2P2,
        TP7,
        TP8,
        FadeOut2A,

        P2P3,
        TP9,
        P2P4,
        TP10,
        P2P5,
        TP11,

        FadeOut2B,

        Credits,
        End
    }

    /// <summary>
    /// Each panel manager is brought in with BringIn(0) in its own state and dismissed in a later
    /// fade state; every one must be assigned in the inspector, or its step fails with a null
    /// reference.
    /// </summary>
    [SerializeField] private UIPanelManager P1P1;
    [SerializeField] private UIPanelManager P1P2;
    [SerializeField] private UIPanelManager  TP1;
    [SerializeField] private UIPanelManager  TP2;

    [SerializeField] private UIPanelManager P1P3;
    [SerializeField] private UIPanelManager P1P4;
    [SerializeField] private UIPanelManager  TP3;
    [SerializeField] private UIPanelManager  TP4;
    [SerializeField] private UIPanelManager  TP5;

    [SerializeField] private UIPanelManager P2P1;
    [SerializeField] private UIPanelManager P2P2;
    [SerializeField] private UIPanelManager  TP6;
    [SerializeField] private UIPanelManager  TP7;
    [SerializeField] private UIPanelManager  TP8;

    [SerializeField] private UIPanelManager P2P3;
    [SerializeField] private UIPanelManager P2P4;
    [SerializeField] private UIPanelManager P2P5;
    [SerializeField] private UIPanelManager  TP9;
    [SerializeField] private UIPanelManager TP10;
    [SerializeField] private UIPanelManager TP11;

    /// <summary>
    /// Brought in with BringInImmediate in the default case, right before Application.LoadLevel.
    /// </summary>
    [SerializeField] private UIPanelManager LoadingScreen;

    [SerializeField] private UIPanelManager CreditsScreen; // Final end motion comic object.

    /// <summary>
    /// Starts at 0, so the first Update already finds it expired and brings in P1P1 on the first
    /// frame.
    /// </summary>
    private float nextPhaseTimer;           // Time left before the next phase.
    /// <summary>
    /// Wait after most text panels and after P1P4; TP3, TP4 and TP7 use a fixed 3 s instead.
    /// </summary>
    [SerializeField] private float TimeBetweenPanels;       // Time before the next panel drops.
    
    /// <summary>
    /// Holds the step to run when the timer next expires, not the step currently on screen.
    /// </summary>
    private ComicState comicState = ComicState.P1P1;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        nextPhaseTimer -= Time.deltaTime;

        // The timer is reset to a fixed value rather than added to, so overshoot is dropped:
        // expiring at -0.03 and setting 0.5 gives a full 0.5 s to the next step. Only one step
        // runs per frame.
        if (nextPhaseTimer <= 0f)
        {
            switch(comicState)
            {
            // Page panels wait only 0.5 s, so their text panel follows almost at once; the longer
            // wait comes after the text panel.
            case ComicState.P1P1:   nextPhaseTimer = 0.5f;
                                P1P1.BringIn(0);
                                comicState = ComicState.TP1;
                                break;
            case ComicState.TP1:    nextPhaseTimer = TimeBetweenPanels;
                                TP1.BringIn(0);
                                comicState = ComicState.P1P2;
                                break;
            case ComicState.P1P2:   nextPhaseTimer = 0.5f;
                                P1P2.BringIn(0);
                                comicState = ComicState.TP2;
                                break;
            case ComicState.TP2:    nextPhaseTimer = TimeBetweenPanels;
                                TP2.BringIn(0);
                                comicState = ComicState.FadeOut1A;
                                break;
            // Each fade step dismisses the panels brought in since the previous fade and waits
            // 1.25 s before the next page starts; the break inside the braces ends the case.
            case ComicState.FadeOut1A:  nextPhaseTimer = 1.25f;
                                    {// Fade!
                                        P1P1.Dismiss();
                                        P1P2.Dismiss();
                                        TP1.Dismiss();
                                        TP2.Dismiss();
                                        comicState = ComicState.P1P3;
                                        break;
                                    }

            case ComicState.P1P3:   nextPhaseTimer = 0.5f;
                                    P1P3.BringIn(0);
                                    comicState = ComicState.TP3;
                                    break;
            // These fixed 3 s waits ignore TimeBetweenPanels, so changing that field does not
            // alter them.
            case ComicState.TP3:    nextPhaseTimer = 3f;
                                    TP3.BringIn(0);
                                    comicState = ComicState.TP4;
                                    break;
            case ComicState.TP4:    nextPhaseTimer = 3f;
                                    TP4.BringIn(0);
                                    comicState = ComicState.TP5;
                                    break;
            case ComicState.TP5:    nextPhaseTimer = TimeBetweenPanels;
                                    TP5.BringIn(0);
                                    comicState = ComicState.P1P4;
                                    break;
            case ComicState.P1P4:   nextPhaseTimer = TimeBetweenPanels;
                                    P1P4.BringIn(0);
                                    comicState = ComicState.FadeOut1B;
                                    break;
            case ComicState.FadeOut1B:  nextPhaseTimer = 1.25f;
                                    {// Fade!
                                        P1P3.Dismiss();
                                        P1P4.Dismiss();
                                        TP3.Dismiss();
                                        TP4.Dismiss();
                                        TP5.Dismiss();
                                        comicState = ComicState.P2P1;
                                        break;
                                    }

            case ComicState.P2P1:   nextPhaseTimer = 0.5f;
                                    P2P1.BringIn(0);
                                    comicState = ComicState.TP6;
                                    break;
            case ComicState.TP6:    nextPhaseTimer = TimeBetweenPanels;
                                    TP6.BringIn(0);
                                    comicState = ComicState.P2P2;
                                    break;
            case ComicState.P2P2:   nextPhaseTimer = 0.5f;
                                    P2P2.BringIn(0);
                                    comicState = ComicState.TP7;
                                    break;
            case ComicState.TP7:    nextPhaseTimer = 3f;
                                    TP7.BringIn(0);
                                    comicState = ComicState.TP8;
                                    break;
            case ComicState.TP8:    nextPhaseTimer = TimeBetweenPanels;
                                    TP8.BringIn(0);
                                    comicState = ComicState.FadeOut2A;
                                    break;
            case ComicState.FadeOut2A:  nextPhaseTimer = 1.25f;
                                    {// Fade!
                                        P2P1.Dismiss();
                                        P2P2.Dismiss();
                                        TP7.Dismiss();
                                        TP6.Dismiss();
                                        TP8.Dismiss();
                                        comicState = ComicState.P2P3;
                                        break;
                                    }
            case ComicState.P2P3:   nextPhaseTimer = 0.5f;
                                    P2P4.BringIn(0);
                                    comicState = ComicState.TP9;
                                    break;
            case ComicState.TP9:    nextPhaseTimer = TimeBetweenPanels;
                                    TP9.BringIn(0);
                                    comicState = ComicState.P2P4;
                                    break;
            case ComicState.P2P4:   nextPhaseTimer = 0.5f;
                                    P2P3.BringIn(0);
                                    comicState = ComicState.TP10;
                                    break;
            case ComicState.TP10:   nextPhaseTimer = TimeBetweenPanels;
                                    TP10.BringIn(0);
                                    comicState = ComicState.P2P5;
                                    break;
            case ComicState.P2P5:   nextPhaseTimer = 0.5f;
                                    P2P5.BringIn(0);
                                    comicState = ComicState.TP11;
                                    break;
            case ComicState.TP11:   nextPhaseTimer = TimeBetweenPanels;
                                    TP11.BringIn(0);
                                    comicState = ComicState.FadeOut2B;
                                    break;
            // Setting the state to Credits here opens the 1.25 s window in which taps are ignored.
            case ComicState.FadeOut2B:  nextPhaseTimer = 1.25f;
                                    {// Fade!
                                        P2P3.Dismiss();
                                        P2P4.Dismiss();
                                        P2P5.Dismiss();
                                        TP9.Dismiss();
                                        TP10.Dismiss();
                                        TP11.Dismiss();
                                        comicState = ComicState.Credits;
                                        break;
                                    }

            // Credits stay up for 90 s, but a tap in the End state zeroes the timer and skips
            // straight to the main menu.
            case ComicState.Credits:    nextPhaseTimer = 90f;
                                    CreditsScreen.BringIn(0);
                                    comicState = ComicState.End;
                                    break;
            // Reached only in the End state, once the credits wait expires or is skipped.
            default:    LoadingScreen.BringInImmediate(0);
                        Application.LoadLevel("mainmenu");
                        break;
            }
        }

        // Input is read after the step switch, so a tap only zeroes the timer and the skip happens
        // in the next frame's countdown.
        switch (Application.platform)
        {
        case RuntimePlatform.Android:
        case RuntimePlatform.IPhonePlayer:
            if (Input.touchCount > 0)
            {
                // Only the first touch is checked, and only in its Began phase, so a held finger
                // advances one step, not one per frame.
                Touch aTouch = Input.GetTouch(0);
                if(aTouch.phase == TouchPhase.Began)
                {
                    // While the last page is fading out (the state already reads Credits), a tap
                    // is ignored so that the 1.25 wait is not cut short before the credits.
                    if (comicState != ComicState.Credits)
                        nextPhaseTimer = 0f;
                    break;
                }
            }
            break;

        default:
            // GetMouseButtonDown is true only on the press frame, matching the touch Began check.
            if (Input.GetMouseButtonDown(0))
            {
                if (comicState != ComicState.Credits)
                    nextPhaseTimer = 0f;
            }
            break;
        }
	}
}
