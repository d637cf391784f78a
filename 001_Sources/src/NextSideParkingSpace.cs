/*
 * Side, left or right, of the next parking space.
 */
namespace Sources
{
    public enum NextSideParkingSpace
    {
        LEFT_SPACE = 0,
        RIGHT_SPACE = 1,
    }
}
