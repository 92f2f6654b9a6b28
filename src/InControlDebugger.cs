/*
 * Logs every frame either that no default action set exists or that its Submit action was pressed.
 */
using UnityEngine;
using InControl;

public class InControlDebugger : MonoBehaviour
{
    void Update()
    {
        if (InControlDeviceManager.DefaultActionSet == null)
        {
            Debug.Log("No default action set");
            return;
        }

        if (InControlDeviceManager.DefaultActionSet.SubmitAction.WasPressed)
            Debug.Log("Submit was pressed");
    }
}
