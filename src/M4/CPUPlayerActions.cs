using UnityEngine;

namespace M4
{
	/// <summary>
	/// The actions of a CPU player: nothing is pressed and the direction is idle.
	/// </summary>
	public class CPUPlayerActions : IPlayerActions
	{
		public bool UseBombIsPressed { get { return false; } }
		public bool UseBombWasPressed { get { return false; } }

		public bool UseSpecialIsPressed { get { return false; } }
		public bool UseSpecialWasPressed { get { return false; } }

		public bool UseAbilityWasPressed { get { return false; } }
		public bool UseConsumableWasPressed { get { return false; } }

		public bool CommandWasPressed { get { return false; } }

		public bool LeftBumperWasPressed { get { return false; } }
		public bool RightBumperWasPressed { get { return false; } }

		public Vector2 DirectionValue { get { return Vector2.zero; } }
		public float DirectionX { get { return 0f; } }
		public float DirectionY { get { return 0f; } }
	}
}
