using UnityEngine;

public class LevelInfoScript : MonoBehaviour {

	/// <summary>
	/// Static, so one value is shared by every instance and scene; starts null.
	/// </summary>
	public static string EditorLevelName;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
