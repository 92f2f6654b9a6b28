/*
 * Watches the default action set for a fixed five-press button sequence. When the sequence is
 * completed within one second of real time, it unlocks the achievement of the currently focused
 * inventory cell through UILoadoutPage.UnlockSelectedSlot.
 */
using InControl;
using UnityEngine;

[RequireComponent(typeof(UILoadoutPage))]
public class UILoadoutPageCheats : MonoBehaviour
{
    InControlPlayerActions playerActions;
    PlayerAction[] sequence;
    int sequenceIndex;
    float sequenceStartTime;
    float sequenceMaxDuration = 1.0f;
    UILoadoutPage loadout;

    void Start()
    {
        playerActions = InControlDeviceManager.DefaultActionSet;
        sequence = new PlayerAction[5];
        sequence[0] = playerActions.Action3;
        sequence[1] = playerActions.Action1;
        sequence[2] = playerActions.RightBumper;
        sequence[3] = playerActions.RightBumper;
        sequence[4] = playerActions.Action4;

        loadout = GetComponent<UILoadoutPage>();
    }

    void Update()
    {
        // Resets progress once more than sequenceMaxDuration seconds of real time have passed
        // since the first press of the sequence.
        if(0 < sequenceIndex && sequenceMaxDuration < Time.realtimeSinceStartup - sequenceStartTime)
        {
            sequenceIndex = 0;
        }

        // Only the next expected action is checked; other presses neither advance nor reset the
        // sequence.
        if (sequence[sequenceIndex].WasPressed)
        {
            if (sequenceIndex == 0)
            {
                sequenceStartTime = Time.realtimeSinceStartup;
            }

            sequenceIndex += 1;

            if (sequenceIndex == sequence.Length)
            {
                loadout.UnlockSelectedSlot();
                sequenceIndex = 0;
            }
        }
    }
}
