/*
 * A UnityEvent of GameEvent that delivers events one at a time: events dispatched from inside a
 * listener are queued and sent in order after the current one finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class GameEventDispatcher : UnityEvent<GameEvent>
{
	private bool isDispatching;
	private Queue<GameEvent> queue;
	
	public void Dispatch(GameEvent game_event)
	{
		if (isDispatching)
		{
			if (queue == null)
			{
				queue = new Queue<GameEvent>();
			}

			queue.Enqueue(game_event);
		}
		else
		{
			isDispatching = true;
			// The finally block clears the flag even if a listener throws, so later dispatches are
			// not queued forever.
			try
			{
				Invoke(game_event);
			}
			finally
			{
				isDispatching = false;
			}

			if ((queue != null) && (0 < queue.Count))
			{
				Dispatch(queue.Dequeue());
			}
		}
	}
	
}
