/*
 * Holds a lazily created static event that broadcasts a user and an event type to its listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using Common.Helper;

namespace GALNOTIA.Session
{
	public class UserEvent
	{
		public class UserEventDispatcher : UnityEvent<IUser, UserEventType>
		{
		}

		private static UserEventDispatcher dispatcher;

		public static UserEventDispatcher Dispatcher
		{
			get
			{
				if ( dispatcher == null )
				{
					dispatcher = new UserEventDispatcher();
				}

				return dispatcher;
			}
		}

		/// <summary>
		/// Does not create the dispatcher, so if Dispatcher has never been accessed, the event is
		/// dropped.
		/// </summary>
		public static void Dispatch( IUser user, UserEventType user_event_type )
		{
			if ( dispatcher != null )
			{
				dispatcher.Invoke( user, user_event_type );
			}
		}

		public static void Dispose()
		{
			if ( dispatcher != null )
			{
				dispatcher.RemoveAllListeners();
			}
		}
	}
}
