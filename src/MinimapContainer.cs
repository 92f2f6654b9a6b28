/*
 * Slides the minimap panel in or out through SimpleAnimatorController to match isActive, with a
 * sound. Animate waits one frame, then plays MiniMapOut or MiniMapIn unless the current clip is
 * already the matching idle clip, so repeated calls don't replay it. It runs on start, on enable,
 * on pause and unpause, and from SetActive.
 */
using UnityEngine;

[RequireComponent(typeof(SimpleAnimatorController))]
public class MinimapContainer : MonoBehaviour, IPausable
{
    private SimpleAnimatorController animator = null;
    private bool isActive = true;


    #region Monobehaviour Messages
    private void Start()
    {
        this.animator = base.GetComponent<SimpleAnimatorController>();
        StartCoroutine(Animate());
    }

    private void OnEnable()
    {
        if (this.animator == null)
        {
            this.animator = base.GetComponent<SimpleAnimatorController>();
        }
        StartCoroutine(Animate());
    }
    #endregion

    public void SetActive(bool is_active)
    {
        // While this object is inactive, the requested state is ignored and not stored, so it has
        // no effect once the object is re-enabled.
        if (gameObject.activeSelf)
        {
            this.isActive = is_active;
            StartCoroutine(Animate());
        }
    }

    #region Animation
    private System.Collections.IEnumerator Animate()
    {
        // The one-frame wait lets the animator settle after enable or a pause change before its
        // current clip is checked.
        yield return null;
        if (!this.isActive)
        {
            if (this.animator.CurrentAnimationClip == null || this.animator.CurrentAnimationClip.name != "MiniMapIdleOffScreen")
            {
                animator.Play("MiniMapOut", 0, float.NegativeInfinity);
                Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.MINIMAP_OUT);
            }
        }
        else if (this.animator.CurrentAnimationClip == null || this.animator.CurrentAnimationClip.name != "MiniMapIdleOnScreen")
        {
            animator.Play("MiniMapIn", 0, float.NegativeInfinity);
            Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.MINIMAP_IN);
        }
    }
    #endregion

    #region IPausable implementation
    public void OnPause()
    {
        StartCoroutine(Animate());
    }

    public void OnUnpause()
    {
        StartCoroutine(Animate());
    }
    #endregion
}
