/*
 * Counts enemy defeats per enemy type and kills per weapon type in two serializable lists that
 * gain one entry per new type. ProcessEnemyEvent reacts only to defeat events: it finds or creates
 * the matching entries through the private lookup helpers and increments their counters. The
 * public getters only read, and they return zero when a table or type is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace GALNOTIA.Session
{
	[Serializable]
	public class EnemyStatistics : IStatistic
	{
		[Serializable]
		public class EnemyStatistic
		{
			public EnemyType enemyType;
			public int defeatedCount;
		}

		[Serializable]
		public class WeaponStatistic
		{
			public WeaponType weaponType;
			public int killCount;
		}

		public bool IsInitialized { get; private set; }

		private IUser player;

		[SerializeField]
		private List<EnemyStatistic> enemyStatisticTable;
		[SerializeField]
		private List<WeaponStatistic> weaponStatisticTable;

		/// <summary>
		/// Sets IsInitialized and does not create the tables. They are built on the first
		/// recorded defeat, and every reader treats a missing table as zero.
		/// </summary>
		public void Initialize( IUser player, UnityAction initialize_callback )
		{
			this.player = player;

			IsInitialized = true;

			if ( initialize_callback != null )
			{
				initialize_callback();
			}
		}

		public void ProcessEnemyEvent( EnemyEvent enemy_event )
		{
			switch ( enemy_event.Type )
			{
				// Other event types pass through the switch with no effect. A defeat with
				// WeaponType.None counts toward the enemy total but adds no weapon kill.
				case GameEventType.ENEMY_DEFEATED:
					GetEnemyStatistic( enemy_event.EnemyType ).defeatedCount++;

					if ( enemy_event.WeaponType != WeaponType.None )
					{
						GetWeaponStatistic( enemy_event.WeaponType ).killCount++;
					}
					break;
			}
		}

		public int GetTotalDefeatedCount()
		{
			int count = 0;

			if ( enemyStatisticTable != null )
			{
				foreach ( EnemyStatistic statistic in enemyStatisticTable )
				{
					count += statistic.defeatedCount;
				}
			}

			return count;
		}

		/// <summary>
		/// Returns the first entry that matches the type; GetEnemyStatistic keeps one entry per
		/// type, so that entry is the whole count.
		/// </summary>
		public int GetEnemyDefeatedCount( EnemyType enemy_type )
		{
			if ( enemyStatisticTable != null )
			{
				foreach ( EnemyStatistic statistic in enemyStatisticTable )
				{
					if ( statistic.enemyType == enemy_type )
					{
						return statistic.defeatedCount;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Sums kills over every listed weapon type, so a type listed twice is counted twice. For
		/// example, if weapon A has 3 kills and weapon B has 2, the arguments (A, B) give 5 and (A,
		/// A, B) give 8.
		/// </summary>
		public int GetWeaponKillCount( params WeaponType[] weapon_types )
		{
			int count = 0;

			if ( weaponStatisticTable != null )
			{
				foreach ( WeaponType weapon_type in weapon_types )
				{
					foreach ( WeaponStatistic statistic in weaponStatisticTable )
					{
						if ( statistic.weaponType == weapon_type )
						{
							count += statistic.killCount;
						}
					}
				}
			}

			return count;
		}

		/// <summary>
		/// Creates the table on first use and appends a zero-count entry for an unseen type, so
		/// callers can increment the result directly.
		/// </summary>
		private EnemyStatistic GetEnemyStatistic( EnemyType enemy_type )
		{
			if ( enemyStatisticTable == null )
			{
				enemyStatisticTable = new List<EnemyStatistic>();
			}

			foreach ( EnemyStatistic statistic in enemyStatisticTable )
			{
				if ( statistic.enemyType == enemy_type )
				{
					return statistic;
				}
			}

			EnemyStatistic new_statistic = new EnemyStatistic();
			new_statistic.enemyType = enemy_type;
			enemyStatisticTable.Add( new_statistic );

			return new_statistic;
		}

		private WeaponStatistic GetWeaponStatistic( WeaponType weapon_type )
		{
			if ( weaponStatisticTable == null )
			{
				weaponStatisticTable = new List<WeaponStatistic>();
			}

			foreach ( WeaponStatistic statistic in weaponStatisticTable )
			{
				if ( statistic.weaponType == weapon_type )
				{
					return statistic;
				}
			}

			WeaponStatistic new_statistic = new WeaponStatistic();
			new_statistic.weaponType = weapon_type;
			weaponStatisticTable.Add( new_statistic );

			return new_statistic;
		}
	}
}
