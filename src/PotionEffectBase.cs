/*
 * The base for potion effects. PotionManager assigns a sprite and a known flag to each effect, and
 * Use reports whether the effect did anything. The localisation terms supply the description and
 * the feedback messages.
 */
using UnityEngine;
using UnityEngine.UI;
using Utility.Localization;

public abstract class PotionEffectBase : ScriptableObject
{
    [SerializeField]
    public ScriptableLocalizationTermBase descriptionTerm;
    [SerializeField]
    public ScriptableLocalizationTermBase effectFeedbackTerm;
    [SerializeField]
    public ScriptableLocalizationTermBase noEffectFeedbackTerm;

    public Sprite Sprite { get; set; }
    /// <summary>
    /// True for an effect that received no sprite, which happens when there were more effects than
    /// sprites.
    /// </summary>
    public bool IsEmpty { get { return Sprite == null; } }

    public bool IsKnown { get; set; }

    public abstract bool Use(Player player);
}
