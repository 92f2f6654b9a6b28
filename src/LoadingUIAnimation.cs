/*
 * Runs an endless ping-pong animation across a row of dot animators. It is timed with unscaled
 * time, so Time.timeScale does not affect it. MoveRight and MoveLeft each start the other as a new
 * coroutine when they finish. The coroutine field always points at the one currently running,
 * which lets OnDisable stop the loop and hide every dot.
 */
using UnityEngine;
using System.Collections;

public class LoadingUIAnimation : MonoBehaviour
{
    public SimpleAnimatorController[] dotAnimatorControllers;
    public float dotInterval;
    public float pingPongInterval;

    /// <summary>
    /// Holds the running coroutine; null means no loop is active, and OnEnable checks this so it
    /// never starts a second one.
    /// </summary>
    IEnumerator coroutine;
    
    void OnEnable()
    {
        if(dotAnimatorControllers == null || dotAnimatorControllers.Length == 0) { return; }
        if (coroutine == null)
        {
            coroutine = MoveRight();
            StartCoroutine(coroutine);
        }
    }

    void OnDisable()
    {
        if (coroutine == null) { return; }

        StopCoroutine(coroutine);
        coroutine = null;

        foreach(var controller in dotAnimatorControllers)
        {
            controller.gameObject.SetActive(false);
        }
    }

    IEnumerator MoveRight()
    {
        yield return null;
        for (int i = 0; i < dotAnimatorControllers.Length; i++)
        {
            var dotController = dotAnimatorControllers[i];
            dotController.gameObject.SetActive(true);
            dotController.PlayUnscaled("ui_loading_dot");

            yield return WaitForSeconds(dotInterval);
        }
        // Starts back at the second-to-last dot because the last one was just played. With 5 dots,
        // MoveLeft plays indices 3, 2 and 1 and stops before 0, which the next MoveRight plays
        // first.
        coroutine = MoveLeft(dotAnimatorControllers.Length - 2);
        StartCoroutine(coroutine);
    }

    IEnumerator MoveLeft(int start_index)
    {
        for (int i = start_index; 0 < i; i--)
        {
            var dotController = dotAnimatorControllers[i];
            dotController.gameObject.SetActive(true);
            dotController.PlayUnscaled("ui_loading_dot");

            yield return WaitForSeconds(dotInterval);
        }
        if (0 < pingPongInterval)
        {
            yield return WaitForSeconds(pingPongInterval);
        }
        coroutine = MoveRight();
        StartCoroutine(coroutine);
    }

    /// <summary>
    /// Counts unscaled delta time frame by frame instead of using Unity's WaitForSeconds, so a zero
    /// or reduced time scale does not stretch or freeze the wait.
    /// </summary>
    IEnumerator WaitForSeconds(float seconds)
    {
        float time = 0;
        while (time < seconds)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
        }
    }
}
