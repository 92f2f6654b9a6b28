/*
 * Keeps the serializable list of unlocked achievement ids for a user. Initialize must run first so
 * that the list exists. After that, unlock calls add each id once and queries check whether an id
 * is in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace GALNOTIA.Session
{
	[Serializable]
	public class AchievementStatistics : IStatistic
	{
		public bool IsInitialized { get; private set; }

		[NonSerialized]
		private IUser player;

		[SerializeField]
		private List<AchievementId> unlockedAchievementTable;

		public AchievementStatistics()
		{
		}

		public void Initialize( IUser player, UnityAction initialize_callback )
		{
			this.player = player;

			// The list is null on a new instance, and a list that was already loaded is kept as it
			// is.
			if ( unlockedAchievementTable == null )
			{
				unlockedAchievementTable = new List<AchievementId>();
			}

			IsInitialized = true;

			initialize_callback?.Invoke();
		}

		public bool IsAchievementUnlocked( AchievementId achievement_id )
		{
			return unlockedAchievementTable.Contains( achievement_id );
		}

		public bool UnlockAchievement( AchievementBase achievement )
		{
			return UnlockAchievement( achievement.Id );
		}

		/// <summary>
		/// Returns false and changes nothing when the id is already present, so the list never
		/// holds duplicates.
		/// </summary>
		public bool UnlockAchievement( AchievementId achievement_id )
		{
			if ( unlockedAchievementTable.Contains( achievement_id ) )
			{
				return false;
			}

			unlockedAchievementTable.Add( achievement_id );

			return true;
		}
	}
}
