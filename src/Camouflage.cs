using UnityEngine;
using Utility.Audio;

/// <summary>
/// A special that the player toggles on and off: while on, the player is camouflaged and shows
/// faded.
/// </summary>
public class Camouflage : SpecialItem
{
	/// <summary>
	/// The alpha of the player's sprite while camouflaged.
	/// </summary>
	[Range(0f, 1f)]
	public float camouflageAlpha = 0.35f;

	private Player camouflagedPlayer;

	public bool IsToggled { get; private set; }

	public override bool Use(Player player)
	{
		if (IsToggled)
		{
			ToggleOff();
		}
		else
		{
			IsToggled = true;
			camouflagedPlayer = player;
			SetAlpha(camouflageAlpha);
			AudioManager.Instance.Play(AudioTrigger.CAMOUFLAGE_ACTIVATE);
		}
		return true;
	}

	public override void Unequip()
	{
		if (IsToggled)
		{
			ToggleOff();
		}
	}

	private void ToggleOff()
	{
		IsToggled = false;
		SetAlpha(1f);
		camouflagedPlayer = null;
		AudioManager.Instance.Play(AudioTrigger.CAMOUFLAGE_DEACTIVATE);
	}

	private void SetAlpha(float alpha)
	{
		if (camouflagedPlayer != null && camouflagedPlayer.characterRenderer != null)
		{
			Color color = camouflagedPlayer.characterRenderer.color;
			color.a = alpha;
			camouflagedPlayer.characterRenderer.color = color;
		}
	}
}
