/*
 * A selectable slot that shows one upgrade Item's icon. Selecting it writes the item's description
 * to the Text given in Initialize, plays a hover sound and starts a looping icon pulse.
 * Deselecting resets the scale and stops the pulse, and submitting plays a sound and invokes
 * Submit with the item. Disabling clears all Submit listeners, so owners must subscribe again
 * after the slot is re-enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradePageSlot : Selectable, ISubmitHandler
{
	public class UpgradeEvent : UnityEngine.Events.UnityEvent<Item> { }

	public Image icon;
	private Item upgrade;
	private Text description;
	private IEnumerator selectCoroutine;

	public UpgradeEvent Submit { get; private set; }

	protected override void OnDisable()
	{
		base.OnDisable();
		selectCoroutine = null;
		
		if (Submit != null)
			Submit.RemoveAllListeners();
	}
	public void Initialize(Item upgrade,  Text text_field)
	{
		// Created once and then reused, so listeners from earlier Initialize calls remain until
		// the slot is disabled.
		if (Submit == null)
			Submit = new UpgradeEvent();
		
		description = text_field;
		this.upgrade = upgrade;
		icon.sprite = upgrade.icon;
	}
	public void OnSubmit(BaseEventData eventData)
	{
		Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.UI_UPGRADE_SELECT);
		Submit.Invoke(upgrade);
	}
	public override void OnSelect(BaseEventData eventData)
	{
		upgrade.Description.ApplyToText(description);
		Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.UI_HOVER);
		
		selectCoroutine = Animate();
		StartCoroutine(selectCoroutine);
		
		base.OnSelect(eventData);
	}
	/// <summary>
	/// Repeats one-second cycles in unscaled time, so the pulse keeps running while Time.timeScale
	/// is 0. Both lerps use time/duration, so the scale rises from 1.0 to 1.2 at 0.5 s, where both
	/// branches give 1.2, then falls back to 1.0 at 1 s.
	/// </summary>
	private IEnumerator Animate()
	{
		float time = 0.0f;
		float duration = 1f;
		float scale = 1f;

		while (true)
		{
			if (time >= duration)
				time = 0f;
			
			if (time <= duration/2.0f)
				scale = Mathf.Lerp(1.0f, 1.4f, time/duration);
			
			else
				scale = Mathf.Lerp(1.4f, 1.0f, time/duration);

			icon.rectTransform.localScale = new Vector3(scale, scale, scale);

			time += Time.unscaledDeltaTime;
			yield return null;
		}
	}
	public override void OnDeselect(BaseEventData eventData)
	{
		icon.transform.localScale = new Vector3(1f, 1f, 1f);
		StopCoroutine(selectCoroutine);
		selectCoroutine = null;
		base.OnDeselect(eventData);
	}
}
