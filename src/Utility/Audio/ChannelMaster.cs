/*
 * Channel answering to the Master ID; volume and parameters work through the base class, while
 * Play and Stop throw.
 */
using UnityEngine;

namespace Utility.Audio
{
	public class ChannelMaster : AudioChannel
	{
		public override AudioChannelID ID
		{
			get
			{
				return AudioChannelID.Master;
			}
		}

		internal override void Play(IMixedAudioClip mixed_audio_clip)
		{
			throw new System.NotImplementedException();
		}

		internal override void Stop()
		{
			throw new System.NotImplementedException();
		}
	}
}
