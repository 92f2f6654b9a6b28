using UnityEngine;
using UnityEngine.Audio;

namespace Utility.Audio
{
	/// <summary>
	/// Hold the essential data to be transferred to the actual new prefab created for the game.
	/// </summary>
	public class AudioManagerData : ScriptableObject
	{
	}
}
