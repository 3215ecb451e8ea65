using UnityEngine;

public class AdjustScale : MonoBehaviour 
{
	public bool DoScale;
	
	//ScaleModes has two options:  Exact scale and randomized scale
	//Randomized scale will be random no matter what, and if given two no-zero values for RandomScaleRange, it will fall within that range.
	public enum ScaleModes
	{
		Exact,
		Randomized
	}
	
	public ScaleModes ScaleType = ScaleModes.Randomized;
	
	//Exact scale value will enforce the Exact ScaleType
	public Vector3 ExactScaleValue = new Vector3(1,1,1);
	
	//If the scaleType is Randomized, it will use the values in this range when the value if given.
	//otherwise it will provide a random value between 0.9 and 1.2 and round down to the nearest 10th.
	public Vector2 RandomScaleRange = new Vector2(0,0);
	
	// Use this for initialization
	void Start () 
	{
		if(DoScale)
		{
			// In Randomized mode all three axes get the same value, so proportions are kept.
			if(ScaleType == ScaleModes.Randomized)
			{
				float _randomValue;
				
				if(RandomScaleRange.x == 0 && RandomScaleRange.y == 0)
				{
					// The integer Random.Range excludes 12, so this yields 0.9, 1.0 or 1.1.
					_randomValue = (Random.Range(9,12)) / 10.0f;
				}
				else
				{
					// The bounds may be entered in either order. The smaller one is always passed
					// first.
					if(RandomScaleRange.x <= RandomScaleRange.y)
					{
						_randomValue = Random.Range(RandomScaleRange.x, RandomScaleRange.y);
					}
					else
					{
						_randomValue = Random.Range(RandomScaleRange.y, RandomScaleRange.x);
					}
					
					// This floors to a tenth, so 1.37 becomes 1.3. A range narrower than a tenth
					// can collapse below its lower bound.
					_randomValue = Mathf.Floor(_randomValue * 10) / 10;
				}
				
				this.transform.localScale = new Vector3(_randomValue, _randomValue, _randomValue);
			}
			else
			{
				this.transform.localScale = new Vector3(ExactScaleValue.x, ExactScaleValue.y, ExactScaleValue.z);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
