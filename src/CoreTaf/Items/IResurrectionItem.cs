namespace CoreTaf.Items
{
    /// <summary>
    /// This interface is used to rezurrect the player when one dies
    /// </summary>
    public interface IResurrectionItem
    {
        /// <summary>
        /// Rezurrect the player
        /// </summary>
        void RessurectPlayer(PlayerData player_data);
    }
}
