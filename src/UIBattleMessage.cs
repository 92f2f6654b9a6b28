using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utility.Localization;

/// <summary>
/// A message shown across the battle screen for a while: "Time is up", a draw, falling crates.
/// The text is a localization term, or shown as it is when it is plain text. Time runs unscaled,
/// so a message also ends while the game is paused.
/// </summary>
public class UIBattleMessage : MonoBehaviour
{
    public Text text;
    /// <summary>
    /// Seconds a message stays on screen.
    /// </summary>
    public float duration = 2f;

    private IEnumerator showRoutine;

    private void Awake()
    {
        this.text.enabled = false;
    }

    /// <summary>
    /// Shows the message, and runs routine alongside it when one is given. The routine runs on this
    /// object, which stays active, so it goes on after the message is gone.
    /// </summary>
    public void Show(string message, bool it_is_plain_text, IEnumerator routine = null)
    {
        gameObject.SetActive(true);

        // A new message replaces the one on screen.
        if (this.showRoutine != null)
        {
            StopCoroutine(this.showRoutine);
        }

        this.showRoutine = ShowRoutine(message, it_is_plain_text);
        StartCoroutine(this.showRoutine);

        if (routine != null)
        {
            StartCoroutine(routine);
        }
    }

    /// <summary>
    /// Shows the message and ends when it is gone.
    /// </summary>
    public IEnumerator ShowRoutine(string message, bool it_is_plain_text)
    {
        this.text.text = it_is_plain_text ? message : new I2LocalizationTerm(message).Localize();
        this.text.enabled = true;

        yield return new WaitForSecondsRealtime(this.duration);

        this.text.enabled = false;
    }
}
