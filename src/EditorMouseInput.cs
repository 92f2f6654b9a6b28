/*
 * Wraps Input's mouse queries so they report no scroll and no button activity while the pointer is
 * over a UI element. Editor panels therefore don't leak clicks into the scene, and each call needs
 * EventSystem.current to exist.
 */
using UnityEngine;

public static class EditorMouseInput {
    public static Vector2 mouseScrollDelta {
        get {
            // A pointer over any UI object gives a zero scroll delta.
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
                return Vector2.zero;
            }
            return Input.mouseScrollDelta;
        }
    }

    public static bool GetMouseButton(int button) {
        if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
            return false;
        }
        return Input.GetMouseButton(button);
    }

    public static bool GetMouseButtonDown(int button) {
        if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
            return false;
        }
        return Input.GetMouseButtonDown(button);
    }

    public static bool GetMouseButtonUp(int button) {
        if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
            return false;
        }
        return Input.GetMouseButtonUp(button);
    }
}
