/*
 * Makes the attached Text blink by switching its alpha between 0 and 1 every half second. The
 * colour starts from whatever the Text had at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkingText : MonoBehaviour
{
	Text myText;
	Color textColor;

	float currentTime;
	float timeToBlink = 0.5f;

	// Use this for initialization
	void Start ()
	{
		myText = this.GetComponent<Text>();
		textColor = myText.color;
		currentTime = timeToBlink;
	}

	// Update is called once per frame
	void Update ()
	{
		if (currentTime > 0.0f)
			currentTime -= Time.deltaTime;

		else
		{
			// This tests the cached copy rather than myText.color, so any colour set on the Text
			// elsewhere is overwritten at the next blink.
			if (textColor.a == 0)
			{
				textColor.a = 1;
			}

			else
			{
				textColor.a = 0;
			}

			myText.color = textColor;
			currentTime = timeToBlink;
		}
	}
}
