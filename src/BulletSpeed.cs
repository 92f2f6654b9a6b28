/// <summary>
/// The values of the bullet speed properties (capped at 2, starting at 1).
/// </summary>
public static class BulletSpeed
{
	public const int SLOW = 0;
	public const int NORMAL = 1;
	public const int FAST = 2;
}
