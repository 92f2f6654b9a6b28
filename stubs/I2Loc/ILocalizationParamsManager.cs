// Replacement of I2 Localization, written from the game's callers: a source of the values that fill the
// {[NAME]} parameters of a translation (BattleManager is one).
namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        /// <summary>
        /// The value of the named parameter, or null when this manager does not know it.
        /// </summary>
        string GetParameterValue(string Param);
    }
}
