using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the animation clips of its list by name on the Animator of its object, one clip at a
/// time. It keeps the current clip and its playback time, so callers can wait for a clip's length
/// or read CurrentAnimationClip.name.
/// </summary>
[RequireComponent(typeof(Animator))]
public class SimpleAnimatorController : MonoBehaviour
{
	/// <summary>
	/// The clips this controller can play, found by their name.
	/// </summary>
	public List<AnimationClip> animationClips = new List<AnimationClip>();

	[SerializeField]
	private float speed = 1f;

	private Animator unityAnimator;
	private float time;
	private bool itIsUnscaled;

	/// <summary>
	/// The Unity animator this controller drives.
	/// </summary>
	public Animator animator
	{
		get
		{
			if (unityAnimator == null)
			{
				unityAnimator = GetComponent<Animator>();
				if (unityAnimator == null)
				{
					unityAnimator = gameObject.AddComponent<Animator>();
				}
			}

			return unityAnimator;
		}
	}

	/// <summary>
	/// The clip last played, or the first clip before the first Play.
	/// </summary>
	public AnimationClip CurrentAnimationClip { get; private set; }

	/// <summary>
	/// Playback speed; 0 holds the current clip where it is.
	/// </summary>
	public float Speed
	{
		get { return speed; }
		set
		{
			speed = value;
			animator.speed = value;
		}
	}

	private void Awake()
	{
		animator.speed = speed;

		// As Unity's Animator starts in its default state, the controller starts in its first clip.
		if (animationClips != null && animationClips.Count > 0 && animationClips[0] != null)
		{
			CurrentAnimationClip = animationClips[0];
		}
	}

	private void Update()
	{
		if (CurrentAnimationClip == null)
			return;

		AnimationClip clip = CurrentAnimationClip;
		float previous_time = time;
		time += (itIsUnscaled ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
		float end_time = time;

		float length = CurrentAnimationClip.length;
		if (length <= 0f)
		{
			time = 0f;
		}
		else if (time > length)
		{
			// A looping clip starts over, any other clip holds its last frame.
			time = (CurrentAnimationClip.wrapMode == WrapMode.Loop || CurrentAnimationClip.wrapMode == WrapMode.PingPong) ? time % length : length;
		}

		// The clip's events between the last frame and this one call the object's behaviours, as Unity's do.
		foreach (AnimationEvent animation_event in clip.events)
		{
			if (animation_event.time > previous_time && animation_event.time <= end_time && CurrentAnimationClip == clip)
			{
				SendMessage(animation_event.functionName, animation_event.intParameter, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public bool TryGetAnimationClip(string animation_name, out AnimationClip animation_clip)
	{
		if (animationClips != null)
		{
			foreach (AnimationClip clip in animationClips)
			{
				if (clip != null && clip.name == animation_name)
				{
					animation_clip = clip;
					return true;
				}
			}
		}

		animation_clip = null;
		return false;
	}

	public void Play(string animation_name)
	{
		Play(animation_name, 0, float.NegativeInfinity);
	}

	/// <summary>
	/// Plays the clip from time seconds; negative infinity keeps the time when the clip is
	/// already playing and starts it from 0 otherwise.
	/// </summary>
	public void Play(string animation_name, int layer, float time)
	{
		if (!TryPlay(animation_name, layer, time))
		{
			Debug.LogWarning("SimpleAnimatorController " + name + " has no animation clip named " + animation_name);
		}
	}

	public void PlayUnscaled(string animation_name)
	{
		PlayUnscaled(animation_name, 0, float.NegativeInfinity);
	}

	/// <summary>
	/// Plays like Play, but the clip advances with unscaled time, so it runs while the game is
	/// paused.
	/// </summary>
	public void PlayUnscaled(string animation_name, int layer, float time)
	{
		if (TryPlay(animation_name, layer, time))
		{
			itIsUnscaled = true;
			animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		}
		else
		{
			Debug.LogWarning("SimpleAnimatorController " + name + " has no animation clip named " + animation_name);
		}
	}

	/// <summary>
	/// False, and nothing changes, when the list holds no clip of that name.
	/// </summary>
	public bool TryPlay(string animation_name, int layer, float time)
	{
		AnimationClip clip;

		if (!TryGetAnimationClip(animation_name, out clip))
			return false;

		if (float.IsNegativeInfinity(time))
		{
			if (clip != CurrentAnimationClip)
				this.time = 0f;
		}
		else
		{
			this.time = Mathf.Max(0f, time);
		}

		CurrentAnimationClip = clip;
		itIsUnscaled = false;
		animator.updateMode = AnimatorUpdateMode.Normal;
		animator.Play(animation_name, layer, clip.length > 0f ? this.time / clip.length : 0f);

		return true;
	}
}
