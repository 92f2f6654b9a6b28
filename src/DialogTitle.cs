/*
 * Holds references to a dialog's title text and its shadow.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogTitle : MonoBehaviour {

	public Text titleText;
	public Text titleShadow;

	void OnEnable()
	{
	}
}
