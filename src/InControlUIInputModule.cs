using InControl;

/// <summary>
/// The menus' input module, which InControlSingleton puts on each scene's EventSystem: InControl's
/// module driven by the default action set's Submit, Cancel and Move actions, so the menus follow
/// the player's bindings. Until that set exists the module's own defaults apply.
/// </summary>
public class InControlUIInputModule : InControlInputModule
{
    public override void UpdateModule()
    {
        base.UpdateModule();

        if (InControlDeviceManager.ItIsInitialized && InControlDeviceManager.DefaultActionSet != null)
        {
            InControlPlayerActions action_set = InControlDeviceManager.DefaultActionSet;
            SubmitAction = action_set.SubmitAction;
            CancelAction = action_set.CancelAction;
            MoveAction = action_set.MoveAction;
        }
    }
}
