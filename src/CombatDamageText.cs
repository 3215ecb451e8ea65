/*
 * Shows a floating damage number that rises at risingSpeed units per second and fades out
 * linearly, then destroys its own object once duration runs out.
 */
using UnityEngine;

public class CombatDamageText : MonoBehaviour 
{
	private SpriteText myText;
	public string damageText;
	public float duration;
	public float risingSpeed;
	
	private float startingDuraction;
	private Transform thisTransform;
	private Color colorAlpha;
	
	// Use this for initialization
	void Start () 
	{
		myText = (SpriteText) GetComponent(typeof(SpriteText));

		thisTransform = transform;
		startingDuraction = duration;
		colorAlpha = myText.color;
	}
	
	// Update is called once per frame
	void Update () 
	{
		myText.Text = damageText;
		
		if (duration > 0)
		{
			duration -= Time.deltaTime;
			// Alpha is the fraction of time left: with duration 2, after 0.5 s alpha is 0.75.
			colorAlpha.a = duration/startingDuraction;
			renderer.material.SetColor("_Color", colorAlpha);
			Vector3 pos = thisTransform.position;
			pos.y += risingSpeed * Time.deltaTime;
			thisTransform.position = pos;
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
