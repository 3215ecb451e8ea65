/*
 * Shows two full-screen splash images in turn and then leaves for the main menu. Update runs a
 * countdown, which a first touch or a left mouse click cuts to zero, and raises autoAdvance when
 * it expires. OnGUI draws the current image and, on seeing the flag, moves from the first image to
 * the second with a fresh countdown. After the second image it calls QuitToMainMenu and destroys
 * this object.
 */
using UnityEngine;

public class splashScreen : MonoBehaviour
{
    public Texture2D pubSplash;
    public Texture2D devSplash;
    private enum splashState { PUB_SPLASH, DEV_SPLASH };
    private splashState currentSplash = splashState.PUB_SPLASH;

    public float autoAdvanceDelay;
    /// <summary>
    /// Seconds left before the next screen; it is reduced by Time.deltaTime every frame.
    /// </summary>
    private float countdown; //countdown timer
    private bool autoAdvance; //autoadvance toggle

    /// <summary>
    /// Captured once in Start, so the images are drawn at the screen size of that moment.
    /// </summary>
    private float sw, sh; //for stretching the splash screen regardless of the orientation of the native screen image.

    void Start()
    {
        sw = Screen.width;
        sh = Screen.height;
        countdown = autoAdvanceDelay;
        autoAdvance = false;
        currentSplash = splashState.PUB_SPLASH;
    }

    void Update()
    {
        countdown -= Time.deltaTime;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                if(Input.touchCount > 0)
                {
                    // Only the first touch's Began phase counts, so a held finger advances once
                    // rather than every frame.
                    if(Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        countdown = 0;
                    }
                }
                break;
            default:
                if (Input.GetMouseButtonDown(0) == true)
                {
                    countdown = 0;
                }
                break;
        }

        if(countdown <= 0)
        {
            autoAdvance = true;
        }
    }

    void OnGUI()
    {
        switch (currentSplash)
        {
            case splashState.PUB_SPLASH:
                GUI.DrawTexture(new Rect(0, 0, sw, sh), pubSplash);
                break;
            case splashState.DEV_SPLASH:
                GUI.DrawTexture(new Rect(0, 0, sw, sh), devSplash);
                break;
            default:
                break;
        }

        // OnGUI can run several times per frame; clearing autoAdvance at once keeps each expiry to
        // a single step.
        if (autoAdvance == true)
        {
            switch (currentSplash)
            {
                case splashState.PUB_SPLASH:
                    countdown = autoAdvanceDelay;
                    autoAdvance = false;
                    currentSplash = splashState.DEV_SPLASH;
                    break;
                case splashState.DEV_SPLASH:
                    autoAdvance = false;
                    TrashersGameManager.Instance.QuitToMainMenu();
                    Destroy(gameObject);
                    break;
            }
        }
    }
}
