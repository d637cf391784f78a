/*
 * Whether a notification fires once or keeps repeating.
 */
namespace Sources
{
    public enum TypeNotification
    {
        ONE_TIME = 0,
        REPEATING = 1,
    }
}
