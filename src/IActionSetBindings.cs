/*
 * Exposes a list of bindings, each able to apply itself to an input action.
 */
using System.Collections.Generic;

public interface IActionSetBindings {
    List<IPlayerActionBinding> Bindings { get; }
}
