/*
 * Grades of a parking attempt, rising from bad to perfect.
 */
namespace Sources
{
    public enum ParkingQuality
    {
        BAD = 0,
        NORMAL = 1,
        PERFECTO = 2,
    }
}
