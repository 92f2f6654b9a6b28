using UnityEngine;
using Utility.Localization;

/// <summary>
/// One achievement of a profile. It starts achieved when the profile's saved statistics hold its
/// id, and UnlockAchievement unlocks it once: the subclass records it, then it is announced and
/// shown in the achievement popup.
/// </summary>
public abstract class AchievementBase
{
    /// <summary>
    /// Whether an unlock is announced as an AchievementEvent, which reaches the profile and the
    /// GameEvent listeners.
    /// </summary>
    protected bool itDispatchesGameEvent;

    /// <summary>
    /// name and description are localization terms. The icon may be null for a subclass to set.
    /// </summary>
    public AchievementBase(PlayerProfile player_profile, AchievementId id, string name, string description, Sprite icon)
    {
        PlayerProfile = player_profile;
        Id = id;
        Name = new I2LocalizationTerm(name);
        Description = new I2LocalizationTerm(description);
        Icon = icon;

        ItIsAchieved = player_profile.Statistics.Achievements.IsAchievementUnlocked(id);
    }

    public PlayerProfile PlayerProfile { get; private set; }

    public AchievementId Id { get; private set; }

    public ILocalizationTerm Name { get; private set; }

    public ILocalizationTerm Description { get; private set; }

    public Sprite Icon { get; protected set; }

    /// <summary>
    /// Null for an achievement that has no count to show.
    /// </summary>
    public AchievementProgress Progress { get; protected set; }

    public bool ItIsAchieved { get; protected set; }

    /// <summary>
    /// True only for the unlock that achieves it: false when it was achieved already or when
    /// UnlockAchievementSpecific refuses.
    /// </summary>
    public bool UnlockAchievement()
    {
        if (ItIsAchieved || !UnlockAchievementSpecific())
        {
            return false;
        }

        ItIsAchieved = true;

        if (itDispatchesGameEvent)
        {
            new AchievementEvent(Id).Dispatch();
        }

        PersistentUI.Instance.ShowAchievementPopup(this);

        return true;
    }

    /// <summary>
    /// Called when a run starts, e.g. to begin listening for the events that unlock it.
    /// </summary>
    public virtual void OnGameManagerStart()
    {
    }

    /// <summary>
    /// Called when a run ends.
    /// </summary>
    public virtual void OnGameManagerEnd()
    {
    }

    /// <summary>
    /// Records the unlock; false refuses it.
    /// </summary>
    protected abstract bool UnlockAchievementSpecific();
}
