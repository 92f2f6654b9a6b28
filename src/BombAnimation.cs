/*
 * Pulses the scale of the child named Sprite each frame, stepping 0.01 per frame between about
 * 0.99 and 1.2 and reversing direction past either bound.
 */
using UnityEngine;

public class BombAnimation : MonoBehaviour 
{
	Transform bombModel;
	Vector3 newScale = new Vector3(1,1,1);
	float minScale = 0.99f;
	float maxScale = 1.2f;
	float currentScale = 1f;
	float increaseScale = 0.01f;
	int increaseDirection = 1;

	void Start () 
	{
		foreach(Transform child in transform)
		{
			if (child.name == "Sprite")
			{
				bombModel = child;
			}
		}
	}

	void Update () 
	{
		if (currentScale > maxScale)
		{
			increaseDirection = -1;
		}
		else if(currentScale < minScale)
		{
			increaseDirection = 1;
		}
		
		// newScale and currentScale step together, so the bounds checked on currentScale also
		// bound the applied scale.
		currentScale += increaseScale*increaseDirection;
		
		newScale.x += increaseScale*increaseDirection;
		newScale.y += increaseScale*increaseDirection;
		newScale.z += increaseScale*increaseDirection;
		
		bombModel.transform.localScale = newScale;
	}
}
