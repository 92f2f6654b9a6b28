using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's part of the HUD: hearts for health, slots for bombs, the bar of XP towards the
/// next level, the run's gold and keys and the player's mana, kept up to date as the data changes;
/// the containers of XP, gold, keys and mana are animated as their values rise and fall.
/// </summary>
public class PlayerDataUI : MonoBehaviour
{
    public HealthBar healthBar;
    public BombBar bombBar;
    public ProgressBar xpBar;
    public Text goldText;
    public Text keysText;
    public ProgressBar manaBar;
    public HudFeedback hudFeedback;

    private PlayerData playerData;

    /// <summary>
    /// Shows a player's data and follows its changes; data shown before is let go.
    /// </summary>
    public void Initialize(PlayerData player_data)
    {
        Release();
        this.playerData = player_data;

        HealthProperty health = this.playerData.HealthProperties;
        this.healthBar.Initialize(health.HealthMaximum.Value, health.Health.Value);
        // Initialize only adds slots, so a bar that showed more is cut to size.
        this.healthBar.SlotCount = health.HealthMaximum.Value;
        this.healthBar.HealthSlotCount = health.Health.Value;

        BombProperties bomb = this.playerData.Bomb;
        this.bombBar.Initialize(GetBombType(bomb.Item), bomb.BombMaximum.Value, bomb.BombAvailable.Value);
        this.bombBar.SlotCount = bomb.BombMaximum.Value;
        this.bombBar.BombSlotCount = bomb.BombAvailable.Value;

        XpProperty xp = this.playerData.XP;
        this.xpBar.SetInstantProgress(xp.Value - xp.LevelLowerThreshold, xp.LevelUpperThreshold - xp.LevelLowerThreshold);

        this.goldText.text = AdventureData.Instance.Gold.Value.ToString();
        this.keysText.text = AdventureData.Instance.Keys.Value.ToString();
        SpecialProperties special = this.playerData.Special;
        this.manaBar.SetInstantProgress(special.SpecialMana.Value, special.SpecialManaMaximum.Value);

        this.playerData.PropertyChanged.AddListener(OnPropertyChanged);
        this.playerData.ItemChanged.AddListener(OnItemChanged);
        AdventureData.Instance.PropertyChanged.AddListener(OnAdventurePropertyChanged);
    }

    private void OnDestroy()
    {
        Release();
    }

    private void Release()
    {
        if (this.playerData != null)
        {
            this.playerData.PropertyChanged.RemoveListener(OnPropertyChanged);
            this.playerData.ItemChanged.RemoveListener(OnItemChanged);
            AdventureData.Instance.PropertyChanged.RemoveListener(OnAdventurePropertyChanged);
            this.playerData = null;
        }
    }

    private void OnPropertyChanged(PropertyType property_type, int original_value, int current_value)
    {
        switch (property_type)
        {
            case PropertyType.HEALTH_MAXIMUM:
                this.healthBar.SlotCount = current_value;
                // A slot removed from the end also takes its heart; the health is shown again.
                this.healthBar.HealthSlotCount = this.playerData.HealthProperties.Health.Value;
                break;
            case PropertyType.HEALTH:
                this.healthBar.HealthSlotCount = current_value;
                break;
            case PropertyType.BOMB_MAXIMUM:
                // A decrease past 1 is raised below 1 before the bomb properties set the maximum back to 1.
                this.bombBar.SlotCount = Mathf.Max(current_value, 0);
                this.bombBar.BombSlotCount = this.playerData.Bomb.BombAvailable.Value;
                break;
            case PropertyType.BOMB_AVAILABLE:
                this.bombBar.BombSlotCount = current_value;
                break;
            case PropertyType.XP:
            case PropertyType.LEVEL:
                // The level's thresholds have moved on by the time LEVEL is raised.
                XpProperty xp = this.playerData.XP;
                this.xpBar.SetProgress(xp.Value - xp.LevelLowerThreshold, xp.LevelUpperThreshold - xp.LevelLowerThreshold);
                Animate(PropertyType.XP, original_value, current_value);
                break;
            case PropertyType.SPECIAL_MANA:
            case PropertyType.SPECIAL_MANA_MAXIMUM:
                SpecialProperties special = this.playerData.Special;
                this.manaBar.SetProgress(special.SpecialMana.Value, special.SpecialManaMaximum.Value);
                Animate(PropertyType.SPECIAL_MANA, original_value, current_value);
                break;
        }
    }

    private void OnAdventurePropertyChanged(PropertyType property_type, int original_value, int current_value)
    {
        switch (property_type)
        {
            case PropertyType.GOLD:
                this.goldText.text = current_value.ToString();
                Animate(property_type, original_value, current_value);
                break;
            case PropertyType.KEYS:
                this.keysText.text = current_value.ToString();
                Animate(property_type, original_value, current_value);
                break;
        }
    }

    /// <summary>
    /// The FeedbackManager animates the property's container on the HUD as its value rises or falls.
    /// </summary>
    private static void Animate(PropertyType property_type, int original_value, int current_value)
    {
        if (FeedbackManager.Instance != null)
        {
            FeedbackManager.Instance.HudFeedback(property_type, current_value > original_value);
        }
    }

    private void OnItemChanged(ItemClass item_class, Item item, int amount)
    {
        if (item_class == ItemClass.Bomb)
        {
            this.bombBar.SetItemType(GetBombType(this.playerData.Bomb.Item));
        }
    }

    /// <summary>
    /// Without a bomb item the slots show the plain bomb.
    /// </summary>
    private static ItemType GetBombType(Item bomb_item)
    {
        return bomb_item == null ? ItemType.BOMB : bomb_item.Type;
    }
}
