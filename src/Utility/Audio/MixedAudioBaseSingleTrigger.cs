/*
 * Adds one serialized trigger to the base asset; Trigger exposes its enum value for subclasses to
 * compare against requests.
 */
using UnityEngine;
using Utility.Serialization;
using UnityEngine.Audio;

namespace Utility.Audio
{
	public abstract class MixedAudioBaseSingleTrigger : MixedAudioBase
	{
		[SerializeField]
		private StringSerializedAudioTrigger	trigger = null;

		public AudioTrigger	Trigger
		{
			get { return trigger.Value; }
		}
	}
}
