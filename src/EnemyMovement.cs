/// <summary>
/// Names for the movement an enemy is in, compared with Enemy.Movement: IDLE is an enemy that
/// stands still, with no step or path under way.
/// </summary>
public static class EnemyMovement
{
	public const Enemy.MovementType IDLE = Enemy.MovementType.None;
}
