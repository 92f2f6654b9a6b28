/*
 * Shows one editor view at a time inside a scroll rect and keeps a stack of earlier views for
 * going back. Setting a root clears the stack, pushing saves the active view before switching, and
 * popping returns to the last saved one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class EditorViewContainer : UIBehaviour {
    public EditorView Root { get; private set; }
    public EditorView ActiveView { get; private set; }

    private ScrollRect scrollRect;
    private Stack<EditorView> breadCrumb;

    protected override void Awake() {
        base.Awake();

        this.scrollRect = this.GetComponent<ScrollRect>();
    }

    /// <summary>
    /// The old root is detached from this container before the stack is cleared and the new root
    /// shown.
    /// </summary>
    public void SetRootView(EditorView root_view_to_set) {
        if(this.Root != null) {
            this.Root.Container = null;
        }

        if(this.breadCrumb != null) {
            this.breadCrumb.Clear();
        }

        this.Root = root_view_to_set;
        this.SetActiveView(this.Root);
    }

    public void PushView(EditorView view_to_push) {
        if(this.ActiveView != null) {
            if(this.breadCrumb == null) {
                this.breadCrumb = new Stack<EditorView>();
            }
            this.breadCrumb.Push(this.ActiveView);
        }

        this.SetActiveView(view_to_push);
    }

    public bool PopActiveView() {
        // Returns false when there is nothing to go back to, leaving the active view unchanged.
        if(this.breadCrumb == null || this.breadCrumb.Count == 0) {
            return false;
        }

        this.SetActiveView(this.breadCrumb.Pop());
        return true;
    }

    private void SetActiveView(EditorView view_to_set) {
        if(this.ActiveView != null) {
            // The root keeps its Container link while hidden; other views lose it when switched
            // away from.
            if(this.ActiveView != this.Root) {
                this.ActiveView.Container = null;
            }
            this.ActiveView.gameObject.SetActive(false);
        }

        this.ActiveView = view_to_set;
        this.ActiveView.gameObject.SetActive(true);
        this.ActiveView.Container = this;

        // Views go under the viewport when one is set, otherwise directly under the scroll rect,
        // and become its scrolled content.
        if(this.scrollRect.viewport == null) {
            this.ActiveView.transform.SetParent(this.scrollRect.transform);
        }
        else {
            this.ActiveView.transform.SetParent(this.scrollRect.viewport.transform);
        }

        this.scrollRect.content = this.ActiveView.transform as RectTransform;
    }
}
