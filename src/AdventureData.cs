using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Container for adventure mode player data
/// </summary>
public class AdventureData : PropertyGroup, IPropertyEventDispatcher {

	/// Singleton implementation
	private static AdventureData instance;
	/// <summary>
	/// Created lazily on first access. Initialize builds the properties and events, while Reset
	/// clears values and listeners but keeps the objects.
	/// </summary>
	public static AdventureData Instance{
		get{
			if (instance == null){
				instance = new AdventureData();
			}
			return instance;
		}
	}

	private Dictionary<Player.ID, PlayerData> playerDataTable;

	//Event
	public PropertyChangedEvent PropertyChanged { get; private set; }
	///Detection of item change
	public ItemChangedEvent ItemChanged { get; private set; }

	//Adventure properties
	public Property Gold { get; private set; }
	public Property GoldBonus { get; set; }
	public Property XpBonus { get; set; }
	public Property ComboBonus { get; set; }
	public Property Chickens { get; private set; }
	public Property Keys { get; private set; }
	public Property PriceDiscountPercent { get; private set; }
	public Property ManaCostReduction { get; private set; }
	public Property BulletNumber { get; private set; }	//Number of available bullets that could replenish weapon. Combined with item BulletSupply, fills up BulletStorage

	//Adventure Items
	public IResurrectionItem RessurectionItem { get; set; }

	//Private constructor
	private AdventureData(){
		Initialize();
	}

	public void Initialize(){
		//Event:
		PropertyChanged = new PropertyChangedEvent ();
		ItemChanged = new ItemChangedEvent ();

		Gold					= new Property(PropertyType.GOLD, this, 0);
		GoldBonus 				= new CappedProperty(PropertyType.GOLD_BONUS, this, 5, 0);
		XpBonus					= new CappedProperty (PropertyType.XP_BONUS, this, 5, 0);
		ComboBonus				= new CappedProperty (PropertyType.COMBO_BONUS, this, 5, 0);
		Keys 					= new Property(PropertyType.KEYS, this, 0);
		PriceDiscountPercent	= new Property(PropertyType.PRICES_DISCOUNT_PERCENT, this, 0);
		ManaCostReduction		= new Property (PropertyType.MANA_COST_REDUCTION, this, 0);
		BulletNumber			= new Property (PropertyType.BULLET_NUMBER, this, 0);
		Chickens				= new Property (PropertyType.CHICKENS, this, 0);

		AddProperty(Gold);
		AddProperty(GoldBonus);
		AddProperty(XpBonus);
		AddProperty (ComboBonus);
		AddProperty(Keys);
		AddProperty (PriceDiscountPercent);
		AddProperty (ManaCostReduction);
		AddProperty (BulletNumber);
		AddProperty (Chickens);

		goldBonusRest = 0;
		xpBonusRest = 0;
		comboBonusRest = 0;
	}

	public override void Reset ()
	{
		base.Reset ();

		PropertyChanged.RemoveAllListeners ();

		if (playerDataTable != null){
			foreach (KeyValuePair<Player.ID, PlayerData> item in playerDataTable){
				item.Value.Reset ();
			}
		}

		goldBonusRest = 0;
	}

	/// <summary>
	/// Get the data assigned to the specified player
	/// </summary>
	/// <returns>Player data</returns>
	/// <param name="player_id">Player identifier</param>
	public PlayerData GetPlayerData(Player.ID player_id){
		// Each id gets one PlayerData on first request. It is kept across Reset and is reset in
		// place.
		if (playerDataTable == null){
			playerDataTable = new Dictionary<Player.ID, PlayerData>();
		}
		if (playerDataTable.ContainsKey(player_id)){
			return playerDataTable[player_id];
		}else{
			//Initialize new player data
			PlayerData result = new PlayerData(player_id);
			playerDataTable.Add(player_id, result);
			return result;
		}
	}

	/// <summary>
	/// Call when exiting a room
	/// </summary>
	public void OnExitRoom(){
		if (playerDataTable != null){
			// Refills every player's bombs.
			foreach (var pair in playerDataTable){
				pair.Value.Bomb.OnExitRoom();
			}
		}
	}

	//Event Handling:
	public void OnPropertyChanged (PropertyType property_type, int original_value, int current_value)
	{
		if (PropertyChanged != null) {
			PropertyChanged.Invoke (property_type, original_value, current_value);
		}
	}

	public void OnItemChanged(Item item, int amount){
		OnItemChanged (item.itemClass, item, amount);
	}

	public void OnItemChanged(ItemClass item_class, Item item, int amount){
		if (ItemChanged != null){
			ItemChanged.Invoke (item_class, item, amount);
		}
	}

	/// <summary>
	/// Determines if any player data holds the specified item.
	/// </summary>
	/// <returns><c>true</c>, if any player data has the item, <c>false</c> otherwise.</returns>
	/// <param name="item_type">Item type.</param>
	public bool ItHoldsItem(ItemType item_type){
		if (playerDataTable != null){
			foreach (var pair in playerDataTable){
				if (pair.Value.Passive.ItHoldsItem(item_type)){
					return true;
				}
				if (pair.Value.Ability.ItHoldsItem(item_type)){
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Applies the gold bonus.
	/// </summary>
	/// <returns>The gold bonus.</returns>
	/// <param name="min">Minimum gold value</param>
	/// <param name="max">Maximum gold value</param>
	public int ApplyGoldBonus(int min, int max){
		// Random.Range with ints excludes max, hence the +1.
		int amount = Random.Range (min, max + 1);
		return ApplyGoldBonus (amount);
	}

	/// <summary>
	/// Applies the gold bonus.
	/// </summary>
	/// <returns>The gold bonus.</returns>
	/// <param name="amount">Amount.</param>
	public int ApplyGoldBonus(int amount){
		// Each bonus point adds 10% of amount, and the fraction carries to the next call. E.g.
		// GoldBonus 3, amount 5: 1.5 gives +1 with 0.5 kept, then the next 5 gives 2.0, so +2 and
		// 0 kept.
		float rate = goldBonusRest + amount * 0.1f * GoldBonus;
		int rate_bonus = Mathf.FloorToInt (rate);
		amount += rate_bonus;
		goldBonusRest = rate - rate_bonus;
		return amount;
	}

	private float goldBonusRest;

	public int ApplyXpBonus(int amount){
		// Same rule as gold, with its own remainder.
		float rate = xpBonusRest + amount * 0.1f * XpBonus;
		int rate_bonus = Mathf.FloorToInt (rate);
		amount += rate_bonus;
		xpBonusRest = rate - rate_bonus;
		return amount;
	}

	private float xpBonusRest;

	public int ApplyComboBonus(int amount){
		// Same rule as gold, with its own remainder.
		float rate = comboBonusRest + amount * 0.1f * ComboBonus;
		int rate_bonus = Mathf.FloorToInt (rate);
		amount += rate_bonus;
		comboBonusRest = rate - rate_bonus;
		return amount;
	}

	private float comboBonusRest;
}
