/// <summary>
/// User action outcomes, grouped by prefix into sign-in, sign-out, change and confirm.
/// </summary>
public enum XboxOneUserActionResultId {
    SIGN_IN_SUCCES,
    SIGN_IN_CANCEL,
    SIGN_IN_ERROR,
    SIGN_OUT_REVERT,
    SIGN_OUT_CHANGE,
    SIGN_OUT_CONFIRM,
    CHANGE_REVERT,
    CHANGE_CHANGE,
    CHANGE_CONFIRM,
    CONFIRM_CONFIRM,
    CONFIRM_CHANGE
}
