using UnityEngine;

/// <summary>
/// The MenuItem's that implement this interface, can be focused by the EventSystem when they get selected.
/// </summary>
public interface IFocusTarget {

	/// <summary>
	/// Priority is an int with no range fixed by this contract.
	/// </summary>
	int Priority { get; }

	GameObject SelectedGameObject { get; }

	void OnFocus();

	void OnFocusLost();
}
