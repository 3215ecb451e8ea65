using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns finger drags into swipes across trash on screen. On other platforms, a mouse click hits
/// trash directly by raycast.
/// </summary>
public class SwipeManager : MonoBehaviour
{
	// Struct used for a touch rectangle
	public struct Rectangle
	{
		public float X, Y, Width, Height;
	}
	
	public struct TouchData
	{
		public int uniqueSwipeID;
		public Vector2 initialPosition;
		public bool isSwipe;
		public float lastMagnitude;
	}
	
	private float chainTimer;
	
	private int hitCount;

	private int uniqueSwipe;
	
	[SerializeField] private float chainTime = 1f;
	
	private int chainCount = 1;
	
	[SerializeField] private float swipeComfortZone = 20;

	private CombatManager combatManager;
	
	// Dictionary used to hold touchIDs, their data, associated to the current swipe.
	private Dictionary<int, TouchData> touchDataDictionary = new Dictionary<int, TouchData>();
	
	/// Debug variables
	private string Log, debug;

	// Use this for initialization
	void Start()
	{
		Input.multiTouchEnabled = true;
	}

	// Update is called once per frame
	void Update()
	{
		// A chain continues only if each hit lands within chainTime of the previous one; otherwise
		// the count resets to 1.
		chainTimer -= Time.deltaTime;
		if (chainTimer < 0)
		{
			chainCount = 1;
		}
		
		if (!combatManager)
		{
			combatManager = GetComponent<CombatManager>();
		}

		switch (Application.platform)
		{
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
			if (Input.touchCount == 0)
				return;
			
			bool hasFoundMovedTouch = false;
			
			// Iterate through all the touches
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				
				if (touch.phase == TouchPhase.Began)
				{
					// Add the touch the Dictionary
					TouchData tempData = new TouchData();
					tempData.initialPosition = touch.position;
					tempData.isSwipe = false;
					tempData.lastMagnitude = 0;
					tempData.uniqueSwipeID = uniqueSwipe;
					uniqueSwipe++;
					
					// Throws if this fingerId is already in the dictionary, for example if a Began
					// arrives without a matching Ended.
					touchDataDictionary.Add(touch.fingerId, tempData);
				}
				else if (touch.phase == TouchPhase.Moved)
				{
					// Only the first moving touch each frame is checked against trash, so extra
					// fingers do nothing while one is moving.
					if (!hasFoundMovedTouch)
					{
						hasFoundMovedTouch = true;
						
						TouchData tempData;
						
						if (!touchDataDictionary.TryGetValue(touch.fingerId, out tempData))
						{
							debug = "Could not find touch in Dictionary!";
							continue;
						}
						
						// Get the magnitude
						float mag = Vector2.SqrMagnitude(tempData.initialPosition - touch.position);
						
						// If the magnitude has decreased, or it is in the comfort zone... this is not a swipe
						if (mag < (swipeComfortZone * swipeComfortZone) || mag < tempData.lastMagnitude)
						{
							tempData.initialPosition = touch.position;
							tempData.lastMagnitude = 0;
							tempData.uniqueSwipeID = uniqueSwipe;
							uniqueSwipe++;
							touchDataDictionary[touch.fingerId] = tempData;
							continue;
						}
						
						// Otherwise, set the current mag on the tempData
						tempData.lastMagnitude = mag;
						
						// Detect collisions with all spawned trash
						foreach (GameObject temp in combatManager.SpawnedTrash)
						{
							if (temp == null)
							{
								continue;
							}
							
							Rectangle rect = new Rectangle();
							
							Bounds currBounds;
							if (temp.transform.childCount > 0)
							{
								currBounds = temp.transform.GetChild(0).renderer.bounds;
							} 
							else 
							{
								currBounds = temp.renderer.bounds;
							}
							
							// Projects only the min and max corners of the world bounds, giving a
							// rough screen rectangle rather than the true outline.
							Vector3 boundMin = combatManager.combatCamera.camera.WorldToScreenPoint(currBounds.min);
							Vector3 boundMax = combatManager.combatCamera.camera.WorldToScreenPoint(currBounds.max);
							
							rect.X = boundMin.x;
							rect.Y = boundMin.y;
							rect.Width = boundMax.x - boundMin.x;
							rect.Height = boundMax.y - boundMin.y;
							
							// Check if the line segment in 2D space touches the bounds. If it does, then collide
							if (LineIntersectsRect(tempData.initialPosition, touch.position, rect))
							{
								hitCount++;
								SwipeableObject swipeObj = temp.GetComponent<SwipeableObject>();
								// Swiped returns false for a repeat with the same ID, so one
								// stroke counts toward the chain once per object.
								if (swipeObj.Swiped(tempData.uniqueSwipeID))
								{
									chainCount++;
									chainTimer = chainTime;
								}
							}
						}
						
						touchDataDictionary[touch.fingerId] = tempData;

					}
				}
				else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					// Remove the touch from the dictionary
					TouchData result;
					if (!touchDataDictionary.TryGetValue(touch.fingerId, out result))
					{
						debug = "Could not find touch in Dictionary!";
						continue;
					}
					touchDataDictionary.Remove(touch.fingerId);
				}
			}
			
			break;
		
		default:
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = combatManager.combatCamera.camera.ScreenPointToRay(Input.mousePosition);
				RaycastHit[] hits = Physics.RaycastAll(ray);
				
				foreach(RaycastHit hit in hits)
				{
					// Make sure this is trash
					if (hit.transform.gameObject.layer == (int)CollisionLayer.Trash)
					{
						// Every hit gets a new ID, so one click can hit several stacked objects.
						uniqueSwipe++;
						SwipeableObject obj = hit.transform.gameObject.GetComponent<SwipeableObject>();
						obj.Swiped(uniqueSwipe);
					}
				}
			}
			
			break;
		}

	}
	
	// Calculates if the segment intersects with the rectangle
	private bool LineIntersectsRect(Vector2 p1, Vector2 p2, Rectangle r)
	{
		int colisionSides = 0;
		
		// Only crossings with an edge count. A segment lying wholly inside the rectangle does not
		// count, and colisionSides is always 0.
		return (LineIntersectsLine(p1, p2, new Vector2(r.X, r.Y), new Vector2(r.X + r.Width , r.Y)) ||
		        LineIntersectsLine(p1, p2, new Vector2(r.X + r.Width, r.Y), new Vector2(r.X + r.Width, r.Y + r.Height)) ||
		        LineIntersectsLine(p1, p2, new Vector2(r.X + r.Width, r.Y + r.Height), new Vector2(r.X, r.Y + r.Height)) ||
		        LineIntersectsLine(p1, p2, new Vector2(r.X, r.Y + r.Height), new Vector2(r.X, r.Y)) ||
		        colisionSides >= 2
		       );
	}
	
	// Boolean: returns true if two lines intersect
	private bool LineIntersectsLine(Vector2 l1p1, Vector2 l1p2, Vector2 l2p1, Vector2 l2p2)
	{
		float q = (l1p1.y - l2p1.y) * (l2p2.x - l2p1.x) - (l1p1.x - l2p1.x) * (l2p2.y - l2p1.y);
		// d is the cross product of the two directions. When it is 0 the lines are parallel or
		// collinear, and this reports no hit.
		float d = (l1p2.x - l1p1.x) * (l2p2.y - l2p1.y) - (l1p2.y - l1p1.y) * (l2p2.x - l2p1.x);
		
		if (d == 0)
		{
			return false;
		}
		
		float r = q / d;
		
		q = (l1p1.y - l2p1.y) * (l1p2.x - l1p1.x) - (l1p1.x - l2p1.x) * (l1p2.y - l1p1.y);
		float s = q / d;
		
		// r and s are the positions along each segment, from 0 to 1. Both must be inside that
		// range, endpoints included, for the segments to meet.
		if (r < 0 || r > 1 || s < 0 || s > 1)
		{
			return false;
		}
		 
        return true;
	}
}
