using UnityEngine;

/// <summary>
/// Monobehaviour to help animate HUD feedback when adding a value.
/// </summary>
public class HudFeedback : MonoBehaviour
{
    /// <summary>
    /// Gets or sets the animator for the XP bar.
    /// </summary>
    public SimpleAnimatorController xpAnimator;
    /// <summary>
    /// Gets or sets the animator for the gold container.
    /// </summary>
    public SimpleAnimatorController goldAnimator;
    /// <summary>
    /// Gets or sets the animator for the keys container.
    /// </summary>
    public SimpleAnimatorController keysAnimator;
    /// <summary>
    /// Gets or sets the animator for the mana recepticle (Note: the recepticle not the bar).
    /// </summary>
    public SimpleAnimatorController manaAnimator;

    /// <summary>
    /// Gets or sets the animator for the gold icon.
    /// </summary>
    public SimpleAnimatorController goldIconAnimator;
    /// <summary>
    /// Gets or sets the animator for the keys icon.
    /// </summary>
    public SimpleAnimatorController keysIconAnimator;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Animate the specified property as an increase or decrease.
    /// </summary>
    /// <param name="property">Property.</param>
    /// <param name="is_an_increase">If set to <c>true</c> is an increase.</param>
    public void Animate(PropertyType property, bool is_an_increase)
    {
        // Property types not listed below get no feedback at all.
        SimpleAnimatorController animator;
        switch (property)
        {
            case PropertyType.XP:
                animator = this.xpAnimator;
                break;
            case PropertyType.GOLD:
                // Gold and keys also flash their icon as well as their container.
                this.goldIconAnimator.Play("Icons_Shiny_Effect_White_Shine", 0, float.NegativeInfinity);
                animator = this.goldAnimator;
                break;
            case PropertyType.KEYS:
                this.keysIconAnimator.Play("Icons_Shiny_Effect_White_Shine", 0, float.NegativeInfinity);
                animator = this.keysAnimator;
                break;
            case PropertyType.SPECIAL_MANA:
                animator = this.manaAnimator;
                break;
            // Any other property leaves the animator null, so nothing plays.
            default:
                animator = null;
                break;
        }
        if (animator != null)
        {
            // Play appropriate animation
            if (is_an_increase)
            {
                // Starts the clip at normalized time 0, so repeated changes retrigger it from the
                // beginning.
                animator.animator.Play("Increase", 0, 0.0f);                
            }
            else
            {
                animator.animator.Play("Decrease", 0, 0.0f);   
            }

        }
    }
}
