/*
 * A serializable holder for a list of per-action bindings, exposed through IActionSetBindings.
 */
using System.Collections.Generic;

[System.Serializable]
public class BombslingerDefaultBindings : IActionSetBindings {

    public List<IPlayerActionBinding> Bindings {
        get;
        private set;
    }
}
