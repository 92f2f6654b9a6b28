/*
 * Drives an orthographic camera whose viewport is fitted to the screen area of a UI panel, zooms
 * it with the scroll wheel and pans it while the right mouse button is held. Start finds the
 * panel, sizes the viewport with UpdateViewRect and only then lets Update run, because both zoom
 * and pan rely on pixelsPerUnit. pixelsPerUnit is worked out from the panel height and the
 * orthographic size. The component registers itself with RuntimeEditorManager in Awake so other
 * editor code can reach it.
 */
using System;

using UnityEngine;

public class EditorCamera : MonoBehaviour {
            /// <summary>
            /// Panel the camera renders into; if left unset, Start takes the editor's SceneView,
            /// and if neither exists the component disables itself.
            /// </summary>
            public RectTransform           targetView;
            /// <summary>
            /// Orthographic size limits for scroll zoom: x is the closest zoom, y the farthest.
            /// </summary>
            public Vector2                 zoomRange    = new Vector2(2, 100);
            private Rect                   targetViewBounds;
            private Rect                   cameraRect;
            private Camera                 cameraComponent;
            private Rect                   cameraPixelRect;
            /// <summary>
            /// Screen pixels per world unit at the current zoom; panning divides the cursor delta
            /// by this value.
            /// </summary>
            private int                    pixelsPerUnit;

            private RuntimeEditor          editor;

    private UnityEngine.Events.UnityEvent  onCameraUpdate;
    /// <summary>
    /// Created on first access, so listeners can subscribe before the camera itself has run.
    /// </summary>
    public UnityEngine.Events.UnityEvent   OnCameraUpdate {
        get {
            if(onCameraUpdate == null) {
                onCameraUpdate             = new UnityEngine.Events.UnityEvent();
            }
            return onCameraUpdate;
        }
    }

    private void Awake() {
        RuntimeEditorManager.Instance.Camera     = this;
    }

    private void Start() {
        cameraComponent                          = GetComponent<Camera>();
        cameraComponent.orthographic             = true;
        editor                                   = FindObjectOfType<RuntimeEditor>();
        if(targetView == null) {
            targetView                           = editor.SceneView;
        }
        // Without a panel there is no viewport to fit, so Update stays off.
        enabled                                  = targetView != null;
        if(enabled) {
            UpdateViewRect(targetView);
            UpdateOrthographicSize(cameraComponent.orthographicSize);
        }
    }

    private void Update() {
        if(EditorMouseInput.mouseScrollDelta.y != 0) {
            // Scrolling up shrinks the size, which zooms in, and the result is clamped to
            // zoomRange. For example, size 10 with a scroll of +1 becomes 9, while size 2 with +1
            // stays at 2.
            UpdateOrthographicSize(Mathf.Max(zoomRange.x, Mathf.Min(zoomRange.y, cameraComponent.orthographicSize - EditorMouseInput.mouseScrollDelta.y)));
        }
        if(Input.GetMouseButtonDown(1)) {
            // Each right-button press starts a drag that lasts until the button is released.
            StartCoroutine(MoveCamera());
        }
    }

    void Ondestroy() {
        if(onCameraUpdate != null) {
            onCameraUpdate.RemoveAllListeners();
        }
    }

    private void UpdateViewRect(RectTransform target_view) {
        // The panel height kept here feeds pixelsPerUnit in UpdateOrthographicSize.
        targetViewBounds               = target_view.rect;
        Canvas canvas                  = GetCanvas(target_view);
        // Bounds are taken relative to the canvas, so they are in canvas space rather than screen
        // space.
        Bounds bounds                  = RectTransformUtility.CalculateRelativeRectTransformBounds(canvas.transform, target_view);
        // The bounds of the editor view suggest the the x offset begins at 0 when we in reality want it to be -1
        cameraRect                     = new Rect(bounds.center.x * 2 / Screen.width, 0, bounds.size.x / Screen.width, bounds.size.y / Screen.height);
        // Viewport values are normalized. On a 1920-wide screen, a panel centred at x 480 and 960
        // wide gives x = 0.5 and width = 0.5.
        cameraComponent.rect           = cameraRect;
        UpdateOrthographicSize(cameraComponent.orthographicSize);
    }

    private void UpdateOrthographicSize(float orthographic_size) {
        cameraComponent.orthographicSize = orthographic_size;
        // The division truncates toward zero: a 600-pixel-high panel at size 10 gives 600 / 20 =
        // 30, and at size 100 it gives 3.
        pixelsPerUnit                    = (int)(targetViewBounds.height / (orthographic_size * 2));
    }

    private System.Collections.IEnumerator MoveCamera() {
        // The drag is measured from where the camera and cursor were when it began, so each frame
        // sets the offset from that start and small errors don't add up.
        Vector3  position                = transform.position;
        Vector3  cursor_start_position   = Input.mousePosition;
        while(!Input.GetMouseButtonUp(1)) {
            Vector3 mouseMovement        = (cursor_start_position - Input.mousePosition);
            // Screen x maps to world x and screen y to world z, negated so the scene follows the
            // cursor. Dragging 60 pixels right at 30 pixels per unit moves the camera 2 units
            // toward -x.
            transform.position           = position + new Vector3(mouseMovement.x, 0, mouseMovement.y) / pixelsPerUnit;
            yield return null;
        }
    }

    /// <summary>
    /// Walks up the parent chain until it finds a Canvas, and throws NotSupportedException if it
    /// runs past the root.
    /// </summary>
    private Canvas GetCanvas(Transform transform) {
        Canvas canvas;

        if(transform == null) {
            throw new NotSupportedException();
        }

        canvas                       = transform.GetComponent<Canvas>();
        if(canvas == null) {
            return GetCanvas(transform.parent);
        }
        return canvas;
    }
}
