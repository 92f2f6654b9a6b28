/*
 * Makes its own transform the look-at target for CameraBillboard when it starts.
 */
using UnityEngine;

public class EditorLookatTarget : MonoBehaviour {
    private void Start() {
        CameraBillboard.SetLookAtTarget(transform);
    }
}
