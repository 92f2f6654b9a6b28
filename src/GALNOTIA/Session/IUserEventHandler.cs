/*
 * Declares a receiver for user notifications, each tagged with the user it concerns and an event
 * kind. The kinds cover sign-in, sign-out, initialization and disposal stages.
 */
namespace GALNOTIA.Session
{
    public interface IUserEventHandler
    {
        void OnUserEvent(IUser user, UserEventType evt);
    }

    public enum UserEventType
    {
        SIGN_IN_REQUEST,
        SIGN_IN_CANCEL,
        SIGN_IN_ERROR,
        SIGN_IN_CHANGE,
        SIGN_IN_COMPLETE,
        SIGN_OUT,
        SIGN_OUT_STARTED,
        SIGN_OUT_COMPLETE,
        INITIALIZATION_STARTED,
        INITIALIZATION_COMPLETE,
        DISPOSED,
    }
}
