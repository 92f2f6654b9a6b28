using System.Collections.Generic;

/// <summary>
/// A plain lazily created singleton that holds the ManagedSelectables picked in the editor, in the
/// order they were picked.
/// </summary>
public class SelectionManager {
    private static SelectionManager instance;

    /// <summary>
    /// Creates an instance of SelectionManager.
    /// </summary>
    private SelectionManager() {
        Selection = new List<ManagedSelectable>();
    }

    public static SelectionManager Instance {
        get {
            if(instance == null) {
                instance = new SelectionManager();
            }
            return instance;
        }
    }

    public List<ManagedSelectable> Selection { get; private set; }

    /// <summary>
    /// Adds the selectable to the end of the selection; one already selected keeps its place.
    /// </summary>
    public void Select(ManagedSelectable selectable) {
        if(!Selection.Contains(selectable)) {
            Selection.Add(selectable);
        }
    }

    /// <summary>
    /// Removes the selectable from the selection, for example when it is destroyed.
    /// </summary>
    public void Deselect(ManagedSelectable selectable) {
        Selection.Remove(selectable);
    }

    public void Clear() {
        Selection.Clear();
    }
}
