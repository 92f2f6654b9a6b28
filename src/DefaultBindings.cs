/*
 * The same shape as BombslingerDefaultBindings but without the Serializable mark: a list of
 * per-action bindings behind IActionSetBindings.
 */
using System.Collections.Generic;

public class DefaultBindings : IActionSetBindings {

    public List<IPlayerActionBinding> Bindings {
        get;
        private set;
    }
}
