using UnityEngine;

/// <summary>
/// Switches to the looping "on" or "off" animation once the transition clip has finished playing.
/// </summary>
public class TruckSirenHelper : MonoBehaviour {

	private bool turningOn;
	private bool turningOff;
	private bool isShowing;
	
	// Used to determine where the siren will be
	[SerializeField] private Transform helperTransform;
	
	// Turns the siren on
	public void Show()
	{
		// Ignored while already turning on or already shown. Calling it during turn-off reverses
		// the transition.
		if (!turningOn && !isShowing)
		{
			turningOn = true;
			animation.Play("turnon");
			turningOff = false;
		}
	}
	
	// Turns the siren off
	public void Hide()
	{
		if (!turningOff && isShowing)
		{
			turningOff = true;
			animation.Play("turnoff");
			turningOn = false;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		turningOn = false;
		turningOff = false;
		isShowing = false;
		
		animation.Play("off");
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Switch to the "on" loop once turning on has finished
		if (turningOn && !animation.isPlaying)
		{
			turningOn = false;
			isShowing = true;
			animation.Play("on");
		}
		
		// Switch to the "off" state once turning off has finished
		if (turningOff && !animation.isPlaying)
		{
			turningOff = false;
			isShowing = false;
			animation.Play("off");
		}
	}
	
	/// <summary>
	/// Runs in LateUpdate so the siren follows the helper after it has moved this frame.
	/// </summary>
	void LateUpdate()
	{
		transform.position = helperTransform.position;
		transform.rotation = helperTransform.rotation;
	}
}
