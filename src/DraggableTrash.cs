using UnityEngine;

public class DraggableTrash : MonoBehaviour {
	// init variables
	public enum TrashType {
		Aluminium,
		Glass,
		Paper,
		Plastic,
		Trash
	};
	
	public float[] speedList;
	public float fallingSpeed;
	public Texture2D trashTexture;
	public TrashType typeOfTrash;
	public float xpos, ypos;
	public bool mouselatched;
	public bool touchlatched;
	private Vector3 latchOffset;
	
	// Use this for initialization
	void Start () {
		mouselatched = false;
		touchlatched = false;
		// Starts one texture height above the top edge so it slides into view.
		ypos = -trashTexture.height;
		// Keeps x between one texture width and 0.6 of the screen width plus that width, so it
		// spawns inside the screen.
		xpos = Random.value * Screen.width*0.6f + trashTexture.width;
		latchOffset = Vector3.zero;
		
		AdjustFallSpeed();
	}
	
	void OnGUI(){
		GUI.DrawTexture(new Rect(xpos,ypos,trashTexture.width,trashTexture.height),trashTexture);
	}
			
	// Update is called once per frame
	void Update () {
		if (mouselatched == true) 
		{
			// Held, not just pressed, so the drag follows the button for as long as it is down.
			bool mouseButton = Input.GetKey("mouse 0"); // according to docs, "mouse 0" is left mouse button
			if(mouseButton) {
				xpos = Input.mousePosition.x+latchOffset.x;
				// Input is bottom-left origin while GUI rects are top-left, so y is flipped before
				// the offset is added.
				float mousey = Screen.height-Input.mousePosition.y;
				ypos = mousey+latchOffset.y;
			} else {
				mouselatched = false;
				
				//trash is unlatched, pass this variable back to scene manager
				TrashersGameManager.Instance.UnlatchTrash();
			}
		}
		else if (touchlatched == true){
			// Any lift of all fingers ends the drag; only the first touch is followed.
			bool touchButton = Input.touchCount > 0; 
			if(touchButton) {
				Touch touch = Input.GetTouch(0);
				xpos = touch.position.x+latchOffset.x;
				float touchy = Screen.height-touch.position.y;
				ypos = touchy+latchOffset.y;
			} else {
				touchlatched = false;
				
				//trash is unlatched, pass this variable back to scene manager
				TrashersGameManager.Instance.UnlatchTrash();
			}
		}
		
		else {
			//this is where the trash looks for a mouse down event
			if(!TrashersGameManager.Instance.isLatched()) {
				bool mouseBtnDown = Input.GetKey("mouse 0"); // see comment above
				if(mouseBtnDown && hitCheck(Input.mousePosition)) {
					TrashersGameManager.Instance.LatchTrash();
					mouselatched = true;
					// since y position reversed, this too
					latchOffset.x = xpos-Input.mousePosition.x;
					float mousey = Screen.height-Input.mousePosition.y;
					latchOffset.y = ypos-mousey;
					// Returning skips both the touch check and this frame's fall.
					return;
				}
				
				bool touch = Input.touchCount > 0; 
				if(touch)
				{
					Touch finger = Input.GetTouch(0);
					Vector3 fingerPos = new Vector3(finger.position.x,finger.position.y,0f);
					if(hitCheck(fingerPos))
					{
						TrashersGameManager.Instance.LatchTrash();
						touchlatched = true;
						latchOffset.x = xpos-fingerPos.x;
						latchOffset.y = ypos-(Screen.height-fingerPos.y);
						return;
					}
				}
			}
			
			// move trash down since it wasn't latched on to
			ypos = ypos+fallingSpeed*Time.deltaTime;
		}
	}
	
	private bool hitCheck(Vector3 checkPos){
		// screen mouse is bottom left, screen is top left = need to reverse y value for hit test
		checkPos.y = Screen.height - checkPos.y;
		
		if((checkPos.x > xpos && checkPos.x < xpos+trashTexture.width) && (checkPos.y > ypos && checkPos.y < ypos+trashTexture.height)) {
			return true;
		}
		return false;
	}
	
	// read current 2-digit XX designator -> s1 through s5 (step level 1 - 5), u1 through u5 (uphill 1 - 5), f1 through f5 (fight 1 - 5)
	private void AdjustFallSpeed() {
		// implied that there will only be one digit number after the first char designator
		// you only read in the last character, after the 1st character designator (s, u, f), this truncates higher-order spots if it were to exist
		string levelname = Application.loadedLevelName;
		
		// Only the first and last characters count, so "s12" reads as s2.
		string levelFirstChar = levelname.Substring(0,1);
		string levelSecondChar = levelname.Substring(levelname.Length-1,1);
		
		// All allowed cases: s1, s2, s3, s4, s5, u1, u2, u3, u4, u5, f1, f2, f3, f4, f5 = fight
		// first if-then block some hard-coding, but first if block maps to proper index into list of speeds after 2nd if-then block
		int index = -1;
		if(levelFirstChar.Equals("s")) {
			// ToInt32 on a non-digit string throws rather than reaching the fallback below.
			index = System.Convert.ToInt32(levelSecondChar); // since the if-block at the end of the function tests for index-1 for index
		} else if (levelFirstChar.Equals("u")) {
			// u levels follow the five s levels
			index = System.Convert.ToInt32(levelSecondChar)+5; // s1 .. s5 
		} else if (levelFirstChar.Equals("f")){
			// s1 -> s5 = Indeces 1 - 5, u1 -> u5 = Indeces 6 - 10, f1 -> f5 = Indeces 12 - 16
			index = System.Convert.ToInt32(levelSecondChar)+11; // s1 .. s5, u1 .. u5
		} else {
			Debug.Log("EnemyScript::AdjustFallSpeed(): level name not a 2-digit alphanumeric combo, fix plz; index not assigned");
			// fallingSpeed keeps its Inspector value when the level name does not match.
			return;
		}
		
		fallingSpeed = speedList[index-1];
	}
}
