using UnityEngine;

public class AudioPlayOnce : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnTriggerEnter()
	{
		if(audio.clip)
		{
			audio.Play();
		}
		
		// The component is disabled after the first trigger, even when there is no clip.
		enabled = false;

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
