/// <summary>
/// Ways an adventure can end; NONE is 0, the default value.
/// </summary>
public enum AdventureEnding
{
	NONE,
	GAME_OVER,
	REVENGE,
	MERCY,
}
