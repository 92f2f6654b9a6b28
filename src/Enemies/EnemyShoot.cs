namespace Enemies
{
	/// <summary>
	/// Base of the shooting states of a ShootingEnemy: the enemy stands still while it shoots, and
	/// leaving the state lets it shoot again even when a shot was cut short.
	/// </summary>
	public abstract class EnemyShoot<T> : EnemyState<T> where T : ShootingEnemy
	{
		public override void Enter()
		{
			Context.StopMovement();
		}

		public override void Update()
		{
		}

		public override void Exit()
		{
			Context.CanShoot = true;
		}
	}
}
