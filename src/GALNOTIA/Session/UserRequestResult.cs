/*
 * Lists outcomes of a user request: started, succeeded, or one of several failure reasons.
 */
namespace GALNOTIA.Session
{
    public enum UserRequestResult
    {
        STARTED,
        SUCCES,
        FAILED,
        FAILED_CANCEL,
        FAILED_ERROR,
        FAILED_DUMMY,
        FAILED_CHANGE,
        FAILED_OPT_OUT,
    }
}
