/*
 * Base for game events: each carries a type, a name that defaults to the type's text, optional
 * name/value fields, and platform flags set during construction by the overridable
 * SetPlatformFlags. Dispatch first hands the event to the active profile, then to the shared
 * dispatcher's listeners. Initialize maps the runtime platform to Steam, XboxOne or None before
 * the first scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GameEvent 
{
	
	public static GameEventPlatform Platform
	{
		get 
		{ 
			return platform; 
		}
	}
	
	public string Name
	{
		get;
		private set;
	}

	public GameEventType Type
	{
		get;
		private set;
	}

	public List<GameEventField> FieldTable
	{
		get;
		private set;
	}

	public bool IsPlatformEvent
	{
		get 
		{
			// True only in Adventure games when the flags are set and include the current
			// platform; for example, flags Steam|XboxOne on Steam give true.
			return  
				(GameManager.Instance.GameType == GameType.Adventure) &&
				(platformFlags != GameEventPlatform.None) && 
				((platformFlags & platform) == platform);
		}
	}
	
	protected GameEventPlatform platformFlags;

	private static GameEventPlatform platform;
	private static GameEventDispatcher dispatcher;
	
	public GameEvent(GameEventType game_event_type, string name = null)
	{
		Type = game_event_type;

		if (string.IsNullOrEmpty(name))
		{
			Name = Type.ToString();
		}
		else
		{
			Name = name;
		}

		// This virtual call runs before a subclass constructor body, so overrides can rely only on
		// the argument and Type.
		SetPlatformFlags(game_event_type);	
	}
	
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	public static void Initialize()
	{
		if (dispatcher == null)
		{
			switch (Application.platform)
			{
				case RuntimePlatform.XboxOne:
				platform = GameEventPlatform.XboxOne;
				break;
				
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.LinuxPlayer:
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.LinuxEditor:
				platform = GameEventPlatform.Steam;
				break;
				
				default:
				platform = GameEventPlatform.None;
				break;
			}
			
			dispatcher = new GameEventDispatcher();
		}
	}

	public static GameEventDispatcher Dispatcher
	{
		get
		{
			// Creates the dispatcher lazily if Initialize has not run yet.
			if (dispatcher == null)
			{
				dispatcher = new GameEventDispatcher();
			}
			
			return dispatcher;
		}
	}

	public static void Dispatch(GameEventType game_event_type, string name = null)
	{
		GameEvent game_event = new GameEvent(game_event_type, name);
		game_event.Dispatch();
	}

	public static void RemoveAllListeners()
	{
		if (dispatcher != null)
		{
			dispatcher.RemoveAllListeners();
		}
	}


	public void Dispatch()
	{
		// Without a profile the event still reaches listeners; only Adventure games log a warning.
		if (GameManager.Profile == null)
		{
			if (GameManager.Instance.GameType == GameType.Adventure)
			{
				Debug.LogWarning("Adventure GameEvent '" + Type + "' was dispatched but the GameManager has no active profile.");
			}
		}
		else
		{
			GameManager.Profile.ProcessGameEvent(this);
		}
		
		if (Dispatcher != null)
		{
			Dispatcher.Dispatch(this);
		}
	}

	public bool TryCastTo<T>(out T result) where T : GameEvent
	{
		result = this as T;
		return (result != null);
	}
	
	public override string ToString()
	{
		string str = "[GameEvent : " + this.Name;
		
		if ((FieldTable != null) && (0 < FieldTable.Count))
		{
			str += ", Fields : [";
			
			GameEventField table_item;
			for (int i = 0; i < FieldTable.Count; ++i)
			{
				table_item = FieldTable[i];
				if (0 < i)
				{
					str += ", ";
				}

				str += FieldTable[i].ToString();
			}
			
			str += "]";
		}
		
		str += "]";

		return(str);
	}
	
	protected virtual void SetPlatformFlags(GameEventType game_event_type)
	{
		platformFlags = GameEventPlatform.None;
	}

	protected void AddField(GameEventField game_event_field)
	{
		// The list is created on first use, so FieldTable stays null for events without fields.
		if (FieldTable == null)
		{
			FieldTable = new List<GameEventField>();
		}
		FieldTable.Add(game_event_field);
	}
}
