using UnityEngine;

public class CreditsActivate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Begin()
    {
        // Expects the panel manager on the first child; with no children GetChild throws.
        transform.GetChild(0).GetComponent<UIPanelManager>().BringIn(0);
    }

    public void End()
    {
        transform.GetChild(0).GetComponent<UIPanelManager>().Dismiss();
    }
}
