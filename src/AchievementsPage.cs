/*
 * A dialog page whose enable and disable only defer to the base page.
 */
using UnityEngine;

public class AchievementsPage : DialogPage
{
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}
}
