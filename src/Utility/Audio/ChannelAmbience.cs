/*
 * Music channel behaviour, including its two-source cross-fade, registered under the Ambience ID.
 */
using UnityEngine;

namespace Utility.Audio
{
	public class ChannelAmbience : ChannelMusic
	{
		public override AudioChannelID ID
		{
			get
			{
				return AudioChannelID.Ambience;
			}
		}
	}
}
