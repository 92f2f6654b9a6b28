using System;
using System.IO;

/// <summary>
/// A snapshot of a view's type and open file, used when Escape returns to an earlier view.
/// </summary>
public class EditorViewState {
    /// <summary>
    /// Creates an instance of EditorViewState.
    /// </summary>
    public EditorViewState(EditorView view) {
        ViewType            = view.GetType();
        // FilePath stays null without a save file name, and ActivateView then opens nothing.
        if(view.SaveFileName != null) {
            FilePath           = view.GetSaveDirectory() + Path.DirectorySeparatorChar + view.SaveFileName;
        }
    }

    public     Type           ViewType        {get; private set;}
    public     String         FilePath        {get; private set;}

    /// <summary>
    /// Get the view instance for this given state, which exists in the given view table.
    /// </summary>
    public EditorView GetView(EditorView[] view_table) {
        // Matches the exact runtime type and returns the first match, or null when none.
        foreach(var view in view_table) {
            if(view.GetType() == ViewType) {
                return view;
            }
        }
        return null;
    }

}
