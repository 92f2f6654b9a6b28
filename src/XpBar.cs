/*
 * Slides the XP bar on and off screen. isEnabled is the target state. Update replays "In" or "Out"
 * when the current clip is at the opposite end, and Enable and Disable play their animation only
 * when the state actually changes.
 */
using UnityEngine;

public class XpBar : MonoBehaviour 
{
	public SimpleAnimatorController xpBarAnimator;

    public bool isEnabled = true;

    void OnEnable()
    {
        // Reactivating the object always sets the target back to shown.
        isEnabled = true;
    }

    void Update()
    {
        if (isEnabled)
        {
            // Runs each frame, so a bar resting off screen is sent back in whenever it should be
            // shown.
            if (xpBarAnimator.CurrentAnimationClip.name == "Offscreen")
            {
                xpBarAnimator.Play("In", 0, float.NegativeInfinity);
            }
        }
        else if (!isEnabled && xpBarAnimator.CurrentAnimationClip.name == "Onscreen")
        {
            xpBarAnimator.Play("Out", 0, float.NegativeInfinity);
		}
		
    }

	public void Enable()
	{
        if (isEnabled)
        {
            return;
        }

		xpBarAnimator.Play("In", 0, float.NegativeInfinity);
        isEnabled = true;
	}

	public void Disable()
    {
        if (!isEnabled)
        {
            return;
        }

		xpBarAnimator.Play("Out", 0, float.NegativeInfinity);
		isEnabled = false;
	}
}
