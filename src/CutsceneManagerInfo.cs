/*
 * Drives a cutscene dialogue box. Start pushes every avatar and both buttons 1000 units back on
 * local z. The BringIn methods and SetCutsceneText move one avatar and one of the next or done
 * buttons forward again. currButton and currDone remember what is shown, and each call first sends
 * that object back, so at most one avatar and one button are in view at a time.
 */
using UnityEngine;

public class CutsceneManagerInfo : MonoBehaviour
{
    public UIButton[]   GusAvatars;
    public UIButton[] SkiffAvatars;
    public UIButton[]  NicoAvatars;
    public SpriteText cutsceneText;
    public UIButton nextButton;
    public UIButton doneButton;
    private UIButton currButton;
    private UIButton currDone;

	// Use this for initialization
	void Start () 
    {
        // Move all the game objects off the camera.
        foreach (UIButton button in GusAvatars)
        {
            // Hiding is done by depth, not by disabling, so the objects stay active while out of
            // view.
            button.transform.localPosition += new Vector3(0f,0f,-1000f);
        }

        foreach (UIButton button in SkiffAvatars)
        {
            button.transform.localPosition += new Vector3(0f,0f,-1000f);
        }

        foreach (UIButton button in NicoAvatars)
        {
            button.transform.localPosition += new Vector3(0f,0f,-1000f);
        }

        doneButton.transform.localPosition += new Vector3(0f,0f,-1000f);
        nextButton.transform.localPosition += new Vector3(0f,0f,-1000f);

        cutsceneText.Text = string.Empty;
	}

    public void BringInGusAvatar(int index)
    {
        if (currButton != null)
        {
            // Showing adds 999.5 and hiding subtracts 999.5, so a shown object sits 0.5 behind its
            // start and a hidden one returns to exactly -1000, e.g. z 0 → -1000 → -0.5 → -1000.
            currButton.transform.localPosition += new Vector3(0f,0f,-999.5f);
        }
        GusAvatars[index].transform.localPosition += new Vector3(0f,0f,999.5f);
        currButton = GusAvatars[index];
    }

    public void BringInNicoAvatar(int index)
    {
        if (currButton != null)
        {
            currButton.transform.localPosition += new Vector3(0f,0f,-999.5f);
        }
        NicoAvatars[index].transform.localPosition += new Vector3(0f,0f,999.5f);
        currButton = NicoAvatars[index];
    }

    public void BringInSkiffAvatar(int index)
    {
        if (currButton != null)
        {
            currButton.transform.localPosition += new Vector3(0f,0f,-999.5f);
        }
        SkiffAvatars[0].transform.localPosition += new Vector3(0f,0f,999.5f);
        currButton = SkiffAvatars[0];
    }

    public void SetCutsceneText(string text, bool hasNext)
    {
        // True shows the next button while more lines follow; false shows the done button for the
        // last line.
        if (hasNext)
        {
            if (currDone != null)
            {
                currDone.transform.localPosition += new Vector3(0f,0f,-999.5f);
            }
            nextButton.transform.localPosition += new Vector3(0f,0f,999.5f);
            currDone = nextButton;
        } 
        else 
        {
            if (currDone != null)
            {
                currDone.transform.localPosition += new Vector3(0f,0f,-999.5f);
            }
            doneButton.transform.localPosition += new Vector3(0f,0f,999.5f);
            currDone = doneButton;
        }
        cutsceneText.Text = text;
    }
}
