/*
 * A two-field range editor that writes a pair into its from and to input fields and parses it
 * back, either as floats or as integers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRange : UIComponent
{
	public InputField fromInput;
	public InputField toInput;
	
	public void SetRange (Vector2 range)
	{
		fromInput.text = range.x.ToString ();
		toInput.text = range.y.ToString ();
	}
	
	public Vector2 GetRange ()
	{
		float from, to;
		if (float.TryParse (fromInput.text, out from) && float.TryParse (toInput.text, out to))
			return new Vector2 (from, to);
		
		throw new System.NotSupportedException ("Invalid input");
	}
	
	public void SetRange (Point range)
	{
		fromInput.text = range.x.ToString ();
		toInput.text = range.y.ToString ();
	}

	/// <summary>
	/// Unlike GetRange, which throws on unparsable text, this returns (0, 0) if either field is not
	/// an integer.
	/// </summary>
	public Point GetRangeAsPoint ()
	{
		int from, to;
		if (int.TryParse (fromInput.text, out from) && int.TryParse (toInput.text, out to))
			return new Point (from, to);

		return new Point (0, 0);
	}
}
