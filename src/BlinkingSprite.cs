/*
 * Makes the attached Image blink by switching its alpha between 0 and 1 every timeToBlink seconds.
 * The RGB channels stay as the Image had them when Start ran.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkingSprite : MonoBehaviour
{
	float currentTime;
	Image mySprite;
	public float timeToBlink;
	public Color myColor;

	// Use this for initialization
	void Start ()
	{
		mySprite = this.GetComponent<Image>();
		myColor = mySprite.color;
		currentTime = timeToBlink;
	}

	// Update is called once per frame
	void Update ()
	{
		if (currentTime > 0.0f)
			currentTime -= Time.deltaTime;

		else
		{
			// This reads the live Image alpha, so only an alpha of exactly 0 turns the sprite
			// opaque, and any other value turns it transparent.
			if (mySprite.color.a == 0)
			{
				myColor.a = 1;
			}
			
			else
			{
				myColor.a = 0;
			}

			mySprite.color = myColor;

			currentTime = timeToBlink;
		}
	}
}
