/*
 * Moves the camera through Destinations in a loop while keeping it aimed at LookAtTarget. Once
 * initialDelay seconds have passed since level load, it lerps toward the current destination,
 * speeding up while still more than a third of the leg away. Within 0.1 units of the destination
 * it advances the index, wrapping to 0, resets the speed and waits DelayBetweenMoves seconds.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour 
{

	// Use this for initialization
	public Transform[] Destinations;
	public Transform LookAtTarget;
	
	public float speedModifier = 0.001f;
	public float speedModifierInc = 0.001f;
	
	public float initialDelay = 10;
	public float DelayBetweenMoves = 3;
	
	private float distance;
	private float timeToGoAgain;
	private bool startedMoving = false;
	
	private int destinationIndex = 0;
	private float speedModDef;
	void Start () 
	{
		speedModDef = speedModifier;
		this.transform.LookAt(LookAtTarget);
		
		timeToGoAgain = Time.timeSinceLevelLoad;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Destinations.Length > 0)
		{
			distance = Vector3.Distance(this.transform.position, Destinations[destinationIndex].position);
			
			if(Time.timeSinceLevelLoad > initialDelay && !startedMoving)
			{
				startedMoving = true;
			}
			
			if(startedMoving && Time.timeSinceLevelLoad > timeToGoAgain)
			{
				float distanceTo;
				
				// Leg length is measured from the previous destination. For index 0 it uses the
				// distance between destinations 0 and 1, or none with a single destination.
				if(destinationIndex == 0)
				{
					distanceTo = Vector3.Distance(Destinations[0].position, Destinations[1 % Destinations.Length].position);
					
				}
				else
				{
					distanceTo = Vector3.Distance(Destinations[destinationIndex].position, Destinations[destinationIndex-1].position);
					
				}
				
				// For a 9-unit leg the speed grows each frame until the camera is within 3 units,
				// then stays fixed.
				if(distance > (distanceTo / 3))
				{
					speedModifier += speedModifierInc;
					
				}
				
				// Each frame covers a fraction of the remaining gap, so the approach slows near
				// the destination.
				this.transform.position = Vector3.Lerp(this.transform.position, Destinations[destinationIndex].position, Time.deltaTime * speedModifier);
				this.transform.LookAt(LookAtTarget);
				
				if(Vector3.Distance(this.transform.position, Destinations[destinationIndex].position) <= 0.1f)
				{
					destinationIndex++;
					
					if(destinationIndex > (Destinations.Length-1))
					{
						destinationIndex = 0;
					}
					
					timeToGoAgain = Time.timeSinceLevelLoad + DelayBetweenMoves;
					
					speedModifier = speedModDef;
				}
			}
		}
	}
}
