/*
 * Declares how a clip plays on an AudioSource, directly or by cross-fading.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Utility.Audio
{
    public interface IMixedAudioClip
    {
        void Play(AudioSource audio_source);
        /// <summary>
        /// Returns an IEnumerator, so it can run as a Unity coroutine.
        /// </summary>
        IEnumerator CrossFadePlay(AudioSource target_source, AudioSource active_source, UnityAction<AudioSource> completed_callback);
    }
}
